/// <summary>
/// 可以隐藏的物品
/// </summary>
public interface IEnableHidden
{
}
