/// <summary>
/// 坐标轴的操作方式(CoordManager.ChangeSelector按0、1、2轮换)
/// </summary>
public enum SelectType
{
    move = 0,//平移
    rotate = 1,//旋转
    scale = 2//缩放
}
