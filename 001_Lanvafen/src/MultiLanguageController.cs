/*
 * Language picker. SetView clones one toggle per LanguageManager entry, checks the one named after
 * the current language and wires the handlers. A toggle turning on applies that language at once.
 * The system toggle follows the device language, and confirm saves the choice to the "Language"
 * config and closes the view. curLauguageType carries the latest choice between these handlers.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiLanguageController : UIController
{
    /// <summary>
    /// The pending language. It is applied on each change and saved by SureBtnClick.
    /// </summary>
    private LauguageType curLauguageType;

    private Toggle[] toggleList;

    public MultiLanguageController() : base(UIType.MultiLanguageView, UILayer.Top, UIDepth.Forward)
    {

    }

    protected override void SetView()
    {        
        (view as MultiLanguageView).system.onValueChanged.AddListener(SystemChanged);
        (view as MultiLanguageView).sureBtn.onClick.AddListener(SureBtnClick);
        UIClickListener.Get((view as MultiLanguageView).lineTxt.gameObject).ClickHandler = LineTextClick;
        curLauguageType = Singleton<LanguageManager>.Instance.Lauguage;
        // Toggles must be cloned before toggleList is collected, so the list holds the clones
        // along with the System toggle under content.
        CreateLanguageToggle();
        toggleList = (view as MultiLanguageView).content.GetComponentsInChildren<Toggle>();
        for (int i = 0; i < toggleList.Length; i++)
        {
            // A toggle matches when its name equals the enum name, and clones are named after
            // entry codes.
            if (toggleList[i].name.ToString() == curLauguageType.ToString())
            {
                toggleList[i].isOn = true;
            }
        }
        // With true, every toggle outside the kept set is made active.
        HideNoNeedLanguage(true);
    }

    private void LineTextClick(GameObject obj)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.LanguageEntryView);
    }

    /// <summary>
    /// 设置初始化的Toggle
    /// </summary>
    private void CreateLanguageToggle()
    {
        Dictionary<string, LanguageCodeSetting> dic = Singleton<LanguageManager>.Instance.languageSetDict;
        Toggle initToggle = (view as MultiLanguageView).languageToggle;
        foreach (var item in dic.Values)
        {
            Toggle toggle = UnityEngine.Object.Instantiate(initToggle, (view as MultiLanguageView).content);
            toggle.name = item.Code;
            toggle.transform.Find("Label").GetComponent<Text>().text = item.Name;
            toggle.onValueChanged.AddListener(LanguageChanged);
        }
    }

    /// <summary>
    /// 不需要的语言类型
    /// </summary>
    /// <param name="isTrue"></param>
    private void HideNoNeedLanguage(bool isTrue)
    {
        // Toggles named System, Chinese, ChineseTraditional or English are never touched. All
        // others are set to isTrue.
        foreach (var toggle in toggleList)
        {
            if (toggle.name != "System")//系统默认不做删除
            {
                if (toggle.name != LauguageType.Chinese.ToString())//中文不做删除
                {
                    if (toggle.name != LauguageType.ChineseTraditional.ToString())
                    {
                        if (toggle.name != LauguageType.English.ToString())
                        {
                            toggle.gameObject.SetActive(isTrue);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 切换选项
    /// </summary>
    /// <param name="arg0"></param>
    private void LanguageChanged(bool arg0)
    {
        // Only on events act. The first toggle found on applies its language. System and Chinese
        // hide lineTxt and text, and any other language shows them.
        if (arg0 == false) return;

        foreach (var toggle in toggleList)
        {
            if (toggle.isOn)
            {
                Debug.Log("设置当前语言" + toggle.name);
                SetLauguageType(toggle.name);
                if (toggle.name == "System" || toggle.name == LauguageType.Chinese.ToString())
                {
                    (view as MultiLanguageView).lineTxt.gameObject.SetActive(false);
                    (view as MultiLanguageView).text.gameObject.SetActive(false);
                }
                else
                {
                    (view as MultiLanguageView).lineTxt.gameObject.SetActive(true);
                    (view as MultiLanguageView).text.gameObject.SetActive(true);
                }
                break;
            }
        }
    }

    /// <summary>
    /// The name is matched against enum names. With no match, nothing changes.
    /// </summary>
    private void SetLauguageType(string name)
    {
        foreach (LauguageType lauguage in Enum.GetValues(typeof(LauguageType)))
        {
            if (lauguage.ToString() == name)
            {
                curLauguageType = lauguage;
                LanguageHelper.LauguageTypeControl(curLauguageType);
                return;
            }
        }
    }

    /// <summary>
    /// Turning off does nothing. Turning on picks the enum member whose name equals
    /// Application.systemLanguage's name, or falls back to Chinese.
    /// </summary>
    private void SystemChanged(bool isTrue)
    {
        if (isTrue)
        {
            foreach (LauguageType lauguage in Enum.GetValues(typeof(LauguageType)))
            {
                if (lauguage.ToString() == Application.systemLanguage.ToString())
                {
                    Debug.Log("跟随系统" + lauguage.ToString());
                    curLauguageType = lauguage;
                    LanguageHelper.LauguageTypeControl(curLauguageType);
                    return;
                }
            }
            curLauguageType = LauguageType.Chinese;
            LanguageHelper.LauguageTypeControl(curLauguageType);
        }
    }

    /// <summary>
    /// 点击确认按钮
    /// </summary>
    private void SureBtnClick()
    {
        LanguageHelper.LauguageTypeControl(curLauguageType);//选定界面语言类型
        ConfigHelper.SetConfigValue("Language", curLauguageType.ToString());
        Singleton<UIManager>.Instance.DestroyUI(UIType.MultiLanguageView);
    }
}
