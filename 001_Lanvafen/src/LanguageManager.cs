/*
 * Keeps the language settings and two string tables: one always in Chinese, and one for the
 * selected language plus the user's saved edits. Init loads the Chinese table, reads the saved
 * language name or the system language name, maps it to LauguageType, and loads that language's
 * table. Only then does it build the settings dictionary. GetInfoStr falls back from the selected
 * table to Chinese, ShowText and ShowSprite do not, and setting Lauguage reloads the selected
 * table.
 */
using System.Collections.Generic;
using UnityEngine;

#region 语言代码设置对象

/// <summary>
/// 语言代码设置对象
/// </summary>
public class LanguageCodeSetting
{
    /// <summary>
    /// 语言代码
    /// </summary>
    public string Code;
    /// <summary>
    /// 语言名称
    /// </summary>
    public string Name;
    /// <summary>
    /// 翻译代码
    /// </summary>
    /// <remarks>
    /// 需要先确认：百度翻译/微软翻译/谷歌翻译/其他翻译 是否支持该语言
    /// </remarks>
    public string TranslateCode;
    /// <summary>
    /// 支持操作系统语言代码
    /// <para>Windows对应：LanguageCode（MUI UI Language），与Unity SystemLanguage不一致，未测试验证</para>
    /// <para>Linux对应：LANG</para>
    /// <para>MacOS对应：AppleLanguages（NSUserDefaults）</para>
    /// </summary>
    public List<SystemLanguage> SystemLanguages;

    /// <summary>
    /// 配置是否启用
    /// </summary>
    public bool Enable;
}

#endregion

/// <summary>
/// 多语言管理
/// </summary>
public class LanguageManager : Singleton<LanguageManager>
{
    /// <summary>
    /// 语言设置字典
    /// </summary>
    private Dictionary<string, LanguageCodeSetting> _languageSetDict;

    //存储当前语言的字符串集合
    private Dictionary<string, string> _DicLauguageCache;

    //存储中文的字符串集合
    private Dictionary<string, string> _DicLauguageCache_CN;

    //获取语言的类型 (默认中文) 
    private LauguageType _lauguaType;

    #region 基础属性

    /// <summary>
    /// 语言设置字典
    /// </summary>
    public Dictionary<string, LanguageCodeSetting> languageSetDict
    {
        get
        {
            // Null until Init reaches CreaetTempLanguageSet, its last step.
            return _languageSetDict;
        }
    }

    /// <summary>
    /// 语言类型是否为中文
    /// </summary>
    public bool LauageTypeIsChinese
    {
        get
        {
            // Only LauguageType.Chinese counts; ChineseTraditional reads the translated table.
            return _lauguaType == LauguageType.Chinese ? true : false;
        }
    }

    /// <summary>
    /// 当前语言代码设置
    /// </summary>
    public LanguageCodeSetting GetCurlanguageCodeSetting
    {
        get
        {
            // Throws KeyNotFoundException when the current type has no entry from
            // CreaetTempLanguageSet, and fails on a null dictionary before Init has built it.
            return _languageSetDict[_lauguaType.ToString()];
        }
    }

    #endregion

    protected override void Init()
    {
        base.Init();
        //加载并缓存中文字符串
        string jsonPath = @"Lauguage\Chinese";
        // The Chinese table is loaded first because every fallback lookup reads it.
        InitLauguage(jsonPath, out _DicLauguageCache_CN);
        //加载从文件中读取之前设置的语言（如有客户端配置文件，则读取之前设置的语言；否则根据操作系统语言进行设置）
        string language = ConfigHelper.GetConfigValue("Language", Application.systemLanguage.ToString());
        //转换为语言字符串缓存
        GetLanguage(language);
        //加载并缓存当前语言字符串
        InitLauguageCache();
        //语言设置
        CreaetTempLanguageSet();
    }

    /// <summary>
    /// 创建零时语言
    /// </summary>
    private void CreaetTempLanguageSet()
    {
        Debug.Log("创建语言设置");
        // Rebuilt on each call; CreateLanguage uses Add, so registering one code twice throws
        // ArgumentException.
        _languageSetDict = new Dictionary<string, LanguageCodeSetting>();
        // The params array lets one entry match several system languages, as this entry does with
        // Chinese and ChineseSimplified.
        CreateLanguage(LauguageType.Chinese.ToString(), "中文(简体)", "zh", SystemLanguage.Chinese, SystemLanguage.ChineseSimplified);
        CreateLanguage(LauguageType.ChineseTraditional.ToString(), "中文(繁體)", "cht", SystemLanguage.ChineseTraditional);

        #region 语言进入点

        CreateLanguage(LauguageType.English.ToString(), "English", "en", SystemLanguage.English);
        CreateLanguage(LauguageType.Japanese.ToString(), "日本語 ", "jp", SystemLanguage.Japanese);
        CreateLanguage(LauguageType.Korean.ToString(), "한국어 ", "kor", SystemLanguage.Korean);
        CreateLanguage(LauguageType.French.ToString(), "Français", "fra", SystemLanguage.French);
        CreateLanguage(LauguageType.Spanish.ToString(), "Elespañol ", "spa", SystemLanguage.Spanish);
        CreateLanguage(LauguageType.Thai.ToString(), "ภาษาไทย  ", "th", SystemLanguage.Thai);
        CreateLanguage(LauguageType.Arabic.ToString(), "عربي  ", "ara", SystemLanguage.Arabic);
        CreateLanguage(LauguageType.Russian.ToString(), "русский", "ru", SystemLanguage.Russian);
        CreateLanguage(LauguageType.Portuguese.ToString(), "Portugal", "pt", SystemLanguage.Portuguese);
        CreateLanguage(LauguageType.German.ToString(), "Deutsch", "de", SystemLanguage.German);
        CreateLanguage(LauguageType.Italian.ToString(), "In Italiano", "it", SystemLanguage.Italian);
        CreateLanguage(LauguageType.Greek.ToString(), "Ελλάδα", "el", SystemLanguage.Greek);

        #region 新增语言引进
        CreateLanguage(LauguageType.Dutch.ToString(), "De Nederlandse", "nl", SystemLanguage.Dutch);                  //荷兰
        CreateLanguage(LauguageType.Polish.ToString(), "w języku fińskim", "pl", SystemLanguage.Polish);             //波兰
        CreateLanguage(LauguageType.Bulgarian.ToString(), "българия ", "bul", SystemLanguage.Bulgarian);          //保加利亚
        CreateLanguage(LauguageType.Estonia.ToString(), "на естонски език ", "est", SystemLanguage.Estonian);       //爱沙尼亚
        CreateLanguage(LauguageType.Danish.ToString(), "dansk", "dan", SystemLanguage.Danish);                 //丹麦
        CreateLanguage(LauguageType.Finnish.ToString(), "suomen", "fin", SystemLanguage.Finnish);            //芬兰
        CreateLanguage(LauguageType.Czech.ToString(), "česky", "cs", SystemLanguage.Czech);                 //捷克
        CreateLanguage(LauguageType.Romanian.ToString(), "roma.", "rom", SystemLanguage.Romanian);             //罗马尼亚
        CreateLanguage(LauguageType.Slovenia.ToString(), "slovenski jezik ", "slo", SystemLanguage.Slovenian); //斯洛文尼亚
        CreateLanguage(LauguageType.Swedish.ToString(), "švedska", "swe", SystemLanguage.Swedish);            //瑞典
        CreateLanguage(LauguageType.Hungarian.ToString(), "magyar ", "hu", SystemLanguage.Hungarian);             //匈牙利
        CreateLanguage(LauguageType.Vietnamese.ToString(), "Tiếng Việt", "vie", SystemLanguage.Vietnamese);
        #endregion
        #endregion
    }

    /// <summary>
    /// 创建语言
    /// </summary>
    /// <param name="code">语言代码</param>
    /// <param name="name">语言名称</param>
    /// <param name="traCode">翻译代码</param>
    /// <param name="systems">匹配操作系统语言代码</param>
    private void CreateLanguage(string code, string name, string traCode, params SystemLanguage[] systems)
    {
        LanguageCodeSetting languageCodeSetting = new LanguageCodeSetting();
        languageCodeSetting.Code = code;
        languageCodeSetting.Name = name;
        languageCodeSetting.TranslateCode = traCode;
        languageCodeSetting.SystemLanguages = new List<SystemLanguage>();
        for (var i = 0; i < systems.Length; i++)
        {
            languageCodeSetting.SystemLanguages.Add(systems[i]);
        }
        // Keyed by the LauguageType name, which is what GetCurlanguageCodeSetting looks up.
        _languageSetDict.Add(code, languageCodeSetting);
    }

    /// <summary>
    /// 中英文获取方式不一致(需要中文 不需要语言切换)
    /// </summary>
    public string GetInfoStr(string fileName)
    {
        string strValye = string.Empty;
        // In Chinese only the Chinese table is read; otherwise a missing or empty selected entry
        // falls back to Chinese, and TryGetValue leaves null when neither table has the key.
        if (LauageTypeIsChinese)
        {
            _DicLauguageCache_CN.TryGetValue(fileName, out strValye);
        }
        else
        {
            _DicLauguageCache.TryGetValue(fileName, out strValye);
            if (string.IsNullOrEmpty(strValye))
            {
                _DicLauguageCache_CN.TryGetValue(fileName, out strValye);
            }
        }
        return strValye;
    }

    /// <summary>
    /// 识别语言类型 
    /// </summary>
    /// <param name="language"></param>
    /// <returns></returns>
    private void GetLanguage(string language)
    {
        // Matches by exact enum name; any unmatched name, such as a system language with no
        // LauguageType member, selects Chinese.
        foreach (LauguageType item in System.Enum.GetValues(typeof(LauguageType)))
        {
            if (item.ToString() == language)
            {
                _lauguaType = item;
                return;
            }
        }
        _lauguaType = LauguageType.Chinese;
    }

    /// <summary>
    /// 获取当前界面选择采用的语言类型
    /// </summary>
    public LauguageType Lauguage
    {
        get
        {
            return _lauguaType;
        }
        set
        {
            // Every set reloads the table from Resources and storage, even when the value is
            // unchanged.
            _lauguaType = value;
            //缓存当前切换的语言的字符串，
            InitLauguageCache();

        }
    }

    /// <summary>
    /// 获取初始语言
    /// </summary>
    /// <param name="lauguageID">语言编码ID(唯一)</param>
    /// <returns></returns>
    public string ShowText(string lauguageID)
    {
        string returnValue = string.Empty;
        if (string.IsNullOrEmpty(lauguageID))
        {
            return null;
        }
        // No Chinese fallback here: a missing key returns null, and an empty or null selected
        // table returns string.Empty.
        if (_lauguaType != LauguageType.Chinese)
        {
            if (_DicLauguageCache != null && _DicLauguageCache.Count >= 1)
            {
                _DicLauguageCache.TryGetValue(lauguageID, out returnValue);
            }
        }
        else
        {
            _DicLauguageCache_CN.TryGetValue(lauguageID, out returnValue);
        }
        return returnValue;
    }

    /// <summary>
    /// 显示图片
    /// </summary>
    /// <param name="lauguageID"></param>
    /// <returns></returns>
    public Sprite ShowSprite(string lauguageID)
    {
        string returnValue = string.Empty;
        Sprite returnSp = null;
        if (string.IsNullOrEmpty(lauguageID))
        {
            return null;
        }
        // The selected table's value is used as a Resources path for the Sprite, and this table is
        // read even in Chinese.
        if (_DicLauguageCache != null && _DicLauguageCache.Count >= 1)
        {
            _DicLauguageCache.TryGetValue(lauguageID, out returnValue);
            returnSp = Resources.Load<Sprite>(returnValue);
            if (returnSp != null)
            {
                return returnSp;
            }
        }
        return null;
    }

    private void InitLauguageCache()
    {
        // Paths come from the enum name, e.g. "Lauguage\English" for LauguageType.English.
        string jsonPath = @"Lauguage\" + _lauguaType;
        InitLauguage(jsonPath, out _DicLauguageCache);
        //语言条目界面保存的条目(LanguageEntryModel.SaveJsonFile)
        foreach (TextAsset view in Resources.LoadAll<TextAsset>("Lauguage/Chinese"))
        {
            // Saved edits are looked up by language name plus each Chinese asset's name, e.g.
            // "English" + "Common" gives "EnglishCommon".
            KeyValuesInfo saveInfo = StorageHelper.Read<KeyValuesInfo>(_lauguaType + view.name, true);
            if (saveInfo == null)
            {
                continue;
            }
            foreach (KeyValuesNode node in saveInfo.ConfigInfo)
            {
                // Only non-empty saved values override, so a cleared edit keeps the translation
                // from the Resources file.
                if (!string.IsNullOrEmpty(node.Value))
                {
                    _DicLauguageCache[node.Key] = node.Value;
                }
            }
        }
    }

    public void InitLauguage(string path, out Dictionary<string, string> dicLauguageCache)
    {
        // A new dictionary is created on every call, so the caller's previous table is replaced
        // rather than merged.
        dicLauguageCache = new Dictionary<string, string>();
        Object[] configObjects = Resources.LoadAll<Object>(path);
        foreach (var obj in configObjects)
        {
            // ConfigManager keeps its table in a static field that the next construction replaces,
            // so AppSetting has to be read within this iteration.
            IConfigManager cm = new ConfigManager(path + "/" + obj.name);
            if (cm != null)
            {
                // When files share a key, the first file processed keeps its value.
                foreach (var item in cm.AppSetting.Keys)
                {
                    //相同key的值会报错，这里通过判断规避了错误，但源头应该将对应的文本修改成一个
                    if (!dicLauguageCache.ContainsKey(item))
                    {
                        dicLauguageCache.Add(item, cm.AppSetting[item]);
                    }
                }
            }
        }
    }
}
