/// <summary>
/// 低边形贴纸的绘制状态
/// </summary>
public enum MadeState
{
    none
}
