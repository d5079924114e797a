/*
 * Keeps two tables per view, keyed by the name of each text asset under Lauguage/Chinese/.
 * viewLanguageDict holds the Chinese source entries and copyLanguageDict holds the working entries
 * for the language LanguageManager reports. GetLanguageJson fills both, taking working values from
 * local storage, then from a bundled resource for the language, then from blanks, and aligns them
 * to the source keys. The other methods edit the working table (translate, reset, import), persist
 * it (SaveJsonFile, a binary .lang, a text sheet), or write its values onto live UI Text
 * components by hierarchy-path key. Translation sends each view's source values as one batch and
 * applies the results in an asynchronous callback.
 */
using MJLitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;

public class LanguageEntryModel : Singleton<LanguageEntryModel>
{
    string saveFile;

    public string SaveFile
    {
        get { return saveFile; }
        set { saveFile = value; }
    }

    /// <summary>
    /// Source entries per view. Every index-based merge below relies on its key order.
    /// </summary>
    public Dictionary<string, KeyValuesInfo> viewLanguageDict = new Dictionary<string, KeyValuesInfo>();
    /// <summary>
    /// Working entries per view. These are what saving, exporting and ShowText read.
    /// </summary>
    public Dictionary<string, KeyValuesInfo> copyLanguageDict = new Dictionary<string, KeyValuesInfo>();


    /// <summary>
    /// 获取当前语言json数据
    /// </summary>
    public void GetLanguageJson()
    {
        // 解析中文文本
        string wechatPath = "Lauguage/Chinese/";
        // Loads every text asset in that resources folder, and each asset's name becomes the view
        // key.
        TextAsset[] objs = Resources.LoadAll<TextAsset>(wechatPath);
        KeyValuesInfo tmpInfo=null;
        foreach (TextAsset t in objs)
        {
            if (t!=null)
            {
               tmpInfo = JsonMapper.ToObject<KeyValuesInfo>(t.text);
            }
            // The first load wins for viewLanguageDict, so repeated calls keep the original source
            // table, while copyLanguageDict is overwritten on every call.
            if (!viewLanguageDict.ContainsKey(t.name))
            {
                viewLanguageDict.Add(t.name,tmpInfo);
            }
            // Working values are looked up first in storage under language plus view name, the
            // same key SaveJsonFile writes.
            KeyValuesInfo saveInfo = StorageHelper.Read<KeyValuesInfo>(Singleton<LanguageManager>.Instance.Lauguage + t.name,true);
            Debug.Log("获取缓存"+ Singleton<LanguageManager>.Instance.Lauguage);
            if (saveInfo==null)
            {
                // Second choice: the bundled resource in the current language's folder.
                string path = "Lauguage/" + Singleton<LanguageManager>.Instance.Lauguage + "/" + t.name;
                TextAsset obj = Resources.Load<TextAsset>(path);
                if (obj!=null)
                {
                    saveInfo = JsonMapper.ToObject<KeyValuesInfo>(obj.text);
                }
            

                // Last choice: every source key with an empty value.
                if (saveInfo==null)
                {
                    saveInfo = new KeyValuesInfo();
                    saveInfo.ConfigInfo=new List<KeyValuesNode>();
                    foreach (KeyValuesNode node in tmpInfo.ConfigInfo)
                    {
                        KeyValuesNode tmp = new KeyValuesNode();
                        tmp.Key= node.Key;
                        tmp.Value = string.Empty;
                        saveInfo.ConfigInfo.Add(tmp);
                    }
                }
            }


            List<KeyValuesNode> tmpList = new List<KeyValuesNode>();
         
            // 将所有值作浅拷贝
            KeyValuesNode reNode = null;
            // Rebuilds the working list in source order. Each source key takes the first stored
            // node with the same key, or a new empty node, and stored keys absent from the source
            // are dropped. For example, source [A,B,C] and stored [B:"x",D:"y"] give
            // [A:"",B:"x",C:""]. Index i then means the same key in both tables.
            foreach (KeyValuesNode tmpKeyValue in  tmpInfo.ConfigInfo)
            {
                reNode = null;
                foreach (KeyValuesNode tmpNode in saveInfo.ConfigInfo)
                {
                    if (tmpNode.Key == tmpKeyValue.Key)
                    {
                        reNode = tmpNode;
                        break;
                    }
                }
                if (reNode==null)
                {
                    reNode = new KeyValuesNode();
                    reNode.Key = tmpKeyValue.Key;
                    reNode.Value=string.Empty;
                }
                tmpList.Add(reNode);
            }
            saveInfo.ConfigInfo = tmpList;

            if (!copyLanguageDict.ContainsKey(t.name))
            {
                copyLanguageDict.Add(t.name, saveInfo);
            }
            else {
                copyLanguageDict[t.name]= saveInfo;
            }
        }
    }

    // 修改为txt文本
    public void ExportTxt()
    {
        string open = FileBrowser.SaveFileDialog("语言(*.txt)\0*.txt", "导出文本", Singleton<LanguageManager>.Instance.Lauguage + ".txt");
        // A cancelled dialog returns an empty string, and nothing is exported.
        if (string.IsNullOrEmpty(open))
        {
            return;
        }
        // Copies the working values into new nodes, so merging translations here leaves
        // copyLanguageDict untouched.
        Dictionary<string, KeyValuesInfo> txtLanguageDict = new Dictionary<string, KeyValuesInfo>();
        foreach (string str in copyLanguageDict.Keys)
        {
            KeyValuesInfo txtInfo = new KeyValuesInfo();
            txtInfo.ConfigInfo = new List<KeyValuesNode>();
            foreach (KeyValuesNode node in copyLanguageDict[str].ConfigInfo)
            {
                KeyValuesNode tmpNode = new KeyValuesNode();
                tmpNode.Key = node.Key;
                tmpNode.Value = node.Value;
                txtInfo.ConfigInfo.Add(tmpNode);
            }
            txtLanguageDict.Add(str, txtInfo);
        }

        List<string> traList = null;
        // 获取翻译简写
        LanguageCodeSetting setting = Singleton<LanguageManager>.Instance.GetCurlanguageCodeSetting;
        int leng = 0;
        // Sends one translation request per view. Each callback keeps an existing working value
        // and fills only the empty ones with the translation at the same index.
        foreach (string str in viewLanguageDict.Keys)
        {
            traList = new List<string>();
            foreach (KeyValuesNode node in viewLanguageDict[str].ConfigInfo)
            {
                traList.Add(node.Value);
            }
            // 进行翻译
            BaiduTranslator.Get(traList.ToArray(), "zh", setting.TranslateCode, (bol, list) =>
            {
                List<KeyValuesNode> valueList = new List<KeyValuesNode>();
                for (int i = 0; i < list.Length; i++)
                {
                    KeyValuesNode node = new KeyValuesNode();
                    node.Key = viewLanguageDict[str].ConfigInfo[i].Key;
                    if (string.IsNullOrEmpty(txtLanguageDict[str].ConfigInfo[i].Value))
                    {
                        node.Value = list[i];
                    }
                    else
                    {
                        node.Value = txtLanguageDict[str].ConfigInfo[i].Value;
                    }
                   
                    valueList.Add(node);
                }
                txtLanguageDict[str].ConfigInfo = valueList;


                // Counts finished callbacks. The file is written exactly once, when the count
                // reaches the number of views, so export happens only after every request has
                // answered.
                leng++;
                if (leng == txtLanguageDict.Count)
                {
                    Export(txtLanguageDict, open);
                }

            });
        }


    }

    /// <summary>
    /// For each view, writes a separator line showing the value of its first source entry. Each
    /// later entry then gets one line: the short MD5 hash of its key, a tab, the source text padded
    /// by PadRightWhileDouble to 16, a tab, and the translated text. Entries are joined with \r\n,
    /// and index 0 serves only as the heading.
    /// </summary>
    void Export(Dictionary<string, KeyValuesInfo> txtLanguageDict, string path)
    {
        string txtStr=string.Empty;
        foreach (KeyValuePair<string, KeyValuesInfo> kvp in viewLanguageDict)
        {
            txtStr += "\r\n\r\n--------------" + kvp.Value.ConfigInfo[0].Value + "----------------------";
            for (int i=1;i< kvp.Value.ConfigInfo.Count;i++)
            {
                txtStr += "\r\n"+Md5Hash.ShortMd5Hash(kvp.Value.ConfigInfo[i].Key)
                    +"\t"+ StringUtility.PadRightWhileDouble(kvp.Value.ConfigInfo[i].Value, 16)+"\t";
                txtStr += txtLanguageDict[kvp.Key].ConfigInfo[i].Value;
            }
        }

        // Replaces any existing file at that path.
        File.WriteAllText(path, txtStr);
    }


    public void SaveJsonFile(string viewName)
    {
        Debug.Log("保存语言" + Singleton<LanguageManager>.Instance.Lauguage);
        // Stores under language plus view name, the key GetLanguageJson reads back first.
        StorageHelper.Save(copyLanguageDict[viewName], Singleton<LanguageManager>.Instance.Lauguage + viewName);

    }
    /// <summary>
    /// 导出语言包
    /// </summary>
    public void ExportLanguage()
    {
        string open = FileBrowser.SaveFileDialog("语言(*.lang)\0*.lang", "导出语言包", Singleton<LanguageManager>.Instance.Lauguage+".lang");
        if (!string.IsNullOrEmpty(open))
        {
            LanguageSetting setting = new LanguageSetting();
            setting.languageType = Singleton<LanguageManager>.Instance.Lauguage.ToString();
            // The .lang file holds the language name and the whole working dictionary, written as
            // binary through StorageHelper.
            setting.keyValueInfoDict = copyLanguageDict;
            StorageHelper.SaveBinary(setting,open);
            HTTPEvents.InfoTipsHandle("导出成功！");
        }
     
    }

    /// <summary>
    /// 导入语言包
    /// </summary>
    public string  ImportLanguage()
    {
        string open = FileBrowser.OpenFileDialog("语言(*.lang)\0*.lang", "打开");
        if (!string.IsNullOrEmpty(open))
        {
            LanguageSetting setting = StorageHelper.ReadBinary<LanguageSetting>(open);
            // Replaces the entire working dictionary with the file's contents. The returned path
            // lets the caller tell whether an import happened.
            copyLanguageDict = setting.keyValueInfoDict;
        }
        return open;
    }

    /// <summary>
    /// 创建json文件
    /// </summary>
    /// <param name="keyValueList"></param>
    private void CreateJsonFile(string path, List<KeyValuesNode> keyValueList)
    {

        // Creates an empty file first when none exists, then writes the JSON produced by Unity's
        // JsonUtility.
        if (File.Exists(path))
        {
            File.WriteAllText(path, CreateJsonData(keyValueList));
            Debug.Log("创建完成");
        }
        else {
            FileStream stream = File.Create(path);
            stream.Close();
            File.WriteAllText(path, CreateJsonData(keyValueList));
        }


    }

    private string CreateJsonData(List<KeyValuesNode> keyValueList)
    {
        KeyValuesInfo info = new KeyValuesInfo();
        info.ConfigInfo = new List<KeyValuesNode>();
        // The caller's list object itself becomes ConfigInfo, replacing the list created on the
        // line before.
        info.ConfigInfo = keyValueList;
        return JsonUtility.ToJson(info);
    }

    /// <summary>
    /// 获取某个界面的某个值副本
    /// </summary>
    /// <param name="viewName"></param>
    /// <param name="keyValuePair"></param>
    /// <returns></returns>
    public KeyValuesNode GetCopyData(string viewName, KeyValuesNode keyValuePair)
    {
        // Returns the existing working node for the key, so a caller's edits write straight into
        // copyLanguageDict. When no node has that key, a new empty node is appended to the view's
        // list and returned instead.
        if (copyLanguageDict.ContainsKey(viewName))
        {
            foreach (KeyValuesNode node in copyLanguageDict[viewName].ConfigInfo)
            {
                if (node.Key == keyValuePair.Key)
                {
                    return node;
                }
            }
        }

        // 如果没有的话创建一个节点.
        KeyValuesNode newNode = new KeyValuesNode();
        newNode.Key = keyValuePair.Key;
        newNode.Value = string.Empty;
        copyLanguageDict[viewName].ConfigInfo.Add(newNode);

        return newNode;
    }

    /// <summary>
    /// 重置一个视图
    /// </summary>
    /// <param name="name"></param>
    public void ResetOneViewLanguage(string name)
    {
        // textItem 存储数据副本
        KeyValuesInfo tmpKeyValue =null;
        // Reloads the bundled resource for the current language. If none exists, the working table
        // stays as it was. Nothing is stored here; the controller saves on selection change or
        // close.
        string path = "Lauguage/" + Singleton<LanguageManager>.Instance.Lauguage + "/" + name;
        TextAsset text = Resources.Load<TextAsset>(path);
        if (text != null)
        {
            tmpKeyValue = JsonMapper.ToObject<KeyValuesInfo>(text.text);
            // 赋值
            copyLanguageDict[name] = tmpKeyValue;
        }
    }


    /// <summary>
    /// 重置所有视图
    /// </summary>
    public void ResetAllViewLanguage()
    {
        foreach (string str in viewLanguageDict.Keys)
        {
            string path = "Lauguage/" + Singleton<LanguageManager>.Instance.Lauguage + "/" + str;
            TextAsset text = Resources.Load<TextAsset>(path);
            if (text != null)
            {
                KeyValuesInfo tmpKeyValue = JsonMapper.ToObject<KeyValuesInfo>(text.text);
                copyLanguageDict[str] = tmpKeyValue;
                StorageHelper.Save(copyLanguageDict[str], Singleton<LanguageManager>.Instance.Lauguage + str);
            }
        }
    }


    /// <summary>
    /// 翻译某个界面
    /// </summary>
    public void TranslateOneView(string view,Action TranslateAction)
    {   
        List<string> tarList = new List<string>();
        LanguageCodeSetting setting = Singleton<LanguageManager>.Instance.GetCurlanguageCodeSetting;
        // Source values are sent in order, and each result is assigned by position i. Only empty
        // working values are filled, so manual edits survive.
        foreach (KeyValuesNode node in viewLanguageDict[view].ConfigInfo)
        {
            tarList.Add(node.Value);
        }
        // 进行翻译
        BaiduTranslator.Get(tarList.ToArray(), "zh", setting.TranslateCode, (bol,list)=> {
            for (int i = 0; i < list.Length; i++)
            {
                if (string.IsNullOrEmpty(copyLanguageDict[view].ConfigInfo[i].Value))
                {
                    copyLanguageDict[view].ConfigInfo[i].Value = list[i];
                }
            }
            TranslateAction();
        });
  
    }

    /// <summary>
    /// 翻译所有语言
    /// </summary>
    public void TranslateAllView(string curView,Action action)
    {
        List<string> traList =null;
        LanguageCodeSetting setting = Singleton<LanguageManager>.Instance.GetCurlanguageCodeSetting;
        // Unlike TranslateOneView, this replaces every working value of every view with a fresh
        // translation. action runs only for the view equal to curView.
        foreach (string str in viewLanguageDict.Keys)
        {
            traList = new List<string>();
            foreach (KeyValuesNode node in viewLanguageDict[str].ConfigInfo)
            {
                traList.Add(node.Value);
            }
            // 进行翻译
            BaiduTranslator.Get(traList.ToArray(), "zh", setting.TranslateCode, (bol, list) =>
            {
                List<KeyValuesNode> valueList = new List<KeyValuesNode>();
                for (int i = 0; i < list.Length; i++)
                {
                    KeyValuesNode node = new KeyValuesNode();
                    node.Key = viewLanguageDict[str].ConfigInfo[i].Key;
                    node.Value = list[i];
                    valueList.Add(node);
                }
                copyLanguageDict[str].ConfigInfo = valueList;
                if (curView==str)
                {
                    action();
                }
             });
        }
    }


    /// <summary>
    /// 切换语言
    /// </summary>
    public void LauguageTypeControl()
    {
        // Applies to ViewHelper.View, every GUIManager view, and every UIManager view whose
        // GameObject still exists; Unity's bool conversion skips destroyed objects.
        if (ViewHelper.View != null)
        {
            var obj = (ViewHelper.View as MonoBehaviour).gameObject;
            ChangeLauguage(obj.transform);
        }

        foreach (KeyValuePair<string, GameObject> item in GUIManager.UIViews)
        {
            var obj = item.Value;
            ChangeLauguage(obj.transform);
        }

        foreach (KeyValuePair<UIType, GameObject> item in Singleton<UIManager>.Instance.UIViews)
        {
            if (item.Value)
            {
                var obj = item.Value;
                ChangeLauguage(obj.transform);
            }
        }
    }

    /// <summary> 
    /// 改变语言 
    /// </summary> 
    public void ChangeLauguage(Transform trasform, string path = null)
    {
        // Objects marked with LanguageView get each LanguageItem text from LanguageHelper.Lang by
        // that item's key.
        if (trasform.GetComponent<LanguageView>())
        {
            LanguageItem[] listItem = trasform.GetComponentsInChildren<LanguageItem>();
            foreach (LanguageItem item in listItem)
            {
                item.Text.text = LanguageHelper.Lang(item.Key);
            }
        }
        // Builds a dotted path key with "(Clone)" removed. For example, root "ShopView(Clone)"
        // with a Text child "Title" looks up "ShopView.Title", and a nested "Panel/Label" looks up
        // "ShopView.Panel.Label". Only children are checked for Text, not the root itself, and an
        // empty result leaves the text unchanged.
        string key = path + trasform.name + ".";
        key = key.Replace("(Clone)", string.Empty);
        foreach (Transform item in trasform)
        {
            if (item.childCount > 0)
            {
                ChangeLauguage(item, key);
            }
            Text text = item.GetComponent<Text>();
            if (text != null)
            {
                string show = ShowText(key + text.gameObject.name);
                if (!string.IsNullOrEmpty(show))
                {
                    text.text = show;
                }
            }
        }
    }

    /// <summary>
    /// The part before the first '.' selects the view's working table, and a linear search then
    /// matches the full key. It returns null when the dictionary is empty, the view is unknown or
    /// the key is absent.
    /// </summary>
    private string ShowText(string lauguageID)
    {
        var arr = lauguageID.Split('.');
        KeyValuesInfo  keyValueInfo = null;
        if (string.IsNullOrEmpty(lauguageID))
            return null;

         if (copyLanguageDict != null && copyLanguageDict.Count >= 1)
        {        
            copyLanguageDict.TryGetValue(arr[0], out keyValueInfo);
            if (keyValueInfo == null)
            {
                return null;
            }
            for (int i = 0; i < keyValueInfo.ConfigInfo.Count; i++)
            {
                if (keyValueInfo.ConfigInfo[i].Key == lauguageID)
                {
                    return keyValueInfo.ConfigInfo[i].Value;
                }
            }
        }
        return null;  
    }
}
