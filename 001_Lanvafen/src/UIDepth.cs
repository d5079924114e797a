/// <summary>
/// 界面在所在层中的位置(UIController.SetDepth)；Null与Current不改变当前位置
/// </summary>
public enum UIDepth
{
    /// <summary>
    /// Current is an alias of Null; both equal 5.
    /// </summary>
    Back,
    Middle,
    Forward,
    Insert,
    LastDepth,
    Null,
    Current = Null
}
