/// <summary>
/// 请求结果：MJAPIHelper.Post把状态码0给Suc，-10000给Abort，其余给Error。
/// 调用处把成功写成多个名字，都等于Suc。
/// </summary>
public enum HTTPStatus
{
    Suc,
    Error,
    Abort,
    /// <summary>
    /// Every alias shares the value 0 with Suc, so any of them compares equal to a success status.
    /// </summary>
    OK = Suc,
    Ok = Suc,
    ok = Suc,
    Success = Suc,
    success = Suc,
    SUCCESS = Suc,
    SUCCEEDED = Suc,
    HTTPStatusSucceeded = Suc,
    Normal = Suc,
    Yes = Suc
}
