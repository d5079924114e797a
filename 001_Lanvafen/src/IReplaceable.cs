/// <summary>
/// 放置时替换同位置旧物品的物品(地砖、墙纸、门窗等)
/// </summary>
public interface IReplaceable
{
    /// <summary>
    /// 找到被替换的旧物品
    /// </summary>
    DecorateItem GetOldItem(DecorateItem ditem);
}
