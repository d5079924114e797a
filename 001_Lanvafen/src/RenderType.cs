/// <summary>
/// 模型编辑时的显示对象：模型或贴图
/// </summary>
public enum RenderType
{
    Model,
    Map
}
