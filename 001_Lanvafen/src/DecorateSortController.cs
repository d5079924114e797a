/*
 * Runs a three-tab decoration side panel whose tab names are kept in sort. The first tab shows a
 * paged, style-filtered grid of design works loaded with APIHelper.GetDesignWorks. The other two
 * tabs build two-level menus whose items open the goods view. The controller wires view events in
 * SetView and switches tabs through TapChange. keyword, curStyleId and the selected room feed
 * every request, and dragging a work out copies its decoration into the current plan or the
 * selected room. DecorateSortView builds the style list and scroll grid on awake, lays menu
 * buttons out in wrapping rows, and slides or rotates the panel on show and hide.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI = UnityEngine.UI;

public class DecorateSortController : UIController
{
    /// <summary>
    /// A value of -1 means all styles. It matches the name "-1" given to the first style item in
    /// WhenAwake, and StyleClick parses item names into this field.
    /// </summary>
    private int curStyleId = -1;
    /// <summary>
    /// Colors for an unselected and a selected style item, used only by StyleClick.
    /// </summary>
    private Color normal = new Color32(0xFC, 0xF1, 0xC5, 0xFF);
    private Color hightLight = new Color32(0xFF, 0x68, 0x01, 0xFF);

    /// <summary>
    /// Static, and reassigned by every constructor call. TapChange compares incoming names against
    /// it, and index 0 is the design-work tab.
    /// </summary>
    public static string[] sort;
    /// <summary>
    /// The last search text that was acted on. It is reset on show and on tab change, so the next
    /// search with any text counts as a change.
    /// </summary>
    private string keyword;
    private ScrollViewPage scrollView;

    /// <summary>
    /// The style item currently highlighted. StyleClick uses it to ignore a repeat click on the
    /// same item.
    /// </summary>
    private Text lastSeletStyle;

    /// <summary>
    /// The highlighted second-level menu item. TapChange clears it because the menu gets rebuilt.
    /// </summary>
    private Text lastSelect;

    public DecorateSortController()
        : base(UIType.DecorateSortView, UILayer.Back, UIDepth.Forward)
    {
        resident = true;
        sort = new string[]
        {
            "plan","hard","soft"
        };
    }

    /// <summary>
    /// The first argument is a tab name and is handed to TapChange. Without arguments, nothing
    /// changes.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if (args != null && args.Length > 0)
        {
            string sortName = (string)args[0];
            TapChange(sortName);
            keyword = string.Empty;
        }
    }

    public override void ShowView(Action callback, params object[] args)
    {
        // Cleared before the base show so that the first search after opening is never skipped as
        // unchanged.
        keyword = string.Empty;
        base.ShowView(callback, args);
    }

    protected override void SetView()
    {
        if (view != null)
        {
            ((DecorateSortView)view).initSecond.GetComponent<Text>().color = Singleton<DecorateMenuModel>.Instance.normalColor;
            ((DecorateSortView)view).close.AddClickListener(Close);
            ((DecorateSortView)view).searchExcute.AddClickListener(SearchExcute);
            
            // Pages are 1-based: BeginChangePage refuses index 0, and FillScrollViewItem loads
            // page 1.
            scrollView = ((DecorateSortView)view).scrollView;
            scrollView.ItemClick += scrollViewItemClick;
            scrollView.BeginChangePage +=BeginChangePage;
            scrollView.dragItem.OnEndDrag += scrollViewItemEndDrag;
            scrollView.CurPageIndex = 1;

            MyToggleGroup tbGroup = ((DecorateSortView)view).styleTBGroup;
            for (int i = 0; i < tbGroup.childrens.Length; i++)
            {
                tbGroup.childrens[i].ClickAction += StyleClick;
            }
            // Simulates a click on the first style item, which WhenAwake placed first as the
            // all-styles entry named "-1", so the panel opens with a selection.
            tbGroup.childrens[0].OnClick();
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            ((DecorateSortView)view).close.RemoveClickListener(Close);
            ((DecorateSortView)view).searchExcute.RemoveClickListener(SearchExcute);
            // Unregisters the room-selection refill so nothing calls FillScrollViewItem after the
            // view is gone.
            DecorateMenuModel.SelectRoomAct = null;
            base.DestroyView(callback);
        }
    }


    public void Close(GameObject go = null)
    {
        HideView();
        ((MainController)Singleton<UIManager>.Instance.GetController(UIType.MainView)).ForceResetDecorateMenu();
        if (CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            Singleton<UIManager>.Instance.HideUI(UIType.MainView);
        }
    }

    private void SearchExcute(GameObject obj)
    {
        // Runs only when the field text differs from the last executed keyword, so pressing search
        // again with the same text does nothing.
        if (keyword != ((DecorateSortView)view).search.TextContent)
        {
            keyword = ((DecorateSortView)view).search.TextContent;

            // With the style group visible (the design-work tab), the search refilters the grid in
            // place. On the other tabs an empty keyword is ignored, and any other keyword switches
            // to the goods view.
            if (((DecorateSortView)view).styleGroup.gameObject.activeSelf)
            {
                FillScrollViewItem();
            }
            else
            {
                if (string.IsNullOrEmpty(keyword)) return;
                //当前是商品/面材/硬装界面，需进入商品搜索界面
                SetShowHide(true);
                HideView(() =>
                {
                    // Opens the goods view with "-1" for all three menu ids, no third-level list,
                    // and the keyword as the last argument.
                    Singleton<UIManager>.Instance.ShowUI(
                        UIType.DecorateGoodsView,
                        null,
                        "-1",
                        "-1",
                        "-1",
                        (List<ThirdLevel>)null,
                        -1,
                        keyword);
                });
            }
        }
    }

    //左侧菜单切换
    public void ChangeTapAndSelectRoom()
    {
        TapChange(sort[0]);
    }

    private void TapChange(string objname)
    {
        keyword = string.Empty;

        // On the design-work tab, the menu grid is hidden and the item and style groups are shown.
        // FillScrollViewItem is registered as SelectRoomAct, so whoever invokes it refills the
        // grid; GetWithRoom reads the room afresh each time.
        if (objname == sort[0])
        {
            ((DecorateSortView)view).search.PlaceholderContent = "搜索样板间";
            //tap1-拖拽、类型都显示
            if (((DecorateSortView)view).grid.parent.gameObject.activeSelf) ((DecorateSortView)view).grid.parent.gameObject.SetActive(false);
            if (!((DecorateSortView)view).itemGroup.gameObject.activeSelf) ((DecorateSortView)view).itemGroup.gameObject.SetActive(true);
            if (!((DecorateSortView)view).styleGroup.gameObject.activeSelf) ((DecorateSortView)view).styleGroup.gameObject.SetActive(true);
            FillScrollViewItem();
            DecorateMenuModel.SelectRoomAct = FillScrollViewItem;
        }
        else if (objname == sort[1])
        {
            ((DecorateSortView)view).search.PlaceholderContent = "搜索商品";
            //tap2-只显示类型
            if (((DecorateSortView)view).itemGroup.gameObject.activeSelf) ((DecorateSortView)view).itemGroup.gameObject.SetActive(false);
            if (((DecorateSortView)view).styleGroup.gameObject.activeSelf) ((DecorateSortView)view).styleGroup.gameObject.SetActive(false);
            if (!((DecorateSortView)view).grid.parent.gameObject.activeSelf) ((DecorateSortView)view).grid.parent.gameObject.SetActive(true);
            ((DecorateSortView)view).InitGroup(Singleton<DecorateMenuModel>.Instance.hardGroup,SubItemClick);
            // The hard and soft tabs rebuild the menu from their group lists, drop cached plan
            // thumbnails and clear SelectRoomAct. The soft branch below does the same with
            // softGroup.
            Singleton<RawImageManager>.Instance.DestroyCacheTex(RawImageFlag.Plan);
            DecorateMenuModel.SelectRoomAct = null;
        }
        else if (objname == sort[2])
        {
            ((DecorateSortView)view).search.PlaceholderContent = "搜索商品";
            //tap3-只显示类型
            if (((DecorateSortView)view).itemGroup.gameObject.activeSelf) ((DecorateSortView)view).itemGroup.gameObject.SetActive(false);
            if (((DecorateSortView)view).styleGroup.gameObject.activeSelf) ((DecorateSortView)view).styleGroup.gameObject.SetActive(false);
            if (!((DecorateSortView)view).grid.parent.gameObject.activeSelf) ((DecorateSortView)view).grid.parent.gameObject.SetActive(true);
            ((DecorateSortView)view).InitGroup(Singleton<DecorateMenuModel>.Instance.softGroup, SubItemClick);
            Singleton<RawImageManager>.Instance.DestroyCacheTex(RawImageFlag.Plan);
            DecorateMenuModel.SelectRoomAct = null;
        }
        else
        {
            // Any name not in sort just hides the panel, and also the main view when in VR view.
            HideView();
            if (CameraControl.Instance.CurrentView == CameraView.VRView)
            {
                Singleton<UIManager>.Instance.HideUI(UIType.MainView);
            }
        }
        if (lastSelect != null)
        {
            lastSelect.color = Singleton<DecorateMenuModel>.Instance.normalColor;
            lastSelect = null;
        }
    }

    private void SubItemClick(GameObject go)
    {
        // Items are compared by name, so clicking the already-selected item keeps its color.
        if(lastSelect!=null && lastSelect.name!=go.name)
        {
            lastSelect.color = Singleton<DecorateMenuModel>.Instance.normalColor;
        }
        lastSelect = go.GetComponent<Text>();
        lastSelect.color = Singleton<DecorateMenuModel>.Instance.selectColor;

        SetShowHide(true);
        // The ids come from the hierarchy that InitGroup builds: the grandparent is the
        // first-level item, named by firstLevelId, and go is named by its second-level id. If the
        // grandparent name has one underscore, it is split instead. For example, "12_34" with go
        // named "56" gives first 12, second 34, third 56; otherwise third stays "-1".
        string firstid = go.transform.parent.parent.name;
        string secondid = go.name;
        string thirdid = "-1";
        var m = firstid.Split('_');
        if (m.Length == 2)
        {
            firstid = m[0];
            secondid = m[1];
            thirdid = go.name;
        }
        // The third-level list is fetched before hiding and captured by the closure that opens the
        // goods view.
        var thirdmenu = Singleton<DecorateMenuModel>.Instance.GetThirdList(firstid, secondid);
        HideView(() =>
        {
            Singleton<UIManager>.Instance.ShowUI(
                UIType.DecorateGoodsView,
                null,
                        firstid,
                        secondid,
                        thirdid,
                        thirdmenu,
                        -1,
                        string.Empty);
        });
    }

    public void SetShowHide(bool isTemp)
    {
        DecorateSortView view = this.view as DecorateSortView;
        if (view)
        {
            view.tempHide = isTemp;
            view.tempShow = isTemp;
        }
    }

    /// <summary>
    /// Relies on parent having at least list.Count children, each with a RawImage and a "Name/Text"
    /// child. The image object is renamed to the work id, which scrollViewItemEndDrag parses back.
    /// </summary>
    private void LoadItemText(Transform parent, List<Lanvafen.MelvoVio.Models.DesignWork> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            var img = parent.GetChild(i).GetComponentsInChildren<RawImage>(true)[0];
            img.transform.name = list[i].Id.ToString();
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Plan, list[i].Thumb, img);
            var txt = parent.GetChild(i).Find("Name/Text").GetComponent<Text>();
            txt.text = list[i].Name;
        }
    }
    /// <summary>
    /// forward moves to the previous page and otherwise to the next. For example, from page 1
    /// forward gives 0 and returns; with MaxPageCount 3, from page 3 backward gives 4 and returns.
    /// </summary>
    private void BeginChangePage(bool forward)
    {
        int pageindex;
        if (forward)
        {
            pageindex = scrollView.CurPageIndex - 1;
            if (pageindex <= 0) return;
        }
        else
        {
            pageindex = scrollView.CurPageIndex + 1;
            if (pageindex > scrollView.MaxPageCount) return;
        }
        // Asks for six items per page, matching pageSize in DecorateSortView. The keyword is
        // passed here too, so later pages stay filtered by search.
        APIHelper.GetDesignWorks(0, curStyleId, 0, 0, 0,GetWithRoom(), keyword, pageindex, 6, 0, (list, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                // list.Count is used as the total number of works and list.Items as this page. For
                // example, 13 works with pageSize 6 gives ceil(2.17) = 3 pages.
                scrollView.MaxPageCount = Mathf.CeilToInt(list.Count * 1f / scrollView.pageSize);
                scrollView.FillNextPage(list.Items.Count);
                LoadItemText(scrollView.NextPage, list.Items);
            }
        });
    }

    private void FillScrollViewItem()
    {
        // Always reloads from page 1 with the current style, room and keyword, and resets the page
        // index before filling.
        APIHelper.GetDesignWorks(0, curStyleId, 0, 0, 0, GetWithRoom(), keyword, 1, 6, 0, (list, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                scrollView.CurPageIndex = 1;
                scrollView.MaxPageCount = Mathf.CeilToInt(list.Count * 1f / scrollView.pageSize);
                scrollView.FillCurPage(list.Items.Count);
                LoadItemText(scrollView.CurPage, list.Items);
            }
        });
    }

    /// <summary>
    /// Returns the name of the selected room in the current plan, or an empty string when no room
    /// is selected. The result is passed to GetDesignWorks.
    /// </summary>
    private string GetWithRoom()
    {
        string roomName = string.Empty;
        if (!string.IsNullOrEmpty(DecorateMenuModel.curSelectRoomId))
        {
            var rCon = Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][DecorateMenuModel.curSelectRoomId];
            roomName = rCon.RoomName;
        }
        return roomName;
    }

    private void scrollViewItemClick(GameObject go)
    {
        Debug.Log("click item " + go.name);
    }

    /// <summary>
    /// go.name is the work id set in LoadItemText; non-numeric names are ignored. Two requests are
    /// chained: the plan info first, then the plan by info.Id. With no room selected, the whole
    /// plan's decoration is copied; otherwise the room is matched by name in the source plan.
    /// </summary>
    public void scrollViewItemEndDrag(GameObject go)
    {
        int workId;
        if (int.TryParse(go.name, out workId))
        {
            APIHelper.GetDesignWorkPlanInfo(workId, (info, status) =>
            {
                if (status == HTTPStatus.Success)
                {
                    APIHelper.GetDesignWorkPlan(info.Id, (plan, s) =>
                    {
                        if (s == HTTPStatus.Success)
                        {
                            if (string.IsNullOrEmpty(DecorateMenuModel.curSelectRoomId))
                            {
                                HousePlanHelper.CopyPlanDecorate(plan);
                            }
                            else
                            {
                                string copyRoomName = HousePlanHelper.Plan.Rooms.Find(m => m.Id == DecorateMenuModel.curSelectRoomId).Name;
                                // A room still carrying this fixed default name cannot be matched
                                // by name, so an error is shown and nothing is copied.
                                if(copyRoomName== "未命名")
                                {
                                    HTTPEvents.ErrorHandle(-1, InfoStr.UnSetName_To_Decorate);
                                    return;
                                }
                                // If the source plan has no room with that name, the empty id is
                                // still passed to CopyRoomDecorate.
                                string copyRoomId = string.Empty;
                                var targetRoom = plan.Rooms.Find(r => r.Name == copyRoomName);
                                if (targetRoom != null)
                                {
                                    copyRoomId = targetRoom.Id;
                                }
                                HousePlanHelper.CopyRoomDecorate(DecorateMenuModel.curSelectRoomId, copyRoomId, plan);
                            }
                        }
                    });
                }
            });
        }
    }

    private void StyleClick(GameObject go)
    {
        // Unity's bool conversion treats a null or destroyed Text as false.
        if (lastSeletStyle && lastSeletStyle.gameObject == go) return;

        if (lastSeletStyle) lastSeletStyle.color = normal;
        lastSeletStyle = go.GetComponent<Text>();
        lastSeletStyle.color = hightLight;
        // The name is "-1" for the all-styles entry and a style Id otherwise; see WhenAwake.
        curStyleId = int.Parse(go.name);
        FillScrollViewItem();
    }
}


/// <summary>
/// Parallel arrays: secondLevelId[j] is the id of secondLevel[j]. InitGroup loops over
/// secondLevel's length and indexes secondLevelId with it.
/// </summary>
public struct MenuGroup
{
    public string firstLevelId;
    public string firstLevel;
    public string[] secondLevelId;
    public string[] secondLevel;
    public MenuGroup(string firstLevelId, string firstLevel, string[] secondLevelId, string[] secondLevel)
    {
        this.firstLevel = firstLevel;
        this.firstLevelId = firstLevelId;
        this.secondLevel = secondLevel;
        this.secondLevelId = secondLevelId;
    }
}
public class DecorateSortView : ViewPresenter
{
    /// <summary>
    /// wAllSecond is the row width that AutoLayout wraps at, and hSecond is the height of one
    /// button row.
    /// </summary>
    private const float wAllSecond = 459f;
    private const float hSecond = 71.5f;

    /// <summary>
    /// Width unit per label character, also used as the left margin of each row.
    /// </summary>
    private float space = 30f;
    public ImageView close;
    public InputFieldView search;
    public ImageView searchExcute;
    public RectTransform grid;
    public RectTransform initGroup;
    public RectTransform initSecond;

    public ScrollViewPage scrollView;
    public RectTransform itemGroup;
    public Transform styleGroup;
    public MyToggleGroup styleTBGroup;

    private float positionOffset;
    /// <summary>
    /// Set together by DecorateSortController.SetShowHide. Show clears both.
    /// </summary>
    public bool tempShow;
    public bool tempHide;



    #region Init

    /// <summary>
    /// Looks up child objects, configures the scroll view with 6 items per page (the same size the
    /// controller requests) and then calls Excute, and clones one style item per style plus an
    /// all-styles entry.
    /// </summary>
    protected override void WhenAwake()
    {
        grid = m_transform.Find("MenuGroup/Grid") as RectTransform;
        initGroup = m_transform.Find("InitGroup") as RectTransform;

        initSecond = m_transform.Find("InitSecond") as RectTransform;
        initSecond.sizeDelta = new Vector2(100,hSecond);

        itemGroup = m_transform.Find("ItemGroup") as RectTransform;
        scrollView = itemGroup.GetComponentsInChildren<ScrollViewPage>(true)[0];
        scrollView.direction = Direction.Vertical;
        scrollView.constraintCount = 2;
        scrollView.pageSize = 6;
        scrollView.padding = new RectOffset(10, 10, 10, 10);
        scrollView.cellSize = new Vector2(360, 330);
        scrollView.space = new Vector2(10, 25);
        scrollView.touchDelta = 20;
        scrollView.loop = false;
        scrollView.Excute();
        
        //left style menu
        styleGroup = m_transform.Find("StyleGroup");

        Transform init = styleGroup.Find("InitStyle");
        Transform styleGrid = styleGroup.Find("Grid");
        var list = Singleton<DecorateMenuModel>.Instance.styles;
        // Loops list.Count + 1 times. Index 0 becomes the all-styles entry named "-1"; index i
        // becomes style i - 1, named by its Id.
        for (int i = 0; i < list.Count + 1; i++)
        {
            GameObject go = GameObject.Instantiate(init.gameObject);
            go.transform.SetParent(styleGrid, false);
            go.transform.SetSiblingIndex(i);
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            if (i == 0)
            {
                go.name = "-1";
                go.GetComponent<Text>().text = "全部";
            }
            else
            {
                go.name = list[i - 1].Id.ToString();
                go.GetComponent<Text>().text = list[i - 1].Name;
            }
        }

        // Only the clones under Grid go into the group; the template sits under StyleGroup itself.
        ToggleButton[] tbs = styleGrid.GetComponentsInChildren<ToggleButton>();
        styleTBGroup = new MyToggleGroup(tbs);
    }

    #endregion

    #region Tween

    /// <summary>
    /// In VR view the offset centers the panel in the UI root: half the root width minus half the
    /// panel width. In the temp case the panel is put straight at its shown x and rotated back from
    /// 90 degrees. Otherwise it slides from offset - w/2 to offset + w/2; for example, w = 500 with
    /// offset 0 goes from -250 to 250.
    /// </summary>
    public override void Show(Action callback = null)
    {
        if (CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            positionOffset = Singleton<UIManager>.Instance.uiRoot.rect.width * 0.5f - m_transform.rect.width * 0.5f;
        }
        else
        {
            positionOffset = 0f;
        }
        if (tempShow)
        {
            tempShow = false;
            tempHide = false;
            m_transform.anchoredPosition = new Vector2(positionOffset + m_transform.rect.width * 0.5f, m_transform.anchoredPosition.y);
            ShowTween = m_transform.DOLocalRotate(Vector3.zero, 0.2f).SetEase(Ease.Linear);
        }
        else
        {
            m_transform.anchoredPosition = new Vector2(positionOffset - m_transform.rect.width * 0.5f, m_transform.anchoredPosition.y);
            m_transform.localRotation = Quaternion.Euler(Vector3.zero);
            ShowTween = m_transform.DOAnchorPos(new Vector2(positionOffset + m_transform.rect.width * 0.5f, m_transform.anchoredPosition.y), 0.3f);
        }
        search.TextContent = string.Empty;

        base.Show(callback);
    }

    /// <summary>
    /// In the temp case the panel turns 90 degrees on Y in 0.2s, and the added callback then parks
    /// it a full width left of the offset. Otherwise it slides back to offset - w/2 in 0.3s.
    /// </summary>
    public override void Hide(Action callback = null)
    {
        if (tempHide)
        {
            Action add = () =>
            {
                m_transform.anchoredPosition = new Vector2(positionOffset - m_transform.rect.width, m_transform.anchoredPosition.y);
            };
            UIUtility.CombineAction(ref callback, add);
            HideTween = m_transform.DOLocalRotate(new Vector3(0, 90f, 0), 0.2f).SetEase(Ease.Linear);
        }
        else
        {
            HideTween = m_transform.DOAnchorPos(new Vector2(positionOffset - m_transform.rect.width * 0.5f, m_transform.anchoredPosition.y), 0.3f);
        }

        base.Hide(callback);
    }

    #endregion 

    #region 设置菜单项

    /// <summary>
    /// allFH is a y cursor that starts at 18. Each group moves down by the previous group's height
    /// plus a 36 header. For example, the first group lands at 18 - 0 - 36 = -18; if it has 2 rows,
    /// preAllH = 143 and the next group lands at -18 - 143 - 36 = -197.
    /// </summary>
    public void InitGroup(List<MenuGroup> group, Action<GameObject> secondmenuclick)
    {
        float allFH = 18f;
        float preAllH = 0;
        // After this call, grid is read by index, so it must then hold at least group.Count
        // children.
        UIUtility.CheckItem(group.Count, initGroup.gameObject, grid, null);
        for (int i = 0, count = group.Count; i < count; i++)
        {
            //一级菜单赋值
            RectTransform first_IT = grid.GetChild(i) as RectTransform;
            
            first_IT.anchoredPosition = new Vector2(0, allFH);

            RectTransform first = first_IT.Find("First") as RectTransform;

            RectTransform second = first_IT.Find("Second") as RectTransform;

            Text ft = first.Find("Text").GetComponent<Text>();
            ft.text = group[i].firstLevel;
            first_IT.name = group[i].firstLevelId;
            first_IT.gameObject.SetActive(true);

            //二级菜单赋值
            UIUtility.CheckItem(group[i].secondLevel.Length, initSecond.gameObject, second,secondmenuclick);

            float hasWidthFromLeft = 0;
            float hasWidth = space;
            int row = 0;
            for (int j = 0, lenth = group[i].secondLevel.Length; j < lenth; j++)
            {
                RectTransform first_Second = second.GetChild(j) as RectTransform;

                string reqName = group[i].secondLevel[j];
                
                //第二级菜单按钮在布局中的位置信息
                hasWidthFromLeft = (2 + reqName.Length) * space;
                first_Second.sizeDelta  = new Vector2(hasWidthFromLeft, hSecond);
                first_Second.anchoredPosition = AutoLayout(hasWidthFromLeft, ref hasWidth, ref row);
                //第二级菜单赋值

                first_Second.GetComponent<Text>().text = group[i].secondLevel[j];
                first_Second.name = group[i].secondLevelId[j];
                UIClickListener.Get(first_Second.gameObject).ClickHandler += secondmenuclick;
                first_Second.gameObject.SetActive(true);
            }

            allFH = allFH - preAllH - 36;
            preAllH = hSecond * (row + 1);

            first_IT.anchoredPosition = new Vector2(0, allFH);
            first_IT.sizeDelta = new Vector2(first_IT.rect.width, preAllH + 36);
            //设置菜单项高度
            first.sizeDelta = new Vector2(first.rect.width, preAllH);
            second.sizeDelta = new Vector2(second.rect.width, preAllH);
        }
        //设置所有菜单的总高度
        grid.sizeDelta = new Vector2(grid.rect.width, 18f - allFH + preAllH + 27);
    }

    /// <summary>
    /// hasWidth is the running right edge and includes the left margin. A button wraps when it
    /// would pass wAllSecond. For example, from 30: a 180 button gives x 30 and edge 210; the next
    /// 180 gives x 210 and edge 390; a 150 button then needs 150 + 390 - 30 = 510 &gt; 459, so it
    /// wraps to row 1 at x 30, y -71.5.
    /// </summary>
    private Vector2 AutoLayout(float needWidth, ref float hasWidth, ref int row)
    {
        if (needWidth + hasWidth - space > wAllSecond)
        {
            hasWidth = space + needWidth;
            row++;
        }
        else
        {
            hasWidth += needWidth;
        }
        return new Vector2(hasWidth - needWidth, -row * hSecond);
    }

    #endregion
}
