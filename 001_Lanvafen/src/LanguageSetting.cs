using MJLitJson;
using System.Collections.Generic;
using UnityEngine;

// 系统语言设置
public class LanguageSetting
{
    // 语言类型
    public string languageType ;

    // 所有的界面预制体与文本映射
    public Dictionary<string,KeyValuesInfo> keyValueInfoDict=new Dictionary<string, KeyValuesInfo>(); 
    

}
