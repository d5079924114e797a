/// <summary>
/// 界面所在的层，UIManager按Back、Middle、Forward、Top的顺序叠放，Top在最前
/// </summary>
public enum UILayer
{
    Back,
    Middle,
    Forward,
    Top
}
