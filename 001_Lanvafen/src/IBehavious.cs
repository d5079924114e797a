/// <summary>
/// 物件被选中时每帧执行的行为(高亮、拖动、碰撞等)
/// </summary>
public interface IBehavious
{
    void ExecuteBehavious();
}
