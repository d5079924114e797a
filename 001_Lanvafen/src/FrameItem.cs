/// <summary>
/// 地面、顶面、门洞底面等框架物件上的组件，只记录所属房间
/// </summary>
public class FrameItem : BaseItemComponent
{
}
