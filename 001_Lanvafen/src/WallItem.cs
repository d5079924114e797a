/// <summary>
/// 墙体物件上的组件，指向它的墙数据
/// </summary>
public class WallItem : BaseItemComponent
{
    public WALL wall;
}
