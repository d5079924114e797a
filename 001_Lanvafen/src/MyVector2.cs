/// <summary>
/// 一对值，例如一条线段的起点x和终点y；两对值的x、y分别相等时相等
/// </summary>
public struct MyVector2<T>
{
    /// <summary>
    /// Mutable pair of public fields, set together by the constructor.
    /// </summary>
    public T x;
    public T y;

    public MyVector2(T x, T y)
    {
        this.x = x;
        this.y = y;
    }
}
