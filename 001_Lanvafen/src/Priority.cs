/// <summary>
/// 贴图加载的优先级
/// </summary>
public enum Priority
{
    Normal
}
