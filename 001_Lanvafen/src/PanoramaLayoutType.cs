/// <summary>
/// 全景图的展开方式
/// </summary>
public enum PanoramaLayoutType
{
    Equirectangular
}
