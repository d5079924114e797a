/// <summary>
/// 属于某个门窗洞的物品(门头、窗台石)
/// </summary>
public interface IDoorBelongto
{
    /// <summary>
    /// 所属门窗洞
    /// </summary>
    string doorwayid { get; }
}
