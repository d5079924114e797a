/// <summary>
/// ModifyLighting事件的变化类型(LightManageView：1添加、2删除、3开关)，与AttributeType共用这组整数
/// </summary>
public enum LightingModifyState
{
    /// <summary>
    /// Values start at 1, so a default zero matches no member.
    /// </summary>
    Add = 1,
    Delete = 2,
    Ignit = 3
}
