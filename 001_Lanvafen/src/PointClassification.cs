/// <summary>
/// 点相对于有向线段的位置，Line2D.ClassifyPoint 的结果
/// </summary>
public enum PointClassification
{
    /// <summary>
    /// 在线上
    /// </summary>
    ON_LINE,
    /// <summary>
    /// 在左侧
    /// </summary>
    LEFT_SIDE,
    /// <summary>
    /// 在右侧
    /// </summary>
    RIGHT_SIDE
}
