/*
 * Classifies a wall by its openings: none, a door, or windows only.
 */
namespace House.Wall
{
    /// <summary>
    /// 墙上开洞的类型
    /// </summary>
    public enum WinDoorType
    {
        Wall,//无门窗
        WallDoor,//有门
        WallWin//只有窗
    }
}
