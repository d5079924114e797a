/// <summary>
/// 测试物品(不保存参数，不打开控制菜单)
/// </summary>
public interface IItemTest
{
}
