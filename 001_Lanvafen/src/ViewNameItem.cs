/*
 * One toggle in the view-name list: turning it on calls changeAction with its view name and
 * itself. It also tracks keys whose translation is empty and shows the Icon while any remain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewNameItem : MonoBehaviour
{
    string viewName;
    public Toggle toggle;
    public Text tipText;

    public Text icon;
    public List<string> isNullStr = new List<string>();

    public Action<string, ViewNameItem> changeAction;
    void Awake()
    {
        toggle = transform.GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(ToggleChanged);
        tipText = toggle.transform.Find("Label").GetComponent<Text>();

        icon = toggle.transform.Find("Icon").GetComponent<Text>();
        icon.gameObject.SetActive(false);
    }

    public void ToggleChanged(bool isTrue)
    {
        // Deselection does nothing; only turning on notifies.
        if (isTrue && changeAction != null)
        {
            changeAction(viewName, transform.GetComponent<ViewNameItem>());
        }
    }

    public void FillItem(string viewName, Action<string, ViewNameItem> changeAction)
    {
        this.changeAction = changeAction;
        this.viewName = viewName;
        //如果view名称语言翻译存在，则显示翻译的名称，否则显示原view的名称
        if (Singleton<LanguageEntryModel>.Instance.viewLanguageDict[viewName].ConfigInfo[0].Key == viewName)
            tipText.text = Singleton<LanguageEntryModel>.Instance.viewLanguageDict[viewName].ConfigInfo[0].Value; //view名称的翻译数据
        else
            tipText.text = viewName; //原view的名称
    }


    public void AddStr(string key)
    {
        // Duplicates are ignored, so isNullStr acts as a set.
        if (!isNullStr.Contains(key))
        {
            isNullStr.Add(key);

            icon.gameObject.SetActive(true);
        }
    }

    public void RemoveStr(string key)
    {
        if (isNullStr.Contains(key))
        {
            isNullStr.Remove(key);
        }

        // The icon hides only once no empty key remains.
        if (isNullStr.Count == 0)
        {
            icon.gameObject.SetActive(false);
        }
    }
}
