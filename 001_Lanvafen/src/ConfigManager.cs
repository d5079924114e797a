/*
 * Loads a Resources TextAsset, parses it with JsonUtility as KeyValuesInfo and copies each
 * Key/Value pair into a string dictionary exposed as AppSetting.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 获取配置自定义接口参数
/// </summary>
public class ConfigManager : IConfigManager
{
    /// <summary>
    /// Static: each constructor replaces it, so every instance's AppSetting returns the latest
    /// file, and callers must read it before constructing another ConfigManager.
    /// </summary>
    private static Dictionary<string, string> _AppSetting;

    public ConfigManager(string jsonPath)
    {
        _AppSetting = new Dictionary<string, string>();
        //解析json文件中的数据
        InitAndAnalysisJson(jsonPath);
    }

    public Dictionary<string, string> AppSetting { get { return _AppSetting; } }

    /// <summary>
    /// 初始化并且解析Json文件
    /// </summary>
    private void InitAndAnalysisJson(string jsonPath)
    {
        TextAsset textAsset = null;
        KeyValuesInfo jsonString = null;
        if (string.IsNullOrEmpty(jsonPath))
        {
            return;
        }
        try
        {
            textAsset = Resources.Load<TextAsset>(jsonPath);
            jsonString = JsonUtility.FromJson<KeyValuesInfo>(textAsset.text);
        }
        catch (System.Exception)
        {
        }
        // A missing asset or unparsable text is swallowed and leaves the dictionary empty; a
        // duplicate Key instead throws from Add, outside the try.
        if (jsonString == null || jsonString.ConfigInfo == null)
        {
            return;
        }
        foreach (KeyValuesNode keyValue in jsonString.ConfigInfo)
        {
            _AppSetting.Add(keyValue.Key, keyValue.Value);
        }
    }

    /// <summary>
    /// 获取最大数值
    /// </summary>
    /// <returns></returns>
    public int GetAppSettingMaxNumber()
    {
        int returnValue = 0;
        return returnValue;
    }
}
