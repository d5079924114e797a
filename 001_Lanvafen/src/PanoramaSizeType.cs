/// <summary>
/// 全景图的尺寸
/// </summary>
public enum PanoramaSizeType
{
    _3K,
    _6K,
    _12K
}
