/// <summary>
/// 上传模型的放置位置
/// </summary>
public enum ModelAttachType
{
    Floor,
    Wall,
    Celling
}
