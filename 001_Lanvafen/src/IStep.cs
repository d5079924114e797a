/// <summary>
/// 撤销/重做记录中的一步(UndoRedo)
/// </summary>
public interface IStep
{
    /// <summary>
    /// 重做
    /// </summary>
    void Forward();

    /// <summary>
    /// 撤销
    /// </summary>
    void Rollback();

    /// <summary>
    /// 是否是关键步；非关键步与前一步一起撤销、重做
    /// </summary>
    bool Keyframe();
}
