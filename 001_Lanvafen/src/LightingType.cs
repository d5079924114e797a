/// <summary>
/// 灯光类型，存为Lighting.Type的整数：0点光源，1聚光灯
/// </summary>
public enum LightingType
{
    Point = 0,
    Spot = 1
}
