/// <summary>
/// RawImageManager按此分组缓存贴图
/// </summary>
public enum RawImageFlag
{
    /// <summary>
    /// Members number from 0 in order, so None is the default value.
    /// </summary>
    None,
    Avatar,
    Picture,
    Plan,
    Goods,
    ModelBase,
    Paving,
    CopyPic
}
