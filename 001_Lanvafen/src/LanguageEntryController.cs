/*
 * Drives the language-entry editing panel. SetView loads the source and working language tables
 * through the model, wires every button and the show-all toggle, then lists view names. The list
 * holds either every view the model knows or only the views active under the UI manager's layer
 * roots. Each view appears as an item whose toggle selects it. Selecting a view saves the
 * previously selected view's working table, records the new name in curViewName and rebuilds the
 * text rows for it. Translate, reset and import change the model's working tables and then refresh
 * the rows, and closing saves the current view before the base teardown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class LanguageEntryController : UIController
{

    /// <summary>
    /// Name of the view whose rows are shown. It stays empty until the first view-name toggle fires
    /// ChangedHandle, and the save, reset and translate actions all act on it.
    /// </summary>
    string curViewName;
    public LanguageEntryController() : base(UIType.LanguageEntryView, UILayer.Top, UIDepth.Forward)
    {
     
    }
    protected override void SetView()
    {
        // Must run before CreateItem, because listing reads viewLanguageDict and copyLanguageDict,
        // which this call fills.
        Singleton<LanguageEntryModel>.Instance.GetLanguageJson();
        (view as LanguageEntryView).exportBtn.onClick.AddListener(ExportBtnOnClick);
        (view as LanguageEntryView).importBtn.onClick.AddListener(ImportBtnOnClick);
        (view as LanguageEntryView).showAllToggle.onValueChanged.AddListener(ShowAllToggleChanged);
        (view as LanguageEntryView).titleTxt.text += "("+Singleton<LanguageManager>.Instance.GetCurlanguageCodeSetting.Name+")";
        (view as LanguageEntryView).close.onClick.AddListener(CloseBtnClick);
        (view as LanguageEntryView).traAllBtn.onClick.AddListener(TranAllBtnClick);
        (view as LanguageEntryView).resetAllBtn.onClick.AddListener(ResetAllBtnClick);
        (view as LanguageEntryView).oneTraBtn.onClick.AddListener(OneTraBtnClick);
        (view as LanguageEntryView).oneResteBtn.onClick.AddListener(OneResteBtnClick);
        (view as LanguageEntryView).preBtn.onClick.AddListener(PreBtnClick);
        // Listing ends by switching on the first item's toggle, which fires ChangedHandle, so the
        // first view's rows are visible as soon as the panel opens.
        CreateItem();

    }

    private void PreBtnClick()
    {
        Debug.Log("预览按钮");
        // Writes the working translations onto the open views' Text components, so edits can be
        // previewed in place.
        Singleton<LanguageEntryModel>.Instance.LauguageTypeControl();
    }

    private void OneResteBtnClick()
    {
        Debug.Log("重置单个");
        Singleton<LanguageEntryModel>.Instance.ResetOneViewLanguage(curViewName);
        // The reset replaced this view's table in copyLanguageDict, so every row is asked to
        // update its data afterwards.
        UpdateCurView();
    }

    private void UpdateCurView()
    {
        // Iterates the rows that CreateTextItem placed under viewInfoContent; each of them must
        // carry a TextItem.
        foreach (Transform t in (view as LanguageEntryView).viewInfoContent)
        {
            t.GetComponent<TextItem>().UpdateData();
        }
    }

    private void OneTraBtnClick()
    {
        Debug.Log("翻译单个");
        // Translation completes in a callback, so the refresh happens there and not when this call
        // returns.
        Singleton<LanguageEntryModel>.Instance.TranslateOneView(curViewName,delegate {
            UpdateCurView();
        });
    }

    private void ResetAllBtnClick()
    {
        Debug.Log("重置所有");
        Singleton<LanguageEntryModel>.Instance.ResetAllViewLanguage();
        UpdateCurView();
    }

    private void TranAllBtnClick()
    {
        Debug.Log("翻译所有");
        // 翻译
        Singleton<LanguageEntryModel>.Instance.TranslateAllView(curViewName,delegate {
            UpdateCurView();
        });
    }

    private void ImportBtnOnClick()
    {
        string path= Singleton<LanguageEntryModel>.Instance.ImportLanguage();
        // An empty path means the dialog was cancelled. Otherwise the toggle handler is re-run
        // with its current state so both lists are rebuilt from the newly loaded copyLanguageDict.
        if (!string.IsNullOrEmpty(path))
        {
            ShowAllToggleChanged((view as LanguageEntryView).showAllToggle.isOn);
        }
    }

    private void CloseBtnClick()
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.LanguageEntryView);
    }

    public override void DestroyView(Action callback = null)
    {
        // Persists the selected view's edits before the panel goes away. It is skipped when no
        // view was ever selected.
        if (!string.IsNullOrEmpty(curViewName))
        {
            Singleton<LanguageEntryModel>.Instance.SaveJsonFile(curViewName);
        }
     
        base.DestroyView(callback);
    }

    /// <summary>
    /// Clears both lists and then repopulates them. When on, it adds one item per key of
    /// viewLanguageDict and selects the first; when off, it falls back to the views currently
    /// active on screen.
    /// </summary>
    private void ShowAllToggleChanged(bool arg0)
    {
        (view as LanguageEntryView).ClearItem();
        (view as LanguageEntryView).ClearViewName();
        if (arg0)
        {
            foreach (string str in Singleton<LanguageEntryModel>.Instance.viewLanguageDict.Keys)
            {
                CreateViewItemPanel(str);
            }
            (view as LanguageEntryView).viewNameContent.GetChild(0).GetComponent<ViewNameItem>().toggle.isOn=true;
        }
        else
        {
            CreateItem();
        }
    }

    void CreateItem()
    {
        GetCurExistView();
        // Auto-selects only when at least one view was listed; otherwise curViewName keeps its
        // previous value.
        if ((view as LanguageEntryView).viewNameContent.childCount>0)
        {
            (view as LanguageEntryView).viewNameContent.GetChild(0).GetComponent<ViewNameItem>().toggle.isOn=true;
        }  
    }

    private void ExportBtnOnClick()
    {
          Singleton<LanguageEntryModel>.Instance.ExportLanguage();
    }


    /// <summary>
    /// The top layer is always scanned. num starts at 2 and becomes 3 when MultiLanguageView is
    /// loaded. If the top layer has more children than num, the other layers are skipped. For
    /// example, with num 3, a top layer of 4 children returns here, while one of 3 children also
    /// scans back, forward and middle.
    /// </summary>
    void GetCurExistView()
    {
        ForeachTra(Singleton<UIManager>.Instance.uiTop);
        int num = 2;
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.MultiLanguageView))
        {
            num++;
        }
        if (Singleton<UIManager>.Instance.uiTop.childCount> num)
        {
            return;
        }
        ForeachTra(Singleton<UIManager>.Instance.uiBack);
        ForeachTra(Singleton<UIManager>.Instance.uiForward);
        ForeachTra(Singleton<UIManager>.Instance.uiMiddle);
    }

    /// <summary>
    /// An inactive layer root is skipped entirely. In an active one, each active child with a
    /// ViewPresenter is listed when its name, minus "(Clone)", is a key of viewLanguageDict; for
    /// example "ShopView(Clone)" is looked up as "ShopView".
    /// </summary>
    void ForeachTra(Transform traTol)
    {
        if (!traTol.gameObject.activeSelf)
        {
            return;
        }
        foreach (Transform t in traTol)
        {
            ViewPresenter tmp = t.GetComponent<ViewPresenter>();
            if (tmp != null && tmp.gameObject.activeSelf)
            {
                string beizh = tmp.transform.name.Replace("(Clone)",string.Empty);
                Debug.Log(beizh);
                if (Singleton<LanguageEntryModel>.Instance.viewLanguageDict.ContainsKey(beizh))
                {
                    CreateViewItemPanel(beizh);
                }
            }
        }
    }

    /// <summary>
    /// 创建视图名称条目
    /// </summary>
    /// <param name="viewName"></param>
    void CreateViewItemPanel(string viewName)
    {
        Transform viewNameItem = (view as LanguageEntryView).viewNameItem;
        ViewNameItem tmp = GameObject.Instantiate(viewNameItem.gameObject, (view as LanguageEntryView).viewNameContent).GetComponent<ViewNameItem>();
        tmp.gameObject.SetActive(true);
        tmp.FillItem(viewName, ChangedHandle);
        // The icon is shown when the view's working table is empty or holds any empty value.
        // viewName is expected to be a key of copyLanguageDict.
        KeyValuesInfo info = Singleton<LanguageEntryModel>.Instance.copyLanguageDict[viewName];
        if (info.ConfigInfo.Count==0)
        {
            tmp.icon.gameObject.SetActive(true);
        }
        foreach (KeyValuesNode node in info.ConfigInfo)
        {
            if (string.IsNullOrEmpty(node.Value))
            {
                tmp.icon.gameObject.SetActive(true);
                break;
            }
        }


    }


    /// <summary>
    /// Passed to every ViewNameItem. The outgoing view is saved before curViewName changes, so its
    /// edits are not lost when switching.
    /// </summary>
    void ChangedHandle(string viewName, ViewNameItem viewItem)
    {
        if (!string.IsNullOrEmpty(curViewName))
        {
            Singleton<LanguageEntryModel>.Instance.SaveJsonFile(curViewName);
        }
        curViewName = viewName;
        (view as LanguageEntryView).ClearItem();
        CreateTextItem(viewName,viewItem);
    }

    /// <summary>
    /// 创建某个视图文本条目
    /// </summary>
    /// <param name="viewName"></param>
    void CreateTextItem(string viewName, ViewNameItem viewItem)
    {
        // Rows are built from the source table in viewLanguageDict, not the working copy. Each row
        // receives the view name, the source node and the list item.
        KeyValuesInfo list = Singleton<LanguageEntryModel>.Instance.viewLanguageDict[viewName];
        foreach (KeyValuesNode node in list.ConfigInfo)
        {
            // The node whose key equals the view name itself gets no row.
            if (node.Key!=viewName)
            {
                TextItem tmp=GameObject.Instantiate((view as LanguageEntryView).textItem.GetComponent<TextItem>(),(view as LanguageEntryView).viewInfoContent);
                tmp.gameObject.SetActive(true);
                tmp.FillInfo(viewName,node, viewItem);
            }
        }
    }


}
