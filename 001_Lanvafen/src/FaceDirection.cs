/// <summary>
/// 鼠标点中的包围盒的面
/// </summary>
public enum FaceDirection
{
    None,
    Left,
    Right,
    Up,
    Down,
    Forward,
    Back
}
