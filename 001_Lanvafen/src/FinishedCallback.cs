/// <summary>
/// 文件浏览结束回调: the path that was chosen.
/// </summary>
public delegate void FinishedCallback(string path);
