/// <summary>
/// 可以拾取、移动的物品
/// </summary>
public interface ITransable
{
}
