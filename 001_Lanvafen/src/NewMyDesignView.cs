/*
 * Builds the filter bar for the design list: sort toggles plus style, access level and tag drop
 * boxes, whose choices go through ChangListAction, which the controller sets to its list refill.
 * WhenAwake finds child objects and sets the hidden start state. WhenStart builds the toggle group
 * and fills the drop boxes from config and from server tags. Show fades the panel in while sliding
 * it to its target height.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the filterable design list. The filter state is static so the controller reads it
/// directly; each new instance resets it to the defaults its controls show.
/// </summary>
public class NewMyDesignView : PersonalNextView
{
    public RectTransform imageList;

    public RectTransform imageGrid;

    public Transform initDesign;

    public Transform initImage;

    public GameObject initEmpth;

    public ImageView imageShow;

    public ImageView horizontal;

    public TextView newDesign;

    public InputFieldView inputField;

    public TextView recycleBin;

    /// <summary>
    /// Each filter handler checks this for null, so a choice made before the controller attaches
    /// only updates the static fields.
    /// </summary>
    public Func<int, bool, int, List<HousePlanInfo>> ChangListAction;

    /// <summary>
    /// True while the normal sort toggle is active; false orders by ModifyTime, newest first.
    /// </summary>
    public static bool isSort = true;

    /// <summary>
    /// 0 means no filter, the id of the first entry each drop box is given.
    /// </summary>
    public static int designStyleId;
    public static int designLimitId;

    public ToggleButton normalTog;

    public ToggleButton timeTog;

    public DropBox styleDropBox;

    public DropBox labelDropBox;

    public DropBox limitDropBox;

    public Text noDataText;

    public SupScrollView supScrollView;

    public MyToggleGroup sortTogGroup;

    private float yfrom;
    private float yTo;

    protected override void WhenAwake()
    {

        
        imageList = m_transform.Find("ImageList") as RectTransform;
        imageGrid = imageList.Find("ImageGrid") as RectTransform;

        initDesign = m_transform.Find("InitDesign");

        initImage = m_transform.Find("InitImage");

        initEmpth = m_transform.Find("InitEmpty").gameObject;

        normalTog = m_transform.Find("CentreTitle/NormalSort").GetComponent<ToggleButton>();

        timeTog = m_transform.Find("CentreTitle/TimeSort").GetComponent<ToggleButton>();

        noDataText.gameObject.SetActive(false);

        // The panel starts at y 0 and fully transparent; Show animates it to y -80 and full alpha.
        yfrom = 0f;
        yTo = -80f;
        m_transform.anchoredPosition = new Vector2(m_transform.anchoredPosition.x, yfrom);
        ViewGroup.alpha = 0;

        Singleton<NewRecycleBinModel>.Instance.isChange = false;
        // Reset here, before the controller's first fill reads them.
        isSort = true;
        designStyleId = 0;
        designLimitId = 0;
    }

    protected override void WhenStart()
    {
        ToggleButton[] toggles = { normalTog, timeTog };
        sortTogGroup = new MyToggleGroup(toggles);
        // State 0 selects normalTog, the first toggle, matching isSort's start value of true.
        sortTogGroup.ForceChangeState(0);
        for (int i = 0; i < sortTogGroup.childrens.Length; i++)
        {
            sortTogGroup.childrens[i].ClickAction += OnClickTog;
        }

        styleDropBox = m_transform.Find("CentreTitle/DesignStyle").GetComponent<DropBox>();
        List<DropBoxItemInfo> items = new List<DropBoxItemInfo>();
        // Each list starts with an id 0 entry followed by the configured items, so choosing it
        // clears that filter.
        DropBoxItemInfo All = new DropBoxItemInfo();
        All.id = 0; All.name = "全部";
        items.Add(All);
        for (int i = 0; i < ConfigHelper.Category.Styles.Count; i++)
        {
            DropBoxItemInfo info = new DropBoxItemInfo();
            info.id = ConfigHelper.Category.Styles[i].Id;
            info.name = ConfigHelper.Category.Styles[i].Name;
            items.Add(info);
        }
        styleDropBox.selectObjAction += OnStyle;
        styleDropBox.FillItem(items);

        limitDropBox = m_transform.Find("CentreTitle/DesignLimit").GetComponent<DropBox>();
        List<DropBoxItemInfo> item = new List<DropBoxItemInfo>();
        DropBoxItemInfo ItemAll = new DropBoxItemInfo();
        ItemAll.name = "全部"; ItemAll.id = 0;
        item.Add(ItemAll);
        for (int i = 0; i < ConfigHelper.WebConfig.PlanAccessLevels.Count; i++)
        {
            DropBoxItemInfo info = new DropBoxItemInfo();
            info.name = ConfigHelper.WebConfig.PlanAccessLevels[i].Name;
            info.id = ConfigHelper.WebConfig.PlanAccessLevels[i].Id;
            item.Add(info);
        }
        limitDropBox.selectObjAction += OnLimit;
        limitDropBox.FillItem(item);

        labelDropBox = m_transform.Find("CentreTitle/DesignLabel").GetComponent<DropBox>();
        // The label box uses plain assignment and its own OnLabel handler.
        labelDropBox.selectObjAction = OnLabel;
        labelDropBox.BtnClickAction = OpenTagView;
        labelDropBox.MainToggleAction = MainToggleHandler;
        // Tags load once at start and again each time the main toggle fires.
        MainToggleHandler();

        base.WhenStart();
    }

    private void CreateTagsInfo()
    {
        // The box is reset before the tag request, then refilled with an id 0 entry plus the
        // returned tags when the reply arrives.
        labelDropBox.Init();
        Singleton<TagManager>.Instance.GetTags(1, list =>
        {
            List<DropBoxItemInfo> items = new List<DropBoxItemInfo>();
            DropBoxItemInfo all = new DropBoxItemInfo();
            all.id = 0; all.name = "全部";
            items.Add(all);
            for (int i = 0; i < list.Count; i++)
            {
                DropBoxItemInfo info = new DropBoxItemInfo();
                info.name = list[i].Name;
                info.id = list[i].Id;
                items.Add(info);
            }
            labelDropBox.FillItem(items);
        });
    }

    private void MainToggleHandler()
    {
        CreateTagsInfo();
    }

    private void OpenTagView()
    {
        // Opens the tag view with 1, the same value passed to GetTags.
        Singleton<UIManager>.Instance.ShowUI(UIType.NewTagView, null, 1);
    }

    public override void Show(Action callback = null)
    {
        // The tween runs only while the panel is away from yTo, so a later Show does not replay
        // it; the fade and slide run together over 0.4 seconds.
        if (m_transform.anchoredPosition.y != yTo)
        {
            ShowTween = DOTween.Sequence()
                .Append(ViewGroup.DOFade(1, 0.4f))
                .Join(m_transform.DOAnchorPos(new Vector2(m_transform.anchoredPosition.x, yTo), 0.4f).SetEase(Ease.InOutSine));
        }
        base.Show(callback);
    }

    public void OnClickTog(GameObject click)
    {
        // Reads normalTog's state once the group has updated it, then refills with the stored
        // filters.
        isSort = normalTog.isActive;
        if (ChangListAction != null)
        {
            ChangListAction(designStyleId, isSort, designLimitId);
        }
    }

    public void OnStyle(int Id, string Name)
    {
        designStyleId = Id;
        // Id 0 restores the box's default caption before the refill.
        if (Id == 0)
        {
            styleDropBox.SetMainToggleText("风格");
        }
        if (ChangListAction != null)
        {
            ChangListAction(designStyleId, isSort, designLimitId);
        }
    }

    public void OnLimit(int Id, string Name)
    {
        designLimitId = Id;
        if (Id == 0)
        {
            limitDropBox.SetMainToggleText("是否公开");
        }
        if (ChangListAction != null)
        {
            ChangListAction(designStyleId, isSort, designLimitId);
        }
    }

    public void OnLabel(int Id, string Name)
    {
        // Only the caption changes; the tag choice is neither stored nor passed to
        // ChangListAction.
        if (Id == 0)
        {
            labelDropBox.SetMainToggleText("风格");
        }
    }
}
