/// <summary>
/// 墙体类型，存为Wall.Type的整数；构件类型比它大5(GlobalValue.NormalWallType等)
/// </summary>
public enum WallType
{
    /// <summary>
    /// The values are stored, so renumbering a member changes saved walls.
    /// </summary>
    NormalWall = 0,//普通墙
    BearingWall = 1,//承重墙
    LowWall = 2//矮墙，高度可调
}
