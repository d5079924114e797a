/// <summary>
/// Marks the behaviours that make up the application's screens and widgets.
/// </summary>
public interface IUIBehaviour
{
}
