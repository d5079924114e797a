/// <summary>
/// 界面语言；成员名与SystemLanguage的名字比较，顺序同LanguageManager的语言表
/// </summary>
public enum LauguageType
{
    /// <summary>
    /// Members take values from 0 in declaration order, so inserting or moving one shifts every
    /// later value and its table position.
    /// </summary>
    Chinese,
    ChineseTraditional,
    English,
    Japanese,
    Korean,
    French,
    Spanish,
    Thai,
    Arabic,
    Russian,
    Portuguese,
    German,
    Italian,
    Greek,
    Dutch,
    Polish,
    Bulgarian,
    Estonia,
    Danish,
    Finnish,
    Czech,
    Romanian,
    Slovenia,
    Swedish,
    Hungarian,
    Vietnamese
}
