/*
 * Applies the current language to UI hierarchies and resolves prefixed text keys through the
 * LanguageManager singleton. ChangeLauguage retranslates LanguageItem components under
 * LanguageView roots and looks up every Text by its dotted hierarchy path. LauguageTypeControl
 * sets the new language and then runs ChangeLauguage over each open view. The string helpers add a
 * table prefix such as "CommonInfoStrView." or "MessageInfoStrView." and mostly fall back to the
 * given text when no entry exists.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public static class LanguageHelper
{
    /// <summary>
    /// 递归资源 gameObject 或者有儿子级的节点 显示这个对应的文字
    /// </summary>
    /// <param name="trasform"></param>
    /// <param name="path"> UI的Path 命名规则 UI文件名+"."+UI节点的name+"."+UI节点的Button名</param>
    public static void ChangeLauguage(Transform trasform, string path = null)
    {
        #region UI交互中 区分语言

        if (trasform.GetComponent<LanguageView>())
        {
            // GetComponentsInChildren skips inactive objects, and each item is retranslated from
            // its stored Key rather than its current text, so repeated switches do not compound.
            LanguageItem[] languages = trasform.GetComponentsInChildren<LanguageItem>();
            foreach (var item in languages)
            {
                item.Text.text = Lang(item.Key);
            }

        }

        #endregion

        #region 区分游戏规则里面 得文字语言描述 (以 引导UI结构为凭证)

        // On the top call path is null, which concatenates as empty; e.g. root "ShopView(Clone)"
        // gives "ShopView.", a child Text "Buy" is looked up as "ShopView.Buy", and a Text "Title"
        // under "Panel" as "ShopView.Panel.Title".
        string DicChildItem = path + trasform.name + ".";
        DicChildItem = DicChildItem.Replace("(Clone)", string.Empty);
        //遍历一级子节点
        foreach (Transform item in trasform)
        {
            //如果一级子节点下有节点
            if (item.childCount > 0)
            {
                //递归调用
                ChangeLauguage(item, DicChildItem);
            }
            //如果这个节点名称已经配置过文字，则读取配置的文字
            Text text = item.GetComponent<Text>();
            // Only children are checked, never the root's own Text; a null or empty result leaves
            // the current text in place.
            if (text != null)
            {
                string str = Singleton<LanguageManager>.Instance.ShowText(DicChildItem + text.gameObject.name);
                if (!string.IsNullOrEmpty(str))
                {
                    text.text = str;
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// 语言种类切换
    /// </summary>
    /// <param name="lauguageType"></param>
    public static void LauguageTypeControl(LauguageType lauguageType)
    {
        if (Singleton<LanguageManager>.Instance.Lauguage.ToString().Equals(lauguageType))
        {
            return;
        }
        // The setter reloads the string cache, which has to happen before any view below is
        // retranslated.
        Singleton<LanguageManager>.Instance.Lauguage = lauguageType;
        //先更改当前view界面的语言类型
        if (ViewHelper.View != null)
        {
            var go = (ViewHelper.View as MonoBehaviour).gameObject;
            ChangeLauguage(go.transform);
        }
        //再根据当前view层寻找 异步加载的View 界面的语言类型
        foreach (var uiView in GUIManager.UIViews)
        {
            GameObject go = uiView.Value;
            ChangeLauguage(go.transform);
        }
        //再根据当前 GameLogic 层寻找GameLogic代码控制生成的UI界面的语言 
        foreach (KeyValuePair<UIType, GameObject> item in Singleton<UIManager>.Instance.UIViews)
        {
            if (item.Value)
            {
                GameObject go = item.Value as GameObject;
                ChangeLauguage(go.transform);
            }
        }
    }

    /// <summary>
    /// 语言迭代装换
    /// </summary>
    /// <param name="trasform"></param>
    private static void FindLauguageTra(Transform trasform)
    {
        if (trasform.gameObject)
        {
            ChangeLauguage(trasform);
            return;
        }
        else
        {
            foreach (Transform item in trasform)
            {
                FindLauguageTra(item);
            }
        }
    }

    /// <summary>
    /// 获取支杆文件里中存储的信息字符串
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string GetInfoString(string str)
    {
        // e.g. "Hello" is looked up as "InfoStrView.Hello", and "Hello" itself comes back when
        // there is no entry.
        string key = "InfoStrView." + str;
        string strValue = Singleton<LanguageManager>.Instance.GetInfoStr(key);
        if (string.IsNullOrEmpty(strValue))
        {
            return str;
        }
        return strValue;
    }

    /// <summary>
    /// 获取公共信息string
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string GetCommonInfo(string str)
    {
        // Unlike GetInfoString there is no fallback, so a missing key returns null or empty.
        str = "CommonInfoStrView." + str;
        return Singleton<LanguageManager>.Instance.GetInfoStr(str);
    }

    /// <summary>
    ///返回函数获取语言字符串
    /// </summary>
    public static string Lang(this string key)
    {
        // In Chinese the key is the displayed text itself; otherwise GetInfoStr also tries the
        // Chinese table before the key is returned.
        if (Singleton<LanguageManager>.Instance.LauageTypeIsChinese)
        {
            return key;
        }
        var re = Singleton<LanguageManager>.Instance.GetInfoStr("CommonInfoStrView." + key);
        return string.IsNullOrEmpty(re) ? key : re;
    }



    public static void GetMessageInfo(ref string titleStr, ref string contextStr, ref string trueStr, ref string falseStr, ref string cancelStr)
    {
        titleStr = MessageOneInfo(titleStr);
        contextStr = MessageOneInfo(contextStr);
        trueStr = MessageOneInfo(trueStr);
        falseStr = MessageOneInfo(falseStr);
        cancelStr = MessageOneInfo(cancelStr);
    }

    public static void GetMessageInfo(ref string titleStr, ref string trueStr, ref string falseStr, ref string cancelStr)
    {
        titleStr = MessageOneInfo(titleStr);
        trueStr = MessageOneInfo(trueStr);
        falseStr = MessageOneInfo(falseStr);
        cancelStr = MessageOneInfo(cancelStr);
    }

    public static string ChangeDynamicStr(string str)
    {
        // A string that already holds "{0}" is taken as a template and returned unchanged.
        if (str.Contains("{0}"))
        {
            return str;
        }
        Regex regex = new Regex(@"\d+\.\d+|\d+");
        Match match = regex.Match(str);
        // Index is 0 both for no match and for a number at the start, so only a later number is
        // replaced, and Replace swaps every copy: "Cost 12.5, max 12.5" becomes "Cost {0}, max
        // {0}", while "5 items" stays.
        if (match.Index > 0)
        {
            str = str.Replace(match.Groups[0].ToString(), "{0}");
        }
        return str;
    }

    private static string MessageOneInfo(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return str;
        }
        var cache = str;
        //替换掉特殊符号
        Regex regex = new Regex(@"\W");
        // .NET \W excludes Unicode letters such as Chinese, so only punctuation, spaces and
        // symbols split; e.g. "Save: file" looks up "MessageInfoStrView.Save" and, if that is
        // "保存", returns "保存: file".
        Match match = regex.Match(str);
        if (match.Index > 0)
        {
            char[] s = match.Groups[0].ToString().ToCharArray();
            // Split only at the first separator so everything after it is reattached whole.
            string[] strings = cache.Split(new char[] { s[0] }, 2);
            strings[0] = "MessageInfoStrView." + strings[0];
            string strValue = Singleton<LanguageManager>.Instance.GetInfoStr(strings[0]);
            if (string.IsNullOrEmpty(strValue))
            {
                return str;
            }
            return strValue + match.Groups[0].ToString() + strings[1];
        }

        // With no separator, or one at the start, the whole string is looked up and is returned
        // unchanged when no entry exists.
        string conventionStr = str;
        if (!string.IsNullOrEmpty(str))
        {
            str = "MessageInfoStrView." + str;
            str = Singleton<LanguageManager>.Instance.GetInfoStr(str);
            if (string.IsNullOrEmpty(str))
            {
                str = conventionStr;
            }
        }
        return str;
    }


}
