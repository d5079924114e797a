/// <summary>
/// The data behind a ScrollViewEx: how many items to load first, in all, and when the view
/// reaches its top or bottom. A negative count means the data is not ready yet.
/// </summary>
public interface IScrollView
{
    int GetFirstLoadCount();

    int GetFirstTotalCount();

    int GetTopLoadCount();

    int GetBottomLoadCount();
}
