/// <summary>
/// 2D中可选中的对象(顶点、墙、房间、门窗、构件、铺装等的控制器)
/// </summary>
public interface ISelect
{
    void Select();

    void UnSelect();
}
