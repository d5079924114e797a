/// <summary>
/// 物体操作。GameobjectManager.OnSwitchBehaviour把Behaviour的位标志换成序号
/// (0为None，位k为k+1)，所以这里的值与Behaviour的位顺序一一对应；
/// Closeup对应Behaviour.Panoramic，Mirror对应Behaviour.Mirroring。
/// Create只用于撤销命令，排在Behaviour最后一位(Favorite)之后
/// </summary>
public enum ObjBehaviour
{
    /// <summary>
    /// Values are fixed explicitly and 18, 20 and 21 have no member, so a cast from those numbers
    /// yields an unnamed value.
    /// </summary>
    None = 0,
    Remove = 1,
    Rotate = 2,
    Face = 3,
    Mirror = 4,
    Replace = 5,
    Copy = 6,
    Switch = 7,
    Closeup = 8,
    Buy = 9,
    More = 10,
    Scale = 11,
    Light = 12,
    Trans = 13,
    Paving = 14,
    Group = 15,
    UnGroup = 16,
    ChangeStyle = 17,
    ChangeAddOnsStyle = 19,
    Create = 22
}
