/// <summary>
/// 低边形类型，与LowPoly.Type的整数比较(LowPolyManager.CreateLowPoly按这些值创建)
/// </summary>
public static class LowPolyType
{
    public const int Cube = 0;         // 长方体
    public const int Capsule = 10;     // 圆
    public const int Band = 20;        // 多边形
    public const int Cone = 30;        // 锥体
    public const int Tube = 40;        // 台体
    public const int Pane = 50;        // 画板
    public const int Cylinder = 60;    // 圆柱管
    public const int Triangular = 70;  // 球
}
