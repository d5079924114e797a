/// <summary>
/// 墙的两个面；名称小写即墙物体下面的子物体名(GlobalValue.FR、GlobalValue.BK)
/// </summary>
public enum WallFaceType
{
    FR,//前面
    BK//后面
}
