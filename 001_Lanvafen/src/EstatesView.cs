/*
 * Holds the estate page widgets and builds its toggle lists. WhenAwake finds the paged scroll
 * view, the layout and style item templates and the name label, and makes the page transparent;
 * Show and Hide fade it in and out over 0.3 seconds. FillLayouts and FillStyle clone a template
 * per entry into the Grid beside it, then replace layoutGroup or styleGroup with a group of the
 * new toggles, which EstatesController wires to its handlers.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 楼盘页面
/// </summary>
public class EstatesView : ViewPresenter
{
    public RawImageView estateRawImage;
    /// <summary>
    /// 页面标题
    /// </summary>
    public Text titleText;
    public ImageView back;
    public ImageView close;

    /// <summary>
    /// 滚动视图
    /// </summary>
    public ScrollViewPage scrollViewPage;

    public Text estateName;
    /// <summary>
    /// 户型模板
    /// </summary>
    public MyToggleGroup layoutGroup;
    Transform layoutItem;

    /// <summary>
    /// 风格模板
    /// </summary>
    public MyToggleGroup styleGroup;
    Transform styleItem;

    protected override void WhenAwake()
    {
        scrollViewPage = transform.Find("Content/Grid/ScrollViewPage").GetComponent<ScrollViewPage>();

        layoutItem = transform.Find("Content/Grid/Layout/ScrollView/Item");
        styleItem = transform.Find("Content/Grid/Style/StyleView/Item");
        estateName = estateRawImage.transform.Find("EstateName").GetComponent<Text>();

        // Starting at zero alpha lets Show's fade begin from invisible.
        ViewGroup.alpha = 0;
    }

    public override void Show(System.Action callback = null)
    {
        ShowTween = ViewGroup.DOFade(1, 0.3f);
        base.Show(callback);
    }

    public override void Hide(System.Action callback = null)
    {
        HideTween = ViewGroup.DOFade(0, 0.3f);
        base.Hide(callback);
    }

    public void FillLayouts(List<HouseLayout> layouts)
    {
        Transform parent = layoutItem.parent.Find("Grid");

        ToggleButton[] toggles = new ToggleButton[layouts.Count];
        for (int i = 0; i < layouts.Count; i++)
        {
            GameObject child = Instantiate(layoutItem.gameObject);
            child.transform.SetParent(parent, false);
            child.transform.SetAsLastSibling();
            child.SetActive(true);
            child.GetComponent<LayoutItem>().FillData(layouts[i]);
            toggles[i] = child.GetComponent<ToggleButton>();
            toggles[i].canSamePress = true;
        }
        // The group holds only this call's toggles; clones from an earlier call remain in the
        // Grid.
        layoutGroup = new MyToggleGroup(toggles);
    }

    public void FillStyle(List<Style> styles)
    {
        Transform parent = styleItem.parent.Find("Grid");
        // Holds one more entry than there are styles: slot 0 is a fixed label ahead of the names,
        // so 3 styles give 4 buttons.
        string[] datas = new string[styles.Count + 1];
        datas[0]= "全部";
        for (int i = 1; i < datas.Length; i++)
        {
            datas[i] = styles[i - 1].Name;
        }

        ToggleButton[] toggles = new ToggleButton[datas.Length];
        for (int i = 0; i < datas.Length; i++)
        {
            GameObject child = Instantiate(styleItem.gameObject);
            child.transform.SetParent(parent, false);
            child.transform.SetAsLastSibling();
            child.SetActive(true);
            toggles[i] = child.GetComponent<ToggleButton>();
            toggles[i].text.text = datas[i];
        }
        styleGroup = new MyToggleGroup(toggles);
    }
}
