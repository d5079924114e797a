using WELDAREX.Extand;

/// <summary>
/// 可以平移的物品组件
/// </summary>
public interface ITransenable
{
    /// <summary>
    /// 碰撞类
    /// </summary>
    GameobjectKeepoutBehavious Objout { get; }
}
