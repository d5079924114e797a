/// <summary>
/// ModifyLighting事件中灯光属性的变化类型(LightManageView：3开关、4名称)，与LightingModifyState共用这组整数
/// </summary>
public enum AttributeType
{
    /// <summary>
    /// Explicit values must stay fixed, since LightingModifyState shares these integers.
    /// </summary>
    Power = 3,
    Name = 4
}
