/// <summary>
/// InputManager每帧判定的鼠标输入状态；Station为无操作时的静止状态
/// </summary>
public enum InputState
{
    /// <summary>
    /// None is 0, so an InputState field that was never assigned reads as None.
    /// </summary>
    None,
    Station,
    Click,
    Click2,
    DoubleClick,
    Hold,
    RightClick,
    ClickUpLeft,
    ClickUpRight
}
