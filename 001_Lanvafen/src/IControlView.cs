/// <summary>
/// 2D中选中对象的控制界面(ViewHelper打开、关闭、刷新)
/// </summary>
public interface IControlView
{
    /// <summary>
    /// What args mean is left to each implementing view.
    /// </summary>
    void Open(params object[] args);

    void Close();

    void Refresh();
}
