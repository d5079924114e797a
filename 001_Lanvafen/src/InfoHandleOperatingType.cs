/// <summary>
/// 商品信息界面的操作方式，以整数传给InfoHandleController(修改为1)
/// </summary>
public enum InfoHandleOperatingType
{
    /// <summary>
    /// The values are set explicitly because callers pass them as plain integers.
    /// </summary>
    OperatingType_Add = 0,
    OperatingType_Modify = 1,
    OperatingType_Inspect = 2
}
