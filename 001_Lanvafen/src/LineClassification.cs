/// <summary>
/// 两条线段的位置关系，Line2D.Intersection 的结果
/// </summary>
public enum LineClassification
{
    /// <summary>
    /// 共线
    /// </summary>
    COLLINEAR,
    /// <summary>
    /// 直线相交，交点在两条线段之外
    /// </summary>
    LINES_INTERSECT,
    /// <summary>
    /// 线段相交，交点在两条线段之内
    /// </summary>
    SEGMENTS_INTERSECT,
    /// <summary>
    /// 交点只在线段A之内
    /// </summary>
    A_BISECTS_B,
    /// <summary>
    /// 交点只在线段B之内
    /// </summary>
    B_BISECTS_A,
    /// <summary>
    /// 平行
    /// </summary>
    PARALELL
}
