/// <summary>
/// 贴图类物品(加载后不按放置位置初始化)
/// </summary>
public interface ITexture
{
}
