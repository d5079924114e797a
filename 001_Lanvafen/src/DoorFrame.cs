using UnityEngine;

/// <summary>
/// 墙上一个门窗洞的数据，由方案的Doorway得来(DataManager.Doorway2Frame)
/// </summary>
public class DoorFrame
{
    public string id;
    public Vector3 doorpos;//门窗位置
    public float doorwidth;
    public float doorheight;
    public float sillheight;//离地高度
    public int doortype;//DoorwayType的数值
    public float doorangle;//开门方向
    public bool doormirror;//是否镜像
}
