/// <summary>
/// Runs coroutines for code that is not a behaviour itself.
/// </summary>
public class MiniMonoBehaviour : MJSingleton<MiniMonoBehaviour>
{
}
