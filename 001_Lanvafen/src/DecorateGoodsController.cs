/*
 * Runs the goods browsing panel. SetView wires the view's buttons, creates a four-slot filter
 * dropdown and hooks the paged scroll view. The fetch methods request pages either from
 * DecorateMenuModel.GetGoods, filtered by firstId, secondId, a category id, the dropdown choices
 * and keyword, or, when replaceGoodId is not -1, from APIHelper.GetSimilarGoodsItems. LoadItemText
 * writes each returned page into the scroll-view cells and stores the GoodsItem on each cell.
 * Clicking a cell opens a hover frame and info card, dragging ends by dispatching InstantiateModel
 * with a ray, and GoodBuy dispatches ReplaceGoodItem. goodDropdown and scrollView only exist after
 * SetView has run.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using DG.Tweening;

public class DecorateGoodsController : UIController
{
    /// <summary>
    /// Filled by PassValue; thirdid is the category used whenever dropdown slot 0 holds -1.
    /// </summary>
    private int firstId;
    private int secondId;
    private int thirdid;
    //以上传值
    private List<ThirdLevel> sortList;
    /// <summary>
    /// The paged list; CurPageIndex starts at 1 and MaxPageCount is recomputed from each response.
    /// </summary>
    private ScrollViewPage scrollView;
    /// <summary>
    /// Null or empty means no keyword; Search overwrites it from the search box.
    /// </summary>
    private string keyword;
    private DropdownController goodDropdown;

    /// <summary>
    /// -1 is normal browsing; any other value is the id of the good being replaced and switches
    /// fetching to similar goods.
    /// </summary>
    private int replaceGoodId = -1;
    public int ReplaceGoodId
    {
        // Setting -1 closes the panel; any other id, once the view exists, switches off the
        // dropdown toggles and reloads page 1 of similar goods.
        set
        {
            replaceGoodId = value;
            if (replaceGoodId == -1)
            {
                Close(null);
            }
            else
            {
                if (view != null)
                {
                    goodDropdown.SelectToggleSet(false);
                    FillScrollViewItem();
                }
            }
        }
        get
        {
            return replaceGoodId;
        }
    }
    public DecorateGoodsController() : base(UIType.DecorateGoodsView, UILayer.Back, UIDepth.Forward)
    {
    }

    public override void PassValue(params object[] args)
    {
        // Only exactly six arguments are applied. Args 0–2 must be strings holding integers, or
        // int.Parse throws, and arg 4 must be a boxed int.
        if (args != null && args.Length == 6)
        {
            firstId = int.Parse((string)args[0]);
            secondId = int.Parse((string)args[1]);
            thirdid = int.Parse((string)args[2]);
            sortList = args[3] as List<ThirdLevel>;
            replaceGoodId = (int)args[4];
            keyword = (string)args[5];
            // A non-empty keyword is copied into the search box, and dropdown slots 0 and 1 get
            // SelectToggleSet(…, false).
            if (!string.IsNullOrEmpty(keyword))
            {
                ((DecorateGoodView)view).search.TextContent = keyword;
                goodDropdown.SelectToggleSet(0, false);
                goodDropdown.SelectToggleSet(1, false);
            }
            // In replace mode the search box is locked and its button dimmed to half alpha,
            // matching Search returning early in that mode.
            if (replaceGoodId != -1)
            {
                ((DecorateGoodView)view).search.Interactable = false;
                ((DecorateGoodView)view).searchExcute.ImageColor = new Color(1, 1, 1, 0.5f);
                goodDropdown.SelectToggleSet(false);

            }
            if (firstId == 23)
            {
                //精装部分  搜索需求设置
                //隐藏分类，只显示筛选
                goodDropdown.SelectToggleSet(0, false);
            }
        }
    }

    protected override void SetView()
    {
        if (view != null)
        {
            // Back(GameObject) looks up this controller, so Back returns to the sort panel.
            preUI = UIType.DecorateSortView;
            ((DecorateGoodView)view).back.AddClickListener(Back);
            ((DecorateGoodView)view).close.AddClickListener(Close);
            ((DecorateGoodView)view).searchExcute.AddClickListener(Search);

            // Slot order is category, brand, style, tone; selectArray uses the same indices, and
            // SelectAction fills options by this index.
            goodDropdown = new DropdownController(((DecorateGoodView)view).select, new string[] { "分类", "品牌", "风格", "色调" }, true, 38);
            // Picking any dropdown option reloads page 1 with the new filters.
            goodDropdown.dropdownItemClick = FillScrollViewItem;
            goodDropdown.dropdownClick = SelectAction;
            scrollView = ((DecorateGoodView)view).scrollView;
            scrollView.BeginChangePage += BeginChangePage;//换页
            scrollView.dragItem.OnEndDrag += scrollViewItemEndDrag;//拖拽结束
            // The GoodBuy button inside the info card triggers Replace.
            EventTriggerListener.Get(((DecorateGoodView)view).goodItemInfo.Find("GoodBuy").gameObject).ClickHandler = Replace;
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            ((DecorateGoodView)view).back.RemoveClickListener(Back);
            ((DecorateGoodView)view).close.RemoveClickListener(Close);
            ((DecorateGoodView)view).searchExcute.RemoveClickListener(Search);
            scrollView.ItemClick -= scrollViewItemClick;//点击
            scrollView.BeginChangePage -= BeginChangePage;
            scrollView.dragItem.OnEndDrag -= scrollViewItemEndDrag;//拖拽结束
            // DecorateMenuModel.Release is combined into the callback handed to base.DestroyView.
            // With a caller callback, the multicast delegate runs the caller's action first and
            // Release second.
            Action temp = DecorateMenuModel.Instance.Release;
            if (callback != null)
            {
                callback += temp;
            }
            else
            {
                callback = temp;
            }
            base.DestroyView(callback);
        }
    }

    public override void ShowView(Action callback, params object[] args)
    {
        //做了手动关闭精装素材库的操作（点击关闭、返回，以及返回按钮失效），点击的是同一个大类，则跳过加载filescrollview
        int firstCategory = -2;
        // -2 marks "no argument". Any first argument, e.g. "5", is parsed with int.Parse and makes
        // FillScrollViewItem run after the caller's callback; a non-numeric string throws.
        if (args != null && args.Length > 0)
        {
            firstCategory = int.Parse((string)args[0]);
        }
        if (firstCategory != -2)
        {
            Action temp = FillScrollViewItem;
            if (callback != null)
            {
                callback += temp;
            }
            else
            {
                callback = temp;
            }
        }
        base.ShowView(callback, args);
    }

    #region
    /// <summary>
    /// 按钮方法(点击返回上一个大类选项)
    /// </summary>
    /// <param name="go">Go.</param>
    void Back(GameObject go)
    {
        DecorateSortController sortController = Singleton<UIManager>.Instance.GetController(preUI) as DecorateSortController;
        // In replace mode, the panel closes outright unless the sort view exists with tempShow
        // set. In that case this view is destroyed and the sort view shown again.
        if (replaceGoodId != -1)
        {
            //替换状态下的精装部分
            if (sortController.View == null)
            {
                Close(null);
            }
            else
            {
                if (((DecorateSortView)sortController.View).tempShow)
                {
                    DestroyView(() =>
                    {
                        Singleton<UIManager>.Instance.ShowUI(preUI);
                    });
                }
                else
                {
                    Close(null);
                }
            }
        }
        else
        {
            DestroyView(() =>
            {
                // In normal mode the view is always destroyed. Afterwards the sort panel is
                // reshown only if it is not loaded, its View still exists and tempShow is set.
                if (!Singleton<UIManager>.Instance.LoadedUI(preUI) && sortController.View != null && ((DecorateSortView)sortController.View).tempShow)
                {
                    Singleton<UIManager>.Instance.ShowUI(preUI);

                }
            });
        }
    }

    /// <summary>
    /// 返回
    /// </summary>
    /// <param name="prePassValue">Pre pass value.</param>
    public void Back(string prePassValue)
    {
        // Unlike the button version, this overload always reopens the sort panel and hands it
        // prePassValue.
        DestroyView(() =>
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.DecorateSortView, null, prePassValue);
        });
    }

    /// <summary>
    /// 关闭
    /// </summary>
    /// <param name="go">Go.</param>
    public void Close(GameObject go)
    {
        ((DecorateGoodView)view).Close();
        ((DecorateSortController)Singleton<UIManager>.Instance.GetController(UIType.DecorateSortView)).SetShowHide(false);
        ((MainController)Singleton<UIManager>.Instance.GetController(UIType.MainView)).ForceResetDecorateMenu();
        // In the VR camera view the main view is hidden as well.
        if (CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            Singleton<UIManager>.Instance.HideUI(UIType.MainView);
        }
    }

    /// <summary>
    /// 搜索
    /// </summary>
    /// <param name="go">Go.</param>
    void Search(GameObject go)
    {
        // Searching is disabled while replacing, so the similar-goods list is not overwritten.
        if (replaceGoodId != -1)
        {
            return;
        }
        keyword = (((DecorateGoodView)view).search).TextContent;
        // Example: thirdid 12 with slot 0 at -1 searches category 12; choosing option 30 in slot 0
        // searches 30.
        int categoryId = thirdid;
        if (goodDropdown.selectArray[0] != -1)
        {
            categoryId = goodDropdown.selectArray[0];
        }
        // Search always starts at page 1. GetGoods takes style (slot 2), tone (slot 3) and brand
        // (slot 1) in that order, not in slot order.
        DecorateMenuModel.Instance.GetGoods(firstId, secondId, categoryId, 1,
            goodDropdown.selectArray[2], goodDropdown.selectArray[3],
            goodDropdown.selectArray[1], keyword, list =>
            {
                scrollView.CurPageIndex = 1;
                // list.Count is the total and Items the current page, e.g. 25 goods with pageSize
                // 6 gives ceil(25 / 6) = 5 pages.
                scrollView.MaxPageCount = Mathf.CeilToInt(list.Count * 1f / scrollView.pageSize);
                scrollView.FillCurPage(list.Items.Count);
                LoadItemText(scrollView.CurPage, list.Items);
            });
    }

    /// <summary>
    /// 填充数据
    /// </summary>
    /// <param name="parent">Parent.</param>
    /// <param name="list">List.</param>
    void LoadItemText(Transform parent, List<GoodsItem> list)
    {
        // Cell i receives item i, so the page must already hold list.Count cells; the callers call
        // FillCurPage or FillNextPage with that count first.
        for (int i = 0; i < list.Count; i++)
        {
            var img = parent.GetChild(i).GetComponentsInChildren<RawImage>(true)[0];
            // The thumbnail object is renamed to the goods id; scrollViewItemEndDrag parses a
            // dragged object's name as such an id.
            img.transform.name = list[i].Id.ToString();
            RawImageManager.Instance.SetRawImage(RawImageFlag.Goods, list[i].Thumb, img, false, null, PlaceHolderType.X1x1);

            var text = parent.GetChild(i).Find("Name/Text").GetComponent<Text>();
            text.text = list[i].Name;
            Transform infoBtn = parent.GetChild(i).Find("Info/Button");
            // Handlers are assigned, not added, so cells reused across pages never stack duplicate
            // listeners.
            UIClickListener.Get(infoBtn.gameObject).ClickHandler = InfoClick;
            Transform putInBtn = parent.GetChild(i).Find("PutIn/Button");
            UIClickListener.Get(putInBtn.gameObject).ClickHandler = PutInClick;

            //保存数据ID//附加数据
            parent.GetChild(i).GetComponentsInChildren<GoodsInfo>(true)[0].id = list[i].Id;
            parent.GetChild(i).GetComponentsInChildren<GoodsInfo>(true)[0].item = list[i];
        }
    }

    /// <summary>
    /// 换页
    /// </summary>
    /// <param name="forward">If set to <c>true</c> forward.</param>
    void BeginChangePage(bool forward)
    {
        int nextpage;
        // The dropdown is reset even when the turn is refused below, because the reset comes
        // before the bounds checks.
        goodDropdown.ResetSelect();
        // forward means the previous page. Example: on page 1, forward gives 0 and returns; on
        // page 5 of 5, backward gives 6 and returns. Either way no request is made and the info
        // card stays as it is.
        if (forward)
        {
            //往前翻页
            nextpage = scrollView.CurPageIndex - 1;
            if (nextpage <= 0)
            {
                return;
            }
        }
        else
        {
            //往后翻页
            nextpage = scrollView.CurPageIndex + 1;
            if (nextpage > scrollView.MaxPageCount)
            {
                return;
            }
        }
        if (replaceGoodId == -1)
        {
            int categoryId = thirdid;
            if (goodDropdown.selectArray[0] != -1)
            {
                categoryId = goodDropdown.selectArray[0];
            }

            DecorateMenuModel.Instance.GetGoods(firstId, secondId, categoryId, nextpage,
                goodDropdown.selectArray[2], goodDropdown.selectArray[3],
                goodDropdown.selectArray[1], keyword,
                list =>
                {
                    scrollView.MaxPageCount = Mathf.CeilToInt(list.Count * 1f / scrollView.pageSize);
                    scrollView.FillNextPage(list.Items.Count);
                    LoadItemText(scrollView.NextPage, list.Items);
                });
        }
        else
        {
            // Similar goods are requested 6 per page and stored under their page number in
            // CacheGoods.
            APIHelper.GetSimilarGoodsItems(replaceGoodId, nextpage, 6, (list, status) =>
            {
                // A null result leaves the page untouched; status is not checked.
                if (list != null)
                {
                    DecorateMenuModel.Instance.CacheGoods[nextpage] = list;
                    scrollView.MaxPageCount = Mathf.CeilToInt(list.Count * 1f / scrollView.pageSize);
                    scrollView.FillNextPage(list.Items.Count);
                    LoadItemText(scrollView.NextPage, list.Items);
                }
            });
        }
        //需要清面板 要不容易错乱(不该清而清则会导致刚刚热点【暂时清面板】了，点击的信息卡是空的)
        ((DecorateGoodView)view).GoodItemHide();
    }

    /// <summary>
    /// 打开时（分类变更等）调用
    /// </summary>
    void FillScrollViewItem()
    {
        // Unlike BeginChangePage, this always reloads page 1 and does not reset the dropdown or
        // hide the info card.
        if (replaceGoodId == -1)
        {
            int categoryId = thirdid;
            if (goodDropdown.selectArray[0] != -1)
            {
                categoryId = goodDropdown.selectArray[0];
            }
            DecorateMenuModel.Instance.GetGoods(firstId, secondId, categoryId, 1,
             goodDropdown.selectArray[2], goodDropdown.selectArray[3],
             goodDropdown.selectArray[1], keyword,
             list =>
             {
                 scrollView.MaxPageCount = Mathf.CeilToInt(list.Count * 1f / scrollView.pageSize);
                 scrollView.CurPageIndex = 1;
                 scrollView.FillCurPage(list.Items.Count);
                 LoadItemText(scrollView.CurPage, list.Items);
             });
        }
        else
        {
            APIHelper.GetSimilarGoodsItems(replaceGoodId, 1, 6, (list, status) =>
            {
                if (list != null)
                {
                    DecorateMenuModel.Instance.CacheGoods[1] = list;
                    scrollView.MaxPageCount = Mathf.CeilToInt(list.Count * 1f / scrollView.pageSize);
                    scrollView.CurPageIndex = 1;
                    scrollView.FillCurPage(list.Items.Count);
                    LoadItemText(scrollView.CurPage, list.Items);
                }
            });
        }
    }
    /// <summary>
    /// 选择下拉菜单触发
    /// </summary>
    /// <param name="index">Index.</param>
    private void SelectAction(int index)
    {
        // Every option list starts with an "all" entry with Id -1, which is why -1 in selectArray
        // means no filter.
        List<ThirdLevel> list = new List<ThirdLevel>();
        list.Add(new ThirdLevel() { Id = -1, Name = "全部" });
        switch (index)
        {
            case 0:
                // sortList comes from PassValue, and AddRange throws if it is still null.
                list.AddRange(sortList);
                break;
            case 1:
                //品牌在外面查询
                break;
            case 2:
                for (int i = 0; i < DecorateMenuModel.Instance.styles.Count; i++)
                {
                    list.Add(new ThirdLevel() { Id = DecorateMenuModel.Instance.styles[i].Id, Name = DecorateMenuModel.Instance.styles[i].Name });
                }
                break;
            case 3:
                for (int i = 0; i < DecorateMenuModel.Instance.colors.Count; i++)
                {
                    list.Add(new ThirdLevel() { Id = DecorateMenuModel.Instance.colors[i].Id, Name = DecorateMenuModel.Instance.colors[i].Name });
                }
                break;
        }
        // Brands are fetched for secondId asynchronously, so slot 1 options reach the dropdown
        // later than the others.
        if (index == 1)
        {
            DecorateMenuModel.Instance.GetBrand(secondId, brands =>
            {
                //填充
                for (int i = 0; i < brands.Count; i++)
                {
                    list.Add(new ThirdLevel() { Id = brands[i].Id, Name = brands[i].Name });
                }
                goodDropdown.SelectCallback(index, list);
            });
        }
        else
        {
            goodDropdown.SelectCallback(index, list);
        }

        // If an info card is open, clicking the same cell again with the hover active closes it,
        // so changing filters leaves no stale card.
        if (lastGameObject)
        {
            scrollViewItemClick(lastGameObject);
        }
    }

    /// <summary>
    /// The cell whose info card is currently shown; null after closing or replacing.
    /// </summary>
    GameObject lastGameObject;

    /// <summary>
    /// 信息
    /// </summary>
    /// <param name="go">Go.</param>
    void InfoClick(GameObject go)
    {
        // The buttons sit at cell/Info/Button and cell/PutIn/Button, so two parents up is the
        // cell.
        var parent = go.transform.parent.parent.gameObject;
        scrollViewItemClick(parent);
    }

    /// <summary>
    /// 放入
    /// </summary>
    /// <param name="go">Go.</param>
    void PutInClick(GameObject go)
    {
        var parent = go.transform.parent.parent.gameObject;
        RawImage img = parent.GetComponentInChildren<RawImage>();
        if (scrollView.dragItem != null)
        {
            // Starts the same drag image that dragging a cell would create, from the first active
            // RawImage in the cell, i.e. its thumbnail.
            scrollView.dragItem.CreateImage(img.rectTransform, img.texture, 512);
        }
    }

    /// <summary>
    /// ScrollView点击
    /// </summary>
    void scrollViewItemClick(GameObject go)
    {
        // A second click on the open cell hides the hover frame and info card and returns the
        // hover to the card's parent.
        if (lastGameObject == go && ((DecorateGoodView)view).itemClickHover.gameObject.activeSelf)
        {
            ((DecorateGoodView)view).itemClickHover.SetParent(((DecorateGoodView)view).goodItemInfo.parent, false);
            ((DecorateGoodView)view).itemClickHover.gameObject.SetActive(false);
            ((DecorateGoodView)view).goodItemInfo.gameObject.SetActive(false);
            lastGameObject = null;
        }
        else
        {
            var hoverGO = ((DecorateGoodView)view).itemClickHover.gameObject;
            if (!hoverGO.activeSelf)
            {
                hoverGO.SetActive(true);
            }
            // The hover frame is moved into the clicked cell with zero offsets, so it fills its
            // anchor rectangle there.
            hoverGO.transform.SetParent(go.transform, false);
            (hoverGO.transform as RectTransform).offsetMin = Vector2.zero;
            (hoverGO.transform as RectTransform).offsetMax = Vector2.zero;

            GoodsInfo goodInfo = go.GetComponent<GoodsInfo>();
            ((DecorateGoodView)view).GoodItemClick(goodInfo, replaceGoodId != -1);
            lastGameObject = go;
        }
    }

    /// <summary>
    /// 拖拽结束
    /// </summary>
    /// <param name="go">Go.</param>
    void scrollViewItemEndDrag(GameObject go)
    {
        // The object name must parse as an int and DecorateMenuModel must know that id; otherwise
        // the drop is ignored.
        int id;
        if (int.TryParse(go.name, out id))
        {
            GoodsItem goodsItem = DecorateMenuModel.Instance.GetGoodsItem(id);
            if (goodsItem != null)
            {
                Ray ray;
                // In VR the ray runs from the left controller toward the first cursor; otherwise
                // it goes through the mouse position.
                if (CameraControl.Instance.CurrentView == CameraView.VRView)
                {
                    ViveControllerInput viveControllerInput = ViveControllerInput.Instance;
                    var viveRayPos = viveControllerInput.ControllerManager.left.transform.position;
                    var viveRayDir = (viveControllerInput.Cursors[0].position - viveControllerInput.ControllerManager.left.transform.position).normalized;
                    ray = new Ray(viveRayPos, viveRayDir);
                }
                else
                {
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                }

                //附加属性信息
                if (goodsItem.Parts != null)
                {
                    // The item's parts are cached before the event is raised.
                    GlobalValue.CacheAddOns(goodsItem.Parts);
                }

                //跳转场景实例化
                EventDispatcher.TriggerEvent<GoodsItem, Ray>(MyEventType.InstantiateModel, goodsItem, ray);
            }
        }
    }

    void Replace(GameObject go)
    {
        // The item is read from the cell the hover frame sits in, so this relies on an earlier
        // cell click having moved the hover there.
        EventDispatcher.TriggerEvent<GoodsItem>(MyEventType.ReplaceGoodItem, ((DecorateGoodView)view).itemClickHover.transform.parent.GetComponent<GoodsInfo>().item);
        ((DecorateGoodView)view).itemClickHover.SetParent(((DecorateGoodView)view).goodItemInfo.parent, false);
        ((DecorateGoodView)view).itemClickHover.gameObject.SetActive(false);
        ((DecorateGoodView)view).goodItemInfo.gameObject.SetActive(false);
        lastGameObject = null;
    }
    #endregion
}
