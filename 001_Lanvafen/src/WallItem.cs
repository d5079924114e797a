/// <summary>
/// 墙体物件上的组件，指向它的墙数据与贴在墙上的材质物品
/// </summary>
public class WallItem : BaseItemComponent
{
    /// <summary>
    /// Removing this component deletes its decorate item from that item's plan.
    /// </summary>
    public WALL wall;

    public override void Remove()
    {
        decitem.decorateplan.DeleteAItem(decitem);
    }
}
