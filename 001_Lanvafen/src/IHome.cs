/// <summary>
/// 房间内的物品
/// </summary>
public interface IHome
{
}
