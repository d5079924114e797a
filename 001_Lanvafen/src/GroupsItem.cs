/// <summary>
/// 组合物件上的组件；没有装饰物数据时也显示坐标轴
/// </summary>
public class GroupsItem : BaseItemComponent
{
}
