/*
 * Builds and runs a slide-in panel for browsing decoration items. It has a column of first-level
 * menu toggles, a row of second-level toggles for the chosen group, and a filter sheet of colour,
 * style and brand toggles grouped into titled blocks. Each toggle is cloned from a hidden template
 * and tracked in a list, so the matching Remove method can destroy it; the create methods only
 * append to these lists. A first-level toggle is named by its group id, and that name becomes the
 * firstId of each second-level toggle built from it. Filter blocks are placed by hand, each one
 * below the previously created block, so they must be created in display order.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One first-level menu entry; secondLevelId[i] and secondLevel[i] are read as a pair, so the id
/// array must be at least as long as the label array. Built with new NewMenuGroup(), both arrays
/// stay null, which only the "-1" path of CreateTwoToggleInfo tolerates because it never reads
/// them.
/// </summary>
public struct NewMenuGroup
{
    public string firstLevelId;
    public string firstLevel;
    public string[] secondLevelId;
    public string[]
        secondLevel;

    public string alias;

    public NewMenuGroup(string firstLevelId, string firstLevel, string[] secondLevelId, string[] secondLevel,
        string alias)
    {
        this.firstLevel = firstLevel;
        this.firstLevelId = firstLevelId;
        this.secondLevel = secondLevel;
        this.secondLevelId = secondLevelId;
        this.alias = alias;
    }
}

public class NewDecorateSortView : ViewPresenter
{
    public ButtonView closeBtn;

    public ButtonView searchBtn;

    public Button searchClose;

    public Button downPageBtn;

    public Button upPageBtn;

    public Toggle classificationToggle;

    public InputFieldView searchInputField;

    public Toggle menuItemToggle;

    public Toggle styleItemToggle;

    public List<Toggle> softToggleList;

    public List<Toggle> softTwoToggleList;

    public GameObject line;

    /// <summary>
    /// Separator cloned after the personal entry; RemoveFirstAllToggle destroys it together with
    /// the first-level toggles.
    /// </summary>
    private GameObject linshiLine;

    public SupScrollView supScrollView;

    public SupScrollView suitSupScrollView;

    public Transform info;

    /// <summary>
    /// Second-level label colours: opaque dark grey when selected, white at 150/255 alpha
    /// otherwise; the filter colours at 66-67 use the same two values.
    /// </summary>
    private Color twoSelectColor = new Color(80 / 255f, 80 / 255f, 90 / 255f);
    private Color twoNormalColor = new Color(1, 1, 1, 150 / 255f);
    private Color tableNormalColor = new Color(1, 1, 1, 150 / 255f);
    private Color tableSelectColor = new Color(80 / 255f, 80 / 255f, 90 / 255f);

    /// <summary>
    /// Horizontal centre offset shared by Show and Hide, so Hide slides back to the same point Show
    /// started from.
    /// </summary>
    private float positionOffset;

    private RectTransform itemGroup;

    public Transform classificationView;

    public Transform tableScrollView;

    public Transform classifiContent;

    public Transform itemTableView;

    /// <summary>
    /// Filter blocks in creation order; SetParentPosition and SetContentHeight assume this order
    /// matches the child order under classifiContent.
    /// </summary>
    public List<GameObject> itemTableList;

    /// <summary>
    /// Every filter toggle from all blocks, used for bulk recolouring and clearing.
    /// </summary>
    public List<Toggle> tableBtnList;

    public Button resetBtn;

    public Button sureBtn;
    
    public ButtonView tableCloseBtn;

    private SortInfoView sortInfoView;

    public GameObject mask;

    /// <summary>
    /// Baseline rect of supScrollView taken in WhenAwake; SetScrollViewPos always offsets from
    /// these values, so repeated calls do not accumulate.
    /// </summary>
    public Vector2 oldRectPos;
    public Vector2 oldRectSize;

    protected override void WhenAwake()
    {
        softToggleList = new List<Toggle>();
        softTwoToggleList = new List<Toggle>();
        tableBtnList = new List<Toggle>();

        itemGroup = m_transform.Find("ItemGroup") as RectTransform;
        info = itemGroup.Find("Info");

        classificationView = m_transform.Find("ClassificationView");
        tableScrollView = classificationView.Find("ScrollView");
        classifiContent = tableScrollView.Find("Viewport/Content");
        itemTableView = classificationView.Find("ScrollView/Viewport/ItemTableView");

        searchClose = transform.Find("SearchClose").GetComponent<Button>();
        sortInfoView = info.GetComponent<SortInfoView>();
        classificationToggle = transform.Find("Title/ClassificationToggle").GetComponent<Toggle>();
        mask = transform.Find("Mask").gameObject;

        // Captured before any second-level toggles exist, so this is the unresized layout.
        oldRectPos = supScrollView.GetComponent<RectTransform>().anchoredPosition;
        oldRectSize = supScrollView.GetComponent<RectTransform>().sizeDelta;

        this.gameObject.AddComponent<LanguageView>();
    }

    /// <summary>
    /// Builds the first-level column: a fixed personal entry with id "-1" and alias "GR" first,
    /// then a separator line, then one toggle per incoming group. Groups whose alias is "CZ" or
    /// "DB" are skipped.
    /// </summary>
    public void SetNewMenuGroup(List<NewMenuGroup> menuGroup)
    {
        NewMenuGroup alias = new NewMenuGroup();
        alias.firstLevel = "个人";
        alias.firstLevelId = "-1";
        alias.alias = "GR";

        Toggle item = Instantiate(menuItemToggle, menuItemToggle.transform.parent);
        CreateTogleInfo(item, alias);
        softToggleList.Add(item);
        linshiLine = Instantiate(line, menuItemToggle.transform.parent);
        linshiLine.SetActive(true);

        foreach (var itemGroup in menuGroup)
        {
            ///进模型库一级菜单布局改版 不要装和拆
            if (itemGroup.alias.Equals("CZ"))
            {
                continue;
            }

            if (itemGroup.alias.Equals("DB"))
            {
                continue;
            }

            item = Instantiate(menuItemToggle, menuItemToggle.transform.parent);
            CreateTogleInfo(item, itemGroup);
            softToggleList.Add(item);
        }
    }

    /// <summary>
    /// Fills a cloned first-level toggle. The toggle's name becomes the group id, which
    /// CreateTwoToggleInfo later reads back as obj.name. If no unselected icon exists for the
    /// alias, iconName is switched to "Default", so later icon swaps in ChangeTextAndImageColor
    /// also load the default sprite.
    /// </summary>
    private void CreateTogleInfo(Toggle itemToggle, NewMenuGroup menuGroup)
    {
        itemToggle.transform.Find("Label").GetComponent<Text>().text = menuGroup.firstLevel;
        itemToggle.name = menuGroup.firstLevelId;
        itemToggle.GetComponent<FirstItemInfo>().menuGroup = menuGroup;
        itemToggle.GetComponent<FirstItemInfo>().iconName = menuGroup.alias;
        itemToggle.transform.Find("Label").gameObject.AddComponent<LanguageItem>();
        ///加载图标

        var icon = Singleton<NewDecorateMenuModel>.Instance.GetIconSpiret(menuGroup.alias, true);

        if (icon == null)
        {
            itemToggle.GetComponent<FirstItemInfo>().iconName = "Default";
            itemToggle.transform.Find("Image").GetComponent<Image>().sprite =
                Singleton<NewDecorateMenuModel>.Instance.GetIconSpiret("Default", true);
        }
        else
        {
            itemToggle.transform.Find("Image").GetComponent<Image>().sprite = icon;
        }
        itemToggle.gameObject.SetActive(true);
    }


    private void CreateSuitToggleInfo(Toggle itemToggle)
    {
        itemToggle.transform.Find("Label").GetComponent<Text>().text = "全屋";
    }

    /// <summary>
    /// In VR view the offset is half the spare width, which centres the panel under the UI root.
    /// For example, a 1920-wide root and a 400-wide panel give 760. The panel then starts at 760 -
    /// 200 = 560 and tweens to 960 over 0.3 s; outside VR it moves from -200 to 200.
    /// </summary>
    public override void Show(Action callback = null)
    {
        if (CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            positionOffset = Singleton<UIManager>.Instance.uiRoot.rect.width * .5f - m_transform.rect.width * .5f;
        }
        else
        {
            positionOffset = 0;
        }

        m_transform.anchoredPosition = new Vector2(positionOffset - m_transform.rect.width * .5f,
            m_transform.anchoredPosition.y);
        // Clears any rotation left on the panel before it slides in.
        m_transform.localRotation = Quaternion.Euler(Vector3.zero);
        ShowTween = m_transform.DOAnchorPos(new Vector2(positionOffset + m_transform.rect.width * .5f,
            m_transform.anchoredPosition.y), .3f);

        base.Show( () =>
        {
            (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).ShowCloseBtn(false);
        } );
    }

    /// <summary>
    /// Appends second-level toggles for the first-level toggle obj; existing entries stay unless
    /// RemoveAllToggle ran first. For the personal group ("-1") the items come from an asynchronous
    /// tag request, so they are built, and action runs, only when the tag list arrives, not before
    /// this method returns.
    /// </summary>
    public void CreateTwoToggleInfo(GameObject obj, Action action)
    {
        NewMenuGroup menuGroup = obj.GetComponent<FirstItemInfo>().menuGroup;
        if (menuGroup.firstLevelId == "-1")
        {
            Singleton<TagManager>.Instance.GetTags(0, list =>
            {
                // With no tags, the model's remembered second-level selection is cleared, though
                // the "全部" and "收藏" entries are still built.
                if (list.Count == 0)
                {
                    Singleton<NewDecorateMenuModel>.Instance.curSecondSelectName = string.Empty;
                }
                

                Toggle item1 = Instantiate(styleItemToggle, styleItemToggle.transform.parent);
                item1.transform.Find("Label").GetComponent<Text>().text = "全部";
                item1.name = "-1";
                item1.GetComponent<TwoItemInfo>().firstId = obj.name;
                item1.gameObject.SetActive(true);
                item1.transform.Find("Label").gameObject.AddComponent<LanguageItem>();
                softTwoToggleList.Add(item1);

                item1 = Instantiate(styleItemToggle, styleItemToggle.transform.parent);
                item1.transform.Find("Label").GetComponent<Text>().text = "收藏";
                // Ids -1 and -2 are fixed; the "收藏" entry also uses "-2" as its firstId instead of
                // the parent's name.
                item1.name = "-2";
                item1.GetComponent<TwoItemInfo>().firstId = "-2";
                item1.gameObject.SetActive(true);
                item1.transform.Find("Label").gameObject.AddComponent<LanguageItem>();
                softTwoToggleList.Add(item1);

                for (var i = 0; i < list.Count; i++)
                {
                    item1 = Instantiate(styleItemToggle, styleItemToggle.transform.parent);
                    item1.transform.Find("Label").GetComponent<Text>().text = list[i].Name;
                    item1.name = list[i].Id.ToString();
                    item1.transform.Find("Label").gameObject.AddComponent<LanguageItem>();
                    item1.GetComponent<TwoItemInfo>().firstId = obj.name;
                    item1.gameObject.SetActive(true);
                    softTwoToggleList.Add(item1);
                }

                SetScrollViewPos();
                action.Invoke();
            });
        }
        else
        {
            // Other groups take labels and ids from the group's paired arrays and need no request,
            // so action runs at once.
            for (var i = 0; i < menuGroup.secondLevel.Length; i++)
            {
                Toggle item1 = Instantiate(styleItemToggle, styleItemToggle.transform.parent);
                item1.transform.Find("Label").GetComponent<Text>().text = menuGroup.secondLevel[i];
                item1.transform.Find("Label").gameObject.AddComponent<LanguageItem>();
                item1.name = menuGroup.secondLevelId[i];
                item1.GetComponent<TwoItemInfo>().firstId = obj.name;
                item1.gameObject.SetActive(true);
                softTwoToggleList.Add(item1);
            }

            SetScrollViewPos();
            action.Invoke();
        }
    }

    private void CreateTempItem()
    {
    }

    /// <summary>
    /// 设置滚动图的位置
    /// </summary>
    private void SetScrollViewPos()
    {
        RectTransform supRect = supScrollView.GetComponent<RectTransform>();
        RectTransform styleItemToggleRect = styleItemToggle.GetComponent<RectTransform>();

        // Grows the scroll view upward when there are few second-level toggles, using the template
        // toggle's height h. Under 5 toggles it gains 2h in both y position and height, and 5-8
        // toggles gain h. At 9 or more it returns to the baseline. For example, with h = 40 and 3
        // toggles, y and height each grow by 80.
        if (softTwoToggleList.Count < 5)
        {
            supRect.anchoredPosition = new Vector2(oldRectPos.x, oldRectPos.y + 2 * styleItemToggleRect.rect.height);
            supRect.sizeDelta = new Vector2(oldRectSize.x, oldRectSize.y + 2 * styleItemToggleRect.rect.height);
        }
        else if (softTwoToggleList.Count < 9)
        {
            supRect.anchoredPosition = new Vector2(oldRectPos.x, oldRectPos.y + styleItemToggleRect.rect.height);
            supRect.sizeDelta = new Vector2(oldRectSize.x, oldRectSize.y + styleItemToggleRect.rect.height);
        }
        else
        {
            supRect.anchoredPosition = new Vector2(oldRectPos.x, oldRectPos.y);
            supRect.sizeDelta = new Vector2(oldRectSize.x, oldRectSize.y);
        }
    }


    /// <summary>
    /// Builds second-level toggles for the "全屋" menu: a "全部" entry with id "-1", then one per style
    /// in the model, named by style id. The first entry is then clicked, coloured as selected and
    /// switched on, so it starts as the active filter.
    /// </summary>
    public void CreateSuitTwoToggleInfo()
    {
        Toggle item = Instantiate(styleItemToggle, styleItemToggle.transform.parent);
        item.transform.Find("Label").GetComponent<Text>().text = "全部";
        item.transform.Find("Label").gameObject.AddComponent<LanguageItem>();
        item.name = "-1";
        item.gameObject.SetActive(true);
        softTwoToggleList.Add(item);

        ///初始化二级菜单
        for (int i = 0; i < Singleton<NewDecorateMenuModel>.Instance.styles.Count; i++)
        {
            var style = Singleton<NewDecorateMenuModel>.Instance.styles[i];
            item = Instantiate(styleItemToggle, styleItemToggle.transform.parent);
            item.transform.Find("Label").GetComponent<Text>().text = style.Name;
            item.transform.Find("Label").gameObject.AddComponent<LanguageItem>();
            item.name = style.Id + "";
            item.gameObject.SetActive(true);
            softTwoToggleList.Add(item);
        }

        // Index 0 is always the "全部" entry appended just above, so the list is never empty here.
        UIClickListener.Get(softTwoToggleList[0].gameObject).OnClick();
        ChangeTwoTextColor(softTwoToggleList[0].gameObject);
        softTwoToggleList[0].isOn = true;
    }

    /// <summary>
    /// Resets every first-level icon to its unselected sprite (flag true), then gives obj the
    /// selected sprite (flag false). Using the stored iconName means groups that fell back to
    /// "Default" keep getting the default sprites.
    /// </summary>
    public void ChangeTextAndImageColor(GameObject obj)
    {
        for (int i = 0; i < softToggleList.Count; i++)
        {
            var alias = softToggleList[i].transform.GetComponent<FirstItemInfo>().iconName;

            Image image = softToggleList[i].transform.Find("Image").GetComponent<Image>();

            image.sprite = Singleton<NewDecorateMenuModel>.Instance.GetIconSpiret(alias, true);
        }

        var selectAllias = obj.transform.GetComponent<FirstItemInfo>().iconName;

        Image selectImage = obj.transform.Find("Image").GetComponent<Image>();
        selectImage.sprite = Singleton<NewDecorateMenuModel>.Instance.GetIconSpiret(selectAllias, false);
    }

    /// <summary>
    /// Recolours all second-level labels to normal, then marks obj as selected; obj is expected to
    /// be one of the listed toggles.
    /// </summary>
    public void ChangeTwoTextColor(GameObject obj)
    {
        for (int i = 0; i < softTwoToggleList.Count; i++)
        {
            softTwoToggleList[i].transform.Find("Label").GetComponent<Text>().color = twoNormalColor;
        }

        obj.transform.Find("Label").GetComponent<Text>().color = twoSelectColor;
    }


    public void RemoveAllToggle()
    {
        // Walks backwards so RemoveAt does not shift entries that have not been visited yet.
        for (int i = softTwoToggleList.Count - 1; i > -1; i--)
        {
            Destroy(softTwoToggleList[i].gameObject);
            softTwoToggleList.RemoveAt(i);
        }
    }

    public void RemoveFirstAllToggle()
    {
        for (int i = softToggleList.Count - 1; i > -1; i--)
        {
            Destroy(softToggleList[i].gameObject);
            softToggleList.RemoveAt(i);
        }

        if (linshiLine != null)
        {
            Destroy(linshiLine);
        }
    }

    /// <summary>
    /// Adds a single "全屋" first-level entry with alias "QW", switches it on and shows its selected
    /// icon. firstLevelId is left at its default, so this toggle has no group id.
    /// </summary>
    public void TempCreatePlanMenu()
    {
        Toggle item = Instantiate(menuItemToggle, menuItemToggle.transform.parent);

        NewMenuGroup alias = new NewMenuGroup();
        alias.alias = "QW";
        alias.firstLevel = "全屋";

        CreateTogleInfo(item, alias);
        softToggleList.Add(item);
        item.isOn = true;
        ChangeTextAndImageColor(item.gameObject);
    }

    public override void Hide(Action callback = null)
    {
        HideTween = m_transform.DOAnchorPos(new Vector2(positionOffset - m_transform.rect.width * .5f,
            m_transform.anchoredPosition.y), .3f);
        base.Hide( () =>
        {
            (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).ShowCloseBtn(true);
        } );
    }

    /// <summary>
    /// Runs every frame, so the search clear button follows the input text immediately.
    /// </summary>
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Pointer presses are checked against itemGroup; GoodItemHide is handed over as the
            // callback.
            UIUtility.IsHitUI(itemGroup, null, GoodItemHide);
        }

        // A VR controller press that is not over the GUI closes the detail panel directly.
        if (ViveControllerInput.Instance && ViveControllerInput.Instance.GetButtonDown() &&
            !ViveControllerInput.Instance.GuiHit)
        {
            GoodItemHide();
        }

        if (string.IsNullOrEmpty(searchInputField.inputField.text))
        {
            searchClose.gameObject.SetActive(false);
        }
        else
        {
            searchClose.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the detail panel, except while an item is being dragged out of it, so a drag in
    /// progress keeps its source panel open.
    /// </summary>
    public void GoodItemHide()
    {
        if (sortInfoView.dragItem != null && sortInfoView.dragItem.m_DraggingIcon != null)
        {
            return;
        }

        if (info.gameObject.activeSelf)
        {
            info.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Makes each filter label's colour match its current isOn state.
    /// </summary>
    public void ChangeTableToggleColor()
    {
        for (int i = 0; i < tableBtnList.Count; i++)
        {
            if (tableBtnList[i].isOn == false)
            {
                tableBtnList[i].transform.Find("Label").GetComponent<Text>().color =
                    tableNormalColor;
            }
            else
            {
                tableBtnList[i].transform.Find("Label").GetComponent<Text>().color =
                    tableSelectColor;
            }
        }
    }


    /// <summary>
    /// Switches off every filter toggle and sets its label to the normal colour directly, without
    /// going through ChangeTableToggleColor.
    /// </summary>
    public void ClearSelectToggle()
    {
        for (int i = 0; i < tableBtnList.Count; i++)
        {
            tableBtnList[i].isOn = false;
            tableBtnList[i].transform.Find("Label").GetComponent<Text>().color =
                tableNormalColor;
        }
    }

    public void ChangeToggleNorColor(Toggle togle)
    {
        togle.transform.Find("Label").GetComponent<Text>().color =
            tableNormalColor;
    }

    public void ChangeToggleSelectColor(Toggle togle)
    {
        togle.transform.Find("Label").GetComponent<Text>().color =
            tableSelectColor;
    }


    /// <summary>
    /// Destroys every filter block and empties the list; the toggles in tableBtnList are not
    /// removed here.
    /// </summary>
    public void RemoveTableItem()
    {
        for (int i = itemTableList.Count - 1; i > -1; i--)
        {
            Destroy(itemTableList[i].gameObject);
        }

        itemTableList.Clear();
    }

    /// <summary>
    /// Adds the colour block, then one filter toggle per model colour in a 4-column grid. With no
    /// colours the block stays in itemTableList but is hidden, and it is not positioned.
    /// </summary>
    public void CreateColorItemTableView()
    {
        Transform tempTra = null;
        RectTransform tempToggleRect = null;
        GameObject tempItem = null;
        var tempSampleToggle = this.CreateTableOneToggle("颜色", ref tempTra, ref tempItem);

        if (Singleton<NewDecorateMenuModel>.Instance.colors.Count == 0)
        {
            tempItem.gameObject.SetActive(false);
            return;
        }
        else
        {
            tempItem.gameObject.SetActive(true);
        }

        ///初始化菜单
        for (int i = 0; i < Singleton<NewDecorateMenuModel>.Instance.colors.Count; i++)
        {
            var table = Instantiate(tempSampleToggle, tempTra);
            var tableInfo = table.GetComponent<TableInfo>();
            tableInfo.key = "颜色";

            tableInfo.tableName = Singleton<NewDecorateMenuModel>.Instance.colors[i].Name;
            tableInfo.id = Singleton<NewDecorateMenuModel>.Instance.colors[i].Id;

            table.transform.Find("Label").GetComponent<Text>().text = tableInfo.tableName;
            tableBtnList.Add(table);
            tempToggleRect = table.transform as RectTransform;
            // childCount - 2 turns the child count into a zero-based index, assuming the cloned
            // table held only the template before the loop. Index 5 gives column 1 and row 1, so x
            // = width + 20 and y = -(height + 10).
            tempToggleRect.anchoredPosition =
                new Vector2(((tempTra.childCount - 2) % 4) * (tempToggleRect.sizeDelta.x + 20),
                    ((tempTra.childCount - 2) / 4) * (tempToggleRect.sizeDelta.y + 10) * -1);
        }

        SetParentPosition(tempToggleRect);
    }

    /// <summary>
    /// rect is the last toggle of a block; its parent's parent is the block. The block height
    /// reaches that toggle's bottom plus 73. The block is then placed 20 below the previous block,
    /// whose bottom is its height minus its (negative) y. For example, a previous block with height
    /// 200 at y -220 puts this one at y -440. A null rect, meaning no toggle was made, leaves the
    /// block unchanged.
    /// </summary>
    private void SetParentPosition(RectTransform rect)
    {
        if (rect == null)
        {
            return;
        }

        RectTransform tempToggle = rect.parent.parent as RectTransform;
        tempToggle.sizeDelta =
            new Vector2(tempToggle.sizeDelta.x, -1 * rect.anchoredPosition.y + rect.sizeDelta.y + 73);
        RectTransform tempContent = classifiContent as RectTransform;
        float tempItemPosY = 0;
        if (itemTableList.Count == 1)
        {
            tempItemPosY = 0;
        }
        else
        {
            // Count - 2 is the previous block, read by child index under the content.
            RectTransform isTrue = tempContent.GetChild(itemTableList.Count - 2) as RectTransform;
            tempItemPosY = isTrue.sizeDelta.y - isTrue.anchoredPosition.y + 20;
        }

        tempToggle.anchoredPosition = new Vector2(tempToggle.anchoredPosition.x, tempItemPosY * -1);
    }

    /// <summary>
    /// Sizes the scroll content to the bottom edge of the last block; itemTableList must be
    /// non-empty, so call it after the blocks are created.
    /// </summary>
    public void SetContentHeight()
    {
        RectTransform tempContent = classifiContent as RectTransform;
        RectTransform isTrue = itemTableList[itemTableList.Count - 1].GetComponent<RectTransform>();
        var tempHeight = isTrue.sizeDelta.y - isTrue.anchoredPosition.y;
        tempContent.sizeDelta = new Vector2(tempContent.sizeDelta.x, tempHeight);
    }


    /// <summary>
    /// Same as the colour block, but built from the model's styles under the "类型" key.
    /// </summary>
    public void CreateStyleItemTableView()
    {
        Transform tempTra = null;
        RectTransform tempToggleRect = null;
        GameObject tempItem = null;
        var tempSampleToggle = this.CreateTableOneToggle("类型", ref tempTra, ref tempItem);

        if (Singleton<NewDecorateMenuModel>.Instance.styles.Count == 0)
        {
            tempItem.gameObject.SetActive(false);
            return;
        }
        else
        {
            tempItem.gameObject.SetActive(true);
        }

        ///初始化菜单
        for (int i = 0; i < Singleton<NewDecorateMenuModel>.Instance.styles.Count; i++)
        {
            var table = Instantiate(tempSampleToggle, tempTra);
            var tableInfo = table.GetComponent<TableInfo>();
            tableInfo.key = "类型";

            tableInfo.tableName = Singleton<NewDecorateMenuModel>.Instance.styles[i].Name;
            tableInfo.id = Singleton<NewDecorateMenuModel>.Instance.styles[i].Id;

            table.transform.Find("Label").GetComponent<Text>().text = tableInfo.tableName;
            tableBtnList.Add(table);
            tempToggleRect = table.transform as RectTransform;
            tempToggleRect.anchoredPosition =
                new Vector2(((tempTra.childCount - 2) % 4) * (tempToggleRect.sizeDelta.x + 20),
                    ((tempTra.childCount - 2) / 4) * (tempToggleRect.sizeDelta.y + 10) * -1);
        }

        SetParentPosition(tempToggleRect);
    }

    /// <summary>
    /// Same as the colour block, but built from the model's brands under the "品牌" key.
    /// </summary>
    public void CreateBrandItemTableView()
    {
        Transform tempTra = null;
        RectTransform tempToggleRect = null;
        GameObject tempItem = null;
        var tempSampleToggle = this.CreateTableOneToggle("品牌", ref tempTra, ref tempItem);

        if (Singleton<NewDecorateMenuModel>.Instance.brands.Count == 0)
        {
            tempItem.gameObject.SetActive(false);
            return;
        }
        else
        {
            tempItem.gameObject.SetActive(true);
        }

        ///初始化菜单
        for (int i = 0; i < Singleton<NewDecorateMenuModel>.Instance.brands.Count; i++)
        {
            var table = Instantiate(tempSampleToggle, tempTra);
            var tableInfo = table.GetComponent<TableInfo>();
            tableInfo.key = "品牌";

            tableInfo.tableName = Singleton<NewDecorateMenuModel>.Instance.brands[i].Name;
            tableInfo.id = Singleton<NewDecorateMenuModel>.Instance.brands[i].Id;

            table.transform.Find("Label").GetComponent<Text>().text = tableInfo.tableName;
            tableBtnList.Add(table);
            tempToggleRect = table.transform as RectTransform;
            tempToggleRect.anchoredPosition =
                new Vector2(((tempTra.childCount - 2) % 4) * (tempToggleRect.sizeDelta.x + 20),
                    ((tempTra.childCount - 2) / 4) * (tempToggleRect.sizeDelta.y + 10) * -1);
        }

        SetParentPosition(tempToggleRect);
    }

    /// <summary>
    /// Clones the block template under the content, sets its title and returns the new "table"
    /// child through tra, with the clone itself returned through obj. The returned toggle is the
    /// template inside itemTableView, not the clone. Its group is pointed at the new table's
    /// ToggleGroup, so the toggles cloned from it afterwards share that group and only one per
    /// block can be on.
    /// </summary>
    private Toggle CreateTableOneToggle(string titleName, ref Transform tra, ref GameObject obj)
    {
        var tempItemTable = Instantiate(itemTableView.gameObject, classifiContent);
        obj = tempItemTable.gameObject;
        tempItemTable.gameObject.SetActive(true);
        tempItemTable.transform.Find("Text").GetComponent<Text>().text = titleName;
        itemTableList.Add(tempItemTable);
        tra = tempItemTable.transform.Find("table");

        var tempTableItem = itemTableView.Find("table/tableToggle").GetComponent<Toggle>();
        tempTableItem.group = tra.GetComponent<ToggleGroup>();
        return tempTableItem;
    }


    /// <summary>
    /// Same effect as ClearSelectToggle, but the colours are recomputed from isOn afterwards.
    /// </summary>
    public void ResetAllItemTable()
    {
        for (int i = 0; i < tableBtnList.Count; i++)
        {
            tableBtnList[i].isOn = false;
        }
        ChangeTableToggleColor();
    }
}
