/// <summary>
/// 效果图滑动的方向
/// </summary>
public enum EnumSlideDirection
{
    Left,
    Right
}
