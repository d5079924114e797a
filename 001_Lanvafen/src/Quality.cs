/// <summary>
/// 画面品质，以名称存入配置"Quality"，由EnvironmentHelper.SetQuality对应到Unity的品质等级
/// </summary>
public enum Quality
{
    Low,
    Medium,
    High
}
