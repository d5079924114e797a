/*
 * Enumerates the opening kinds a wall can hold: one door kind and four window kinds.
 */
namespace House.Wall
{
    /// <summary>
    /// 门窗类型，数值与DoorwayType相同：门小于10，窗从10开始
    /// </summary>
    public enum DoorType
    {
        MDDoor = 3,//门洞
        PXWin = 10,//普通窗
        LDWin = 11,//落地窗
        PCWin = 12,//飘窗
        CDWin = 13//窗洞
    }
}
