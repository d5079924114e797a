/// <summary>
/// 装饰物所在的Unity层(与GameObject.layer比较)。
/// 门11(MD)、墙12(QM)、窗13(CK)、吊顶14(DD)、踢脚线16(TJ)、顶角线17(DJ)、成套22(CT)取自代码里的层号；
/// 其余层号代码里没有写出，取未被占用的层
/// </summary>
public enum DecorateLayerType
{
    Door = 11,
    Wall = 12,
    Window = 13,
    Ceiling = 14,
    BreakableWall = 15,
    Baseboard = 16,
    Cornice = 17,
    WallRing = 18,
    Sectionalized = 19,
    FlagPole = 20,
    HardAdd = 21,
    SetItem = 22
}
