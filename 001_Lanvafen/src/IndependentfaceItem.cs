/// <summary>
/// 独立面(House/Faces下按面命名的物件)上的组件，记录贴在这个面上的材质物品
/// </summary>
public class IndependentfaceItem : BaseItemComponent
{
}
