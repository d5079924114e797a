/// <summary>
/// 命令
/// </summary>
public interface ICommand
{
    void ExecuteCommand();
}
