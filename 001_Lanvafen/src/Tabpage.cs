/// <summary>
/// 主界面的标签页；页签对象以成员名命名，NewPurePersonalController用Enum.Parse读回
/// </summary>
public enum Tabpage
{
    /// <summary>
    /// Renaming a member changes the object name that Enum.Parse must find.
    /// </summary>
    None,
    Home,
    PlanList,
    PlanDesign,
    SampleRoom,
    ModelLibrary,
    Gallery,
    Web
}
