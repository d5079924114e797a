using UnityEngine;

/// <summary>
/// 占地范围可计算的物品(一键装修时判断是否挡住门)
/// </summary>
public interface IBoundsArea
{
    /// <summary>
    /// 占地范围
    /// </summary>
    Area area { get; }

    /// <summary>
    /// 按放置位置计算占地范围
    /// </summary>
    void InitBounds(Vector3 pos);
}
