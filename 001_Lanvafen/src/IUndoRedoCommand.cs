/// <summary>
/// 可撤销、重做的命令
/// </summary>
public interface IUndoRedoCommand
{
    void UnExecuteCommand();

    void ReExecuteCommand();
}
