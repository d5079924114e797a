/// <summary>
/// 地面、顶面、门洞底面等框架物件上的组件，记录所属房间与贴在上面的材质物品
/// </summary>
public class FrameItem : BaseItemComponent
{
    /// <summary>
    /// Removal is passed to the owning plan's DeleteAItem with this item's data.
    /// </summary>
    public override void Remove()
    {
        decitem.decorateplan.DeleteAItem(decitem);
    }
}
