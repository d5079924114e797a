/// <summary>
/// 贴图未加载时占位图的宽高比
/// </summary>
public enum PlaceHolderType
{
    X1x1,
    X4x3,
    X16x9
}
