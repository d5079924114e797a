using System.Collections.Generic;

/// <summary>
/// 键值配置
/// </summary>
public interface IConfigManager
{
    Dictionary<string, string> AppSetting { get; }
}
