/// <summary>
/// A panel that takes its values when it is opened: UI controllers, and the control panels that
/// GUIManager loads.
/// </summary>
public interface IGUIControl
{
    void PassValue(params object[] args);
}
