/// <summary>
/// 构件类型，存为StructuralPart.Type的整数
/// </summary>
public static class StructuralPartType
{
    public const int 柱子 = 1;
    public const int 烟道 = 2;
}
