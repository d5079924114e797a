/*
 * Drives a decoration catalogue panel with two modes: a goods browser (soft or hard menus) and a
 * saved design-plan browser filtered by the selected room. PassValue picks the mode and builds the
 * first-level menu. First-level clicks rebuild the second-level toggles and auto-click the first
 * one, and second-level clicks choose between an open tagged list, favourites (secondId -2) or a
 * category triple, each loading page 1 through GetThreeItem. The paging scroll views call back for
 * further pages, whose results are appended to an index-keyed dictionary (GoodsItemDict on the
 * model, or DesignWorkDict here) that the fill handlers read by item index. The filter panel keeps
 * pending select* ids edited by table toggles and applied ids that only SureBtnClick copies across
 * and sends with the goods query.
 */
using Lanvafen.MelvoVio;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
//更多项目
public class NewDecorateSortController : UIController
{
    /// <summary>
    /// Assigned in SetView from the base view; PassValue and every handler dereference it, so
    /// SetView has to run before any of them.
    /// </summary>
    private NewDecorateSortView newDecorateSortView;

    /// <summary>
    /// Parsed from the second-level toggle's firstId string, which has the form "first_second"; set
    /// to -1 for the open tagged list.
    /// </summary>
    private int firstId;//一级菜单的id

    /// <summary>
    /// Set to -2 for the favourites list, which FillItemHandler, SearchBtnClick and the delete path
    /// check; set to -1 for the open tagged list.
    /// </summary>
    private int secondId;//二级菜单的id

    /// <summary>
    /// Parsed from the second-level toggle's GameObject name when it is a category entry.
    /// </summary>
    private int thirdid;//三级菜单的id

    /// <summary>
    /// Set from the plan category toggle's name and reused by SuitSupScrollBeginChangePage, so
    /// later pages keep the same category; -1 requests every category.
    /// </summary>
    private int curStyleId = -1;//当前选中类型的编号

    /// <summary>
    /// Applied filter ids sent with every goods query; -1 means no filter for that group.
    /// </summary>
    private int colorID = -1;
    private int styleID = -1;
    private int brandID = -1;
    /// <summary>
    /// Pending filter ids edited by the table toggles: Sure copies them to the applied ids, closing
    /// the table reverts them to the applied ids, and Reset clears them to -1.
    /// </summary>
    private int selectColorId = -1;
    private int selectStyleId = -1;
    private int selectBrandId = -1;

    private string keyword;//搜索关键字

    private List<ThirdLevel> sortList;//排序的

    private int tag = -1;//0基础1样机
    private int accessrange = 0;// 商品范围，0个人1开放全部

    /// <summary>
    /// 0 in goods mode and 1 in plan mode; the page buttons use it to pick which scroll view to
    /// move.
    /// </summary>
    private int win;
    /// <summary>
    /// Keys run 0..n-1 in load order: page 1 replaces the dictionary and later pages append from
    /// Count, so keys match the indexes FillSuitItemHandler receives.
    /// </summary>
    private Dictionary<int, DesignWork> DesignWorkDict;
    /// <summary>
    /// Holds the shrink tween started by TableViewCloseClick; opening the panel kills it with
    /// complete=true, so its OnComplete hide runs before the view is activated again rather than
    /// after.
    /// </summary>
    private Tween tween;

    /// <summary>
    /// Registers this controller's view type, layer and depth with the base UIController.
    /// </summary>
    public NewDecorateSortController() : base(UIType.NewDecorateSortView, UILayer.Back, UIDepth.Forward)
    {

    }


    /// <summary>
    /// args[0] is read as a mode string; with no args only the base runs, and a string matching no
    /// case also does nothing beyond the base.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        base.PassValue(args);
        if (args.Length == 0)
        {
            return;
        }
        switch (args[0].ToString())
        {
            case "soft"://软装菜单
                win = 0;
                // Both goods modes show the goods scroll view and hide the plan scroll view; plan
                // mode does the reverse.
                newDecorateSortView.supScrollView.gameObject.SetActive(true);
                newDecorateSortView.suitSupScrollView.gameObject.SetActive(false);
                newDecorateSortView.RemoveFirstAllToggle();
                newDecorateSortView.SetNewMenuGroup(Singleton<NewDecorateMenuModel>.Instance.softGroup);
                // Clears the plan reload that plan mode attaches, so goods mode no longer has it
                // hooked up.
                DecorateMenuModel.SelectRoomAct = null;
                // Wires the first-level toggles that were just created and auto-selects the
                // default one.
                SetMenuView();
                break;
            case "hard"://硬装菜单
                win = 0;
                newDecorateSortView.supScrollView.gameObject.SetActive(true);
                newDecorateSortView.suitSupScrollView.gameObject.SetActive(false);
                newDecorateSortView.RemoveFirstAllToggle();
                newDecorateSortView.SetNewMenuGroup(Singleton<NewDecorateMenuModel>.Instance.hardGroup);
                DecorateMenuModel.SelectRoomAct = null;
                SetMenuView();
                break;
            case "plan"://方案搭配
                win = 1;

                styleID = -1;//把上次押存的类型编号清掉
                newDecorateSortView.supScrollView.gameObject.SetActive(false);
                newDecorateSortView.suitSupScrollView.gameObject.SetActive(true);
                newDecorateSortView.RemoveFirstAllToggle();
                newDecorateSortView.TempCreatePlanMenu();
                // Cleared before the first load and set to FillPlanScrollViewItem right after it,
                // so the reload is attached only once the first load has started.
                DecorateMenuModel.SelectRoomAct = null;
                //过去房屋名 方便搜索
                FillPlanScrollViewItem();
                // Later calls through SelectRoomAct rerun the whole plan load, which reads the
                // current room through GetWithRoom each time.
                DecorateMenuModel.SelectRoomAct = FillPlanScrollViewItem;
                break;
        }
    }
    /// <summary>
    /// Rebuilds the plan category toggles and requests page 1 (page size 8) for every category,
    /// filtered by the current room name and keyword.
    /// </summary>
    private void FillPlanScrollViewItem()
    {
        newDecorateSortView.RemoveAllToggle();
        newDecorateSortView.CreateSuitTwoToggleInfo();//给五个分类创建toggle
        // Clearing both names means the next first-level or second-level goods click is never
        // swallowed by those handlers' same-name early return.
        Singleton<NewDecorateMenuModel>.Instance.curFirstSelectName = string.Empty;
        Singleton<NewDecorateMenuModel>.Instance.curSecondSelectName = string.Empty;
        for (int i = 0; i < newDecorateSortView.softTwoToggleList.Count; i++)
        {
            // Assigned with =, so rebuilding the toggles never stacks several handlers on one
            // object.
            UIClickListener.Get(newDecorateSortView.softTwoToggleList[i].gameObject).ClickHandler = SuitTwoToggleClick;
        }
        // Resetting to -1 keeps later pages in step with this all-category first page.
        curStyleId = -1;
        Debug.Log(GetWithRoom() + "获取房屋");
        // Style -1, room name, keyword, page 1 and page size 8; SuitSupScrollBeginChangePage sends
        // the same shape with curStyleId and CurPage.
        APIHelper.GetDesignWorks(0, -1, 0, 0, 0, GetWithRoom(), keyword, 1, 8, 0, (list, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                // A fresh dictionary per first page: with 8 items back, keys are 0..7.
                DesignWorkDict = new Dictionary<int, DesignWork>();
                for (int i = 0; i < list.Items.Count; i++)
                {
                    DesignWorkDict.Add(i, list.Items[i]);
                }
                // Passes the response's Count together with the number of items actually returned
                // in this page.
                newDecorateSortView.suitSupScrollView.FillCurScrollView(list.Count, list.Items.Count);
            }
        });
    }


    /// <summary>
    /// The toggle's GameObject name is the numeric category id; a toggle named "3" sets curStyleId
    /// to 3 and loads page 1 of that category. int.Parse throws on a non-numeric name.
    /// </summary>
    private void SuitTwoToggleClick(GameObject obj)
    {
        newDecorateSortView.ChangeTwoTextColor(obj);
        curStyleId = int.Parse(obj.name);
        APIHelper.GetDesignWorks(0, int.Parse(obj.name), 0, 0, 0, GetWithRoom(), keyword, 1, 8, 0, (list, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                DesignWorkDict = new Dictionary<int, DesignWork>();
                for (int i = 0; i < list.Items.Count; i++)
                {
                    DesignWorkDict.Add(i, list.Items[i]);
                }
                newDecorateSortView.suitSupScrollView.FillCurScrollView(list.Count, list.Items.Count);
            }
        });
    }


    /// <summary>
    /// Returns an empty string when no room is selected, and that empty name is what the plan
    /// requests send; otherwise it reads the room name from the room registered under the current
    /// plan id and the selected room id.
    /// </summary>
    private string GetWithRoom()
    {
        string name = string.Empty;
        if (!string.IsNullOrEmpty(DecorateMenuModel.curSelectRoomId))
        {

            var controller = Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][DecorateMenuModel.curSelectRoomId];
            name = controller.RoomName;
        }
        return name;
    }

    /// <summary>
    /// Subscribes the click and hover handlers with += on each first-level toggle, then fires the
    /// default selection, which needs those handlers to be attached first.
    /// </summary>
    private void SetMenuView()
    {
        for (int i = 0; i < newDecorateSortView.softToggleList.Count; i++)
        {
            UIClickListener.Get(newDecorateSortView.softToggleList[i].gameObject).ClickHandler += softToggleClcik;
            UIClickListener.Get(newDecorateSortView.softToggleList[i].gameObject).MouseEnterHandler += ToggleMouseEnter;
            UIClickListener.Get(newDecorateSortView.softToggleList[i].gameObject).MouseExitHandler += ToggleMouseExit;
        }
        DefaultFirstSelect();
    }

    /// <summary>
    /// Only a toggle that is off gets the sprite fetched with flag true back, so the selected
    /// toggle keeps its other icon after the pointer leaves.
    /// </summary>
    private void ToggleMouseExit(GameObject obj)
    {
        if (obj.GetComponent<Toggle>().isOn == false)
        {
            string iconname = obj.transform.GetComponent<FirstItemInfo>().iconName;
            Image img = obj.transform.Find("Image").GetComponent<Image>();
            img.sprite = Singleton<NewDecorateMenuModel>.Instance.GetIconSpiret(iconname, true);
        }
    }

    /// <summary>
    /// Always switches to the sprite fetched with flag false on hover, whatever the toggle state.
    /// </summary>
    private void ToggleMouseEnter(GameObject obj)
    {
        string iconname = obj.transform.GetComponent<FirstItemInfo>().iconName;
        Image img = obj.transform.Find("Image").GetComponent<Image>();
        img.sprite = Singleton<NewDecorateMenuModel>.Instance.GetIconSpiret(iconname, false);
    }

    /// <summary>
    /// Runs once the view exists: clears the keyword and wires every button, the filter toggle and
    /// both scroll views' callbacks.
    /// </summary>
    protected override void SetView()
    {

        keyword = string.Empty;
        this.newDecorateSortView = this.view as NewDecorateSortView;
        newDecorateSortView.searchBtn.button.onClick.AddListener(SearchBtnClick);
        newDecorateSortView.searchClose.onClick.AddListener(SearchCloseClick);
        newDecorateSortView.closeBtn.button.onClick.AddListener(CloseBtn);
        UIClickListener.Get(newDecorateSortView.closeBtn.gameObject).MouseEnterHandler = CloseBtnMouseEnter;
        UIClickListener.Get(newDecorateSortView.closeBtn.gameObject).MouseExitHandler = CloseBtnMouseExit;
        newDecorateSortView.tableCloseBtn.button.onClick.AddListener(TableViewCloseClick);
        newDecorateSortView.resetBtn.onClick.AddListener(ResetBtnClick);
        newDecorateSortView.sureBtn.onClick.AddListener(SureBtnClick);

        // The goods scroll view reads GoodsItemDict on the model; the plan scroll view below reads
        // DesignWorkDict.
        newDecorateSortView.supScrollView.FillItem = FillItemHandler;
        newDecorateSortView.supScrollView.BeginChangePage = SupScrollBeginChangePage;

        newDecorateSortView.suitSupScrollView.FillItem = FillSuitItemHandler;
        newDecorateSortView.suitSupScrollView.BeginChangePage = SuitSupScrollBeginChangePage;

        newDecorateSortView.downPageBtn.onClick.AddListener(DownPageBtnClick);
        newDecorateSortView.upPageBtn.onClick.AddListener(UpPageBtnBtnClick);

        // Turning this toggle on or off opens or closes the filter panel; setting isOn in code
        // elsewhere fires the same handler.
        newDecorateSortView.classificationToggle.onValueChanged.AddListener(ClassificationToggleClick);
    }

    private void CloseBtnMouseExit(GameObject obj)
    {
        obj.transform.Find("Button/Background").GetComponent<Image>().color = Color.white;
    }

    private void CloseBtnMouseEnter(GameObject obj)
    {
        obj.transform.Find("Button/Background").GetComponent<Image>().color = new Color(0, 76 / 255f, 1);
    }

    /// <summary>
    /// Opening grows the panel to height 890 over 0.2s; closing shrinks it to 0 and hides it only
    /// if the toggle is still off when the tween ends, so reopening within those 0.2s is not
    /// undone.
    /// </summary>
    private void ClassificationToggleClick(bool arg0)
    {
        if (arg0)
        {
            if (tween != null)
                tween.Kill(true);
            newDecorateSortView.classificationView.gameObject.SetActive(true);
            newDecorateSortView.mask.gameObject.SetActive(true);
            newDecorateSortView.classificationView.GetComponent<RectTransform>().DOSizeDelta(
           new Vector2(newDecorateSortView.classificationView.GetComponent<RectTransform>().sizeDelta.x, 890), 0.2f).Play();
            // The table is rebuilt only when the first-level selection differs from the one it was
            // last built for; otherwise the existing toggles are reused.
            if (Singleton<NewDecorateMenuModel>.Instance.tableFirstSelectName != Singleton<NewDecorateMenuModel>.Instance.curFirstSelectName)
            {
                Singleton<NewDecorateMenuModel>.Instance.tableFirstSelectName = Singleton<NewDecorateMenuModel>.Instance.curFirstSelectName;
                // Emptied before the rebuild so it only holds the new toggles that ShowTableBtn
                // and ReShowTableBtn walk.
                newDecorateSortView.tableBtnList.Clear();
                newDecorateSortView.RemoveTableItem();
                newDecorateSortView.CreateColorItemTableView();
                newDecorateSortView.CreateStyleItemTableView();
                // Brands already cached for this secondId are used directly; otherwise they are
                // fetched and the same three steps run in the callback, so the content height
                // always includes the brand items.
                if (Singleton<NewDecorateMenuModel>.Instance.BrandList.ContainsKey(secondId))
                {
                    Singleton<NewDecorateMenuModel>.Instance.SetBrands(secondId);
                    newDecorateSortView.CreateBrandItemTableView();
                    ShowTableBtn();
                    newDecorateSortView.SetContentHeight();
                }
                else
                {
                    Singleton<DecorateMenuModel>.Instance.GetBrand(secondId, (brands) =>
                    {
                        Singleton<NewDecorateMenuModel>.Instance.SetBrands(brands);
                        newDecorateSortView.CreateBrandItemTableView();
                        ShowTableBtn();
                        newDecorateSortView.SetContentHeight();
                    });
                }
            }
        }
        else
        {
            newDecorateSortView.classificationView.GetComponent<RectTransform>().DOSizeDelta(
          new Vector2(newDecorateSortView.classificationView.GetComponent<RectTransform>().sizeDelta.x, 0), 0.2f)
                .OnComplete(() =>
                {
                    if (!newDecorateSortView.classificationToggle.isOn)
                    {
                        newDecorateSortView.classificationView.gameObject.SetActive(false);
                        newDecorateSortView.mask.gameObject.SetActive(false);
                    }
                }).Play();
        }
    }

    /// <summary>
    /// Only clears the text; keyword keeps its value, so the list is not reloaded until search is
    /// clicked.
    /// </summary>
    private void SearchCloseClick()
    {
        newDecorateSortView.searchInputField.inputField.text = string.Empty;
    }

    /// <summary>
    /// 加载保存设计方案列表
    /// </summary>
    private void SuitSupScrollBeginChangePage()
    {
        // Requests CurPage with the same category, room and keyword as the first page and appends
        // from the current count: with 8 loaded and 8 returned, keys 8..15 are added and CurCount
        // becomes 16. A response with Count 0 changes nothing.
        APIHelper.GetDesignWorks(0, curStyleId, 0, 0, 0, GetWithRoom(), keyword,newDecorateSortView.suitSupScrollView.CurPage, 8, 0, (list, status) =>
        {
            if (status == HTTPStatus.OK && list.Count != 0)
            {
                int k = DesignWorkDict.Count;
                for (int i = 0; i < list.Items.Count; i++)
                {
                    DesignWorkDict.Add(k + i, list.Items[i]);
                }
                newDecorateSortView.suitSupScrollView.CurCount = DesignWorkDict.Count;
                newDecorateSortView.suitSupScrollView.AddNewInfo();
            }
        });
    }

    private void FillSuitItemHandler(int index, Transform tra)
    {
        // The index must be a key in DesignWorkDict; the dictionary lookup throws otherwise.
        PlaneItemView view = tra.GetComponent<PlaneItemView>();
        view.FillItem(DesignWorkDict[index]);
    }

    /// <summary>
    /// Moves the active scroll view's content up by one viewport height over 1s, clamping at 0.
    /// With a viewport of 600, content at y 900 moves to 300, and content at y 400 moves to 0.
    /// </summary>
    public void UpPageBtnBtnClick()
    {
        if (win == 0)
        {
            float height = newDecorateSortView.supScrollView.content.parent.GetComponent<RectTransform>().rect.height;//本身的范围0f
            if (newDecorateSortView.supScrollView.content.localPosition.y - height < 0)
                newDecorateSortView.supScrollView.content.DOLocalMoveY(0f, 1).Play();
            else
                newDecorateSortView.supScrollView.content.
                     DOLocalMoveY(newDecorateSortView.supScrollView.content.localPosition.y - height, 1).Play();
        }
        else
        {
            float height = newDecorateSortView.suitSupScrollView.content.parent.GetComponent<RectTransform>().rect.height;//本身的范围0f
            if (newDecorateSortView.suitSupScrollView.content.localPosition.y - height < 0)
                newDecorateSortView.suitSupScrollView.content.DOLocalMoveY(0f, 1).Play();
            else
                newDecorateSortView.suitSupScrollView.content.
                     DOLocalMoveY(newDecorateSortView.suitSupScrollView.content.localPosition.y - height, 1).Play();
        }


    }

    /// <summary>
    /// Moves the content down by one viewport height over 1s, clamping at content height minus
    /// viewport. With content 2000, viewport 600 and y 1000, 1600 exceeds 1400, so it stops at
    /// 1400.
    /// </summary>
    public void DownPageBtnClick()
    {
        if (win == 0)
        {
            // With 6 goods or fewer (3 plans in plan mode) the button does nothing.
            if (newDecorateSortView.supScrollView.CurCount <= 6)
                return;
            float height = newDecorateSortView.supScrollView.content.parent.GetComponent<RectTransform>().rect.height;//本身的范围0f
            if (newDecorateSortView.supScrollView.content.localPosition.y + height > newDecorateSortView.supScrollView.content.rect.height - height)
                newDecorateSortView.supScrollView.content.DOLocalMoveY(newDecorateSortView.supScrollView.content.rect.height - height, 1).Play();
            else
                newDecorateSortView.supScrollView.content.DOLocalMoveY(newDecorateSortView.supScrollView.content.localPosition.y + height, 1).Play();
        }
        else
        {
            if (newDecorateSortView.suitSupScrollView.CurCount <= 3)
                return;
            float height = newDecorateSortView.suitSupScrollView.content.parent.GetComponent<RectTransform>().rect.height;//本身的范围0f
            if (newDecorateSortView.suitSupScrollView.content.localPosition.y + height > newDecorateSortView.suitSupScrollView.content.rect.height - height)
                newDecorateSortView.suitSupScrollView.content.DOLocalMoveY(newDecorateSortView.suitSupScrollView.content.rect.height - height, 1).Play();
            else
                newDecorateSortView.suitSupScrollView.content.DOLocalMoveY(newDecorateSortView.suitSupScrollView.content.localPosition.y + height, 1).Play();
        }


    }

    /// <summary>
    /// Requests the scroll view's CurPage: the goods query with the current ids and applied
    /// filters, or the favourites list, chosen by the model's isGoods flag; both append through
    /// GetNewItem.
    /// </summary>
    private void SupScrollBeginChangePage()
    {
        if (Singleton<NewDecorateMenuModel>.Instance.isGoods)
        {
            Singleton<NewDecorateMenuModel>.Instance.GetGoods(firstId, secondId, thirdid, newDecorateSortView.supScrollView.CurPage, styleID, colorID, brandID, keyword, tag, accessrange,
                obj =>
                {
                    GetNewItem(obj);
                });
        }
        else
        {
            Singleton<NewDecorateMenuModel>.Instance.GetFavoriteGoodsItems(keyword, newDecorateSortView.supScrollView.CurPage, GetNewItem);
        }
    }

    /// <summary>
    /// Appends after the existing keys: with 16 loaded, the new items get keys 16, 17 and so on. An
    /// empty response leaves the dictionary and CurCount unchanged.
    /// </summary>
    private void GetNewItem(GoodsItems obj)
    {
        if (obj.Count != 0)
        {
            int k = Singleton<NewDecorateMenuModel>.Instance.GoodsItemDict.Count;
            for (int i = 0; i < obj.Items.Count; i++)
            {
                Singleton<NewDecorateMenuModel>.Instance.GoodsItemDict.Add(k + i, obj.Items[i]);
            }
            newDecorateSortView.supScrollView.CurCount = Singleton<NewDecorateMenuModel>.Instance.GoodsItemDict.Count;
            newDecorateSortView.supScrollView.AddNewInfo();
        }
    }

    private void FillItemHandler(int index, Transform tra)
    {
        SortItemView view = tra.GetComponent<SortItemView>();
        // An index missing from the dictionary leaves the item view unfilled.
        if (Singleton<NewDecorateMenuModel>.Instance.GoodsItemDict.ContainsKey(index))
        {
            bool isShowDelete = false;
            // secondId -2 marks the favourites view, so the delete button shows in that list and
            // the other control is hidden.
            if (secondId == -2)
            {
                isShowDelete = true;
            }
            bool isShow = true;
            if (secondId == -2)
            {
                isShow = false;
            }
            // The item's index is passed along, and DeleteHandler later receives it as the key to
            // remove.
            view.FillItem(Singleton<NewDecorateMenuModel>.Instance.GoodsItemDict[index], index, isShowDelete, isShow,
                InfoViewHandler, DeleteHandler);
        }
    }

    // 删除收藏
    private void DeleteHandler(int index)
    {
        Debug.Log("删除的回调");
        int key = index;
        // Favourites are paged 16 at a time: key 20 gives page 2, so keys 0..15 are kept and
        // everything from 16 on is dropped and reloaded.
        int page = key / 16 + 1;

        Dictionary<int, GoodsItem> dict = new Dictionary<int, GoodsItem>();
        foreach (var item in Singleton<NewDecorateMenuModel>.Instance.GoodsItemDict)
        {
            // Keeps only the pages before the one holding the deleted key.
            if (item.Key < (page - 1) * 16)
            {
                dict.Add(item.Key, item.Value);
            }
        }
        Singleton<NewDecorateMenuModel>.Instance.GoodsItemDict = dict;
        newDecorateSortView.supScrollView.CurPage = page;//检测当前为第几页数据
        newDecorateSortView.supScrollView.CurCount = Singleton<NewDecorateMenuModel>.Instance.GoodsItemDict.Count;
        // This model fetch and the direct API fetch below both target the same page; only the API
        // callback changes the list, appending at Count.
        Singleton<NewDecorateMenuModel>.Instance.GetFavoriteGoodsItems(keyword, newDecorateSortView.supScrollView.CurPage, items => { });

        // Reloads that page with size 16 and appends its items from the current count (16 in the
        // example above).
        APIHelper.GetFavoriteGoodsItems(keyword, newDecorateSortView.supScrollView.CurPage, 16, (result, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                if (result.Count != 0)
                {
                    int k = Singleton<NewDecorateMenuModel>.Instance.GoodsItemDict.Count;
                    for (int i = 0; i < result.Items.Count; i++)
                    {
                        Singleton<NewDecorateMenuModel>.Instance.GoodsItemDict.Add(k + i, result.Items[i]);
                    }
                    newDecorateSortView.supScrollView.CurCount = Singleton<NewDecorateMenuModel>.Instance.GoodsItemDict.Count;
                    newDecorateSortView.supScrollView.CurPage++;//要+1 否则当SupScrollBeginChangePage这个方法（在DelItem里）调用的时候检测不到
                }
                // Runs for any OK response, even an empty page, and gets the deleted key and the
                // number of items returned.
                newDecorateSortView.supScrollView.DelItem(key, result.Count);
            }
        });
        Debug.Log(newDecorateSortView.supScrollView.CurPage + "删除的key为：" + key);
    }

    private void InfoViewHandler(GameObject obj, GoodsItem item, bool isDown)
    {
        // Forwards the hovered item and its state to the shared info panel.
        SortInfoView view = newDecorateSortView.info.GetComponent<SortInfoView>();
        view.FillInfo(obj, item, isDown);

    }

    private void SureBtnClick()
    {
        // Closes the panel through the toggle's change handler before anything else, so it also
        // closes when nothing changed.
        newDecorateSortView.classificationToggle.isOn = false;
        // If the pending ids match the applied ones there is no reload.
        if (colorID == selectColorId && styleID == selectStyleId && brandID == selectBrandId)
            return;
        colorID = selectColorId;
        styleID = selectStyleId;
        brandID = selectBrandId;

        // With no filter applied the toggle gets the grey background and white text; with any
        // filter it gets a translucent white background and dark text.
        if (colorID == -1 && styleID == -1 && brandID == -1)
        {
            newDecorateSortView.classificationToggle.transform.Find("Background").GetComponent<Image>().color =
                new Color(130 / 255f, 133 / 255f, 138 / 255f);
            newDecorateSortView.classificationToggle.transform.Find("Text").GetComponent<Text>().color = Color.white;
        }
        else
        {
            newDecorateSortView.classificationToggle.transform.Find("Background").GetComponent<Image>().color =
              new Color(1f, 1f, 1, 180 / 255f);
            newDecorateSortView.classificationToggle.transform.Find("Text").GetComponent<Text>().color =
               new Color(75 / 255f, 78 / 255f, 88 / 255f);
        }
        // Reloads page 1 with the new filters, and GetThreeItem replaces the whole list.
        Singleton<NewDecorateMenuModel>.Instance.GetGoods(firstId, secondId, thirdid, 1, styleID, colorID, brandID, keyword, tag, accessrange,
         (list) =>
         {
             GetThreeItem(list);

         });
    }

    /// <summary>
    /// Clears only the pending ids and the table visuals; the applied filters stay until Sure is
    /// clicked.
    /// </summary>
    private void ResetBtnClick()
    {
        newDecorateSortView.ResetAllItemTable();
        selectStyleId = -1;
        selectColorId = -1;
        selectBrandId = -1;
    }

    /// <summary>
    /// Setting isOn to false already starts the close handler's shrink; this also stores its own
    /// shrink tween, whose OnComplete hides the panel without checking the toggle.
    /// </summary>
    private void TableViewCloseClick()
    {
        newDecorateSortView.classificationToggle.isOn = false;
        tween = newDecorateSortView.classificationView.GetComponent<RectTransform>().DOSizeDelta(
           new Vector2(newDecorateSortView.classificationView.GetComponent<RectTransform>().sizeDelta.x, 0), 0.2f)
            .OnComplete(() =>
            {
                newDecorateSortView.classificationView.gameObject.SetActive(false);
            }).Play();

        // Throws away unconfirmed choices by copying the applied ids back into the pending ones.
        selectColorId = colorID;
        selectBrandId = brandID;
        selectStyleId = styleID;
        ReShowTableBtn();
    }

    /// <summary>
    /// Turns every table toggle off, then turns on each one whose key group (colour, brand or style
    /// label) and id match the applied colorID, brandID or styleID.
    /// </summary>
    private void ReShowTableBtn()
    {
        Debug.Log("款式ID：" + styleID + "颜色ID：" + colorID + "品牌ID:" + brandID);
        for (int i = 0; i < newDecorateSortView.tableBtnList.Count; i++)
        {
            newDecorateSortView.tableBtnList[i].isOn = false;//先让所有的toggle不发光
            newDecorateSortView.ChangeToggleNorColor(newDecorateSortView.tableBtnList[i]);
            TableInfo view = newDecorateSortView.tableBtnList[i].GetComponent<TableInfo>();
            switch (view.key)
            {
                case "颜色":
                    if (view.id == colorID)
                    {
                        newDecorateSortView.tableBtnList[i].isOn = true;
                        newDecorateSortView.ChangeToggleSelectColor(newDecorateSortView.tableBtnList[i]);
                    }
                    break;
                case "品牌":
                    if (view.id == brandID)
                    {
                        newDecorateSortView.tableBtnList[i].isOn = true;
                        newDecorateSortView.ChangeToggleSelectColor(newDecorateSortView.tableBtnList[i]);
                    }
                    break;
                case "类型":
                    if (view.id == styleID)
                    {
                        newDecorateSortView.tableBtnList[i].isOn = true;
                        newDecorateSortView.ChangeToggleSelectColor(newDecorateSortView.tableBtnList[i]);
                    }
                    break;
            }

        }
    }

    /// <summary>
    /// Shows every table toggle and attaches the click handler; a toggle starts on when its id
    /// equals any of the three applied ids, whatever its key group.
    /// </summary>
    private void ShowTableBtn()
    {
        for (int i = 0; i < newDecorateSortView.tableBtnList.Count; i++)
        {
            newDecorateSortView.tableBtnList[i].gameObject.SetActive(true);
            UIClickListener.Get(newDecorateSortView.tableBtnList[i].gameObject).ClickHandler = TableBtnClick;
            TableInfo view = newDecorateSortView.tableBtnList[i].GetComponent<TableInfo>();
            if (view.id == colorID || view.id == styleID || view.id == brandID)
            {
                newDecorateSortView.tableBtnList[i].isOn = true;
            }
            else
            {
                newDecorateSortView.tableBtnList[i].isOn = false;
            }
        }
    }

    /// <summary>
    /// Reads the toggle state after the click: a colour toggle with id 5 turned on sets
    /// selectColorId to 5, and turning it off sets it back to -1. Only pending ids change here.
    /// </summary>
    private void TableBtnClick(GameObject obj)
    {
        TableInfo info = obj.GetComponent<TableInfo>();
        int id = info.id;
        if (!obj.GetComponent<Toggle>().isOn)
            id = -1;
        switch (info.key)
        {
            case "颜色":
                selectColorId = id;
                break;
            case "类型":
                selectStyleId = id;
                break;
            case "品牌":
                selectBrandId = id;
                break;
        }
        newDecorateSortView.ChangeTableToggleColor();
    }


    public void CloseBtnClick()
    {
        // Only when this view is loaded does it notify the main controller with false; it then
        // hides this view and the picture-adjust view, and in VR view the main view as well.
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.NewDecorateSortView))
        {
            (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).GetClick(false);

        }
        HideView();
        Singleton<UIManager>.Instance.HideUI(UIType.PictureAdjustView);
        if (CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            Singleton<UIManager>.Instance.HideUI(UIType.MainView);
        }
    }
    /// <summary>
    /// Bound to the close button in SetView: it notifies the main controller with true and, in VR
    /// view, hides the main view; it does not call HideView itself.
    /// </summary>
    public void CloseBtn()
    {
        Debug.Log("关闭按钮");
        (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).GetClick(true);
        if (CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            Singleton<UIManager>.Instance.HideUI(UIType.MainView);

        }
    }

    private void SearchBtnClick()
    {
        // A click with unchanged text does nothing, including a repeated click with an empty box.
        if (keyword == newDecorateSortView.searchInputField.inputField.text)
        {
            return;
        }
        keyword = newDecorateSortView.searchInputField.inputField.text;
        Debug.Log("当前二级项目" + secondId);
        if (secondId == -2)
        {
            Debug.Log("当前为收藏页面搜索");
            // The favourites search, like the goods search, restarts at page 1.
            Singleton<NewDecorateMenuModel>.Instance.GetFavoriteGoodsItems(keyword, 1, GetThreeItem);
        }
        else
        {
            // Any other list is searched with the current ids and applied filters from page 1;
            // both paths replace the list through GetThreeItem.
            Singleton<NewDecorateMenuModel>.Instance.GetGoods(firstId, secondId, thirdid, 1, styleID, colorID, brandID, keyword, tag, accessrange, GetThreeItem);
        }
    }
    /// <summary>
    /// 默认的第一个选择
    /// </summary>
    private void DefaultFirstSelect()
    {
        // Index 1, not 0, is the default, so at least two first-level toggles must exist. OnClick
        // runs the click handlers in code, and isOn is set afterwards for the selected look.
        UIClickListener.Get(newDecorateSortView.softToggleList[1].gameObject).OnClick();
        newDecorateSortView.softToggleList[1].isOn = true;

    }

    public override void DestroyView(Action callback = null)
    {
        // Destroying before a view exists does nothing.
        if (view != null)
        {
            base.DestroyView(callback);
        }
    }

    /// <summary>
    /// The filter ids, tag, access range and filter toggle are reset before the same-selection
    /// check, so clicking the current first-level toggle still clears the filters and closes the
    /// panel.
    /// </summary>
    private void softToggleClcik(GameObject obj)
    {
        //上次保存的设计方案面板关闭后的 检测
        Singleton<NewDecorateMenuModel>.Instance.curSecondSelectName = string.Empty;
        //刷新筛选状态
        colorID = -1;
        styleID = -1;
        brandID = -1;
        selectColorId = -1;
        selectStyleId = -1;
        selectBrandId = -1;
        newDecorateSortView.classificationToggle.transform.Find("Background").GetComponent<Image>().color =
                 new Color(130 / 255f, 133 / 255f, 138 / 255f);
        tag = -1;
        accessrange = 0;
        // Setting isOn to false closes the filter panel through its change handler.
        newDecorateSortView.classificationToggle.isOn = false;
        //toggle是否切换了
        if (obj.name == Singleton<NewDecorateMenuModel>.Instance.curFirstSelectName)
        {
            return;
        }
        //更换1级菜单辅材配饰
        Singleton<NewDecorateMenuModel>.Instance.curFirstSelectName = obj.name;
        newDecorateSortView.ChangeTextAndImageColor(obj);//切换选中状态样式
        newDecorateSortView.RemoveAllToggle();
        // The callback runs once the second-level toggles exist; because curSecondSelectName was
        // cleared above, auto-clicking the first one is not swallowed by the same-name check and
        // loads its list.
        newDecorateSortView.CreateTwoToggleInfo(obj, () =>
       {
           if (newDecorateSortView.softTwoToggleList.Count == 0)
           {
               Singleton<NewDecorateMenuModel>.Instance.curSecondSelectName = string.Empty;
           }
           for (int i = 0; i < newDecorateSortView.softTwoToggleList.Count; i++)
           {
               UIClickListener.Get(newDecorateSortView.softTwoToggleList[i].gameObject).ClickHandler = softTwoToggleClcik;
           }
           if (newDecorateSortView.softTwoToggleList.Count > 0)
           {
               UIClickListener.Get(newDecorateSortView.softTwoToggleList[0].gameObject).OnClick();
               newDecorateSortView.softTwoToggleList[0].isOn = true;//让第一个为选中状态
           }
       });
    }

    private void softTwoToggleClcik(GameObject obj)
    {
        // A repeat click on the current entry is ignored, except for open-list entries (firstId
        // "-1"), which always reload.
        if (obj.name == Singleton<NewDecorateMenuModel>.Instance.curSecondSelectName && obj.GetComponent<TwoItemInfo>().firstId != "-1")
        {
            return;
        }
        //切换物品时 搜索框置空
        newDecorateSortView.searchInputField.inputField.text = string.Empty;
        // The old items are destroyed before the new list is requested.
        newDecorateSortView.supScrollView.DestoryItem();
        newDecorateSortView.ChangeTwoTextColor(obj);
        Singleton<NewDecorateMenuModel>.Instance.curSecondSelectName = obj.name;
        if (obj.GetComponent<TwoItemInfo>().firstId == "-1")
        {
            // The open list reads its tag from the toggle's name and clears all category ids.
            tag = int.Parse(obj.transform.name);
            accessrange = 1;
            firstId = -1;
            secondId = -1;
            thirdid = -1;
            keyword = string.Empty;
            Singleton<NewDecorateMenuModel>.Instance.GetGoods(-1, -1, -1, 1, styleID, colorID, brandID, keyword, tag, accessrange, GetThreeItem);
        }
        else if (obj.GetComponent<TwoItemInfo>().firstId == "-2")
        {
            //  我的收藏
            // 获取我的收藏
            secondId = -2;
            keyword = string.Empty;
            Singleton<NewDecorateMenuModel>.Instance.GetFavoriteGoodsItems(keyword, 1, GetThreeItem);
        }
        else
        {
            // A firstId of "12_34" on a toggle named "56" gives firstId 12, secondId 34 and
            // thirdid 56; a string without '_' makes par[1] throw.
            string[] par = obj.GetComponent<TwoItemInfo>().firstId.Split('_');
            firstId = int.Parse(par[0]);
            secondId = int.Parse(par[1]);
            thirdid = int.Parse(obj.transform.name);
            keyword = string.Empty;
            tag = -1;
            accessrange = 0;

            Singleton<NewDecorateMenuModel>.Instance.GetGoods(firstId, secondId, thirdid, 1, styleID, colorID, brandID, keyword, -1, accessrange,
               GetThreeItem);
        }
    }

    /// <summary>
    /// Every page-1 load ends here: the model's textures are released, the dictionary is rebuilt
    /// with keys 0..n-1, and the scroll view is refilled with the total count and the number of
    /// items returned.
    /// </summary>
    private void GetThreeItem(GoodsItems it)
    {
        //销毁纹理
        Singleton<NewDecorateMenuModel>.Instance.ReleaseTexture();
        Singleton<NewDecorateMenuModel>.Instance.GoodsItemDict = new Dictionary<int, GoodsItem>();
        for (int i = 0; i < it.Items.Count; i++)
        {
            Singleton<NewDecorateMenuModel>.Instance.GoodsItemDict.Add(i, it.Items[i]);
        }
        newDecorateSortView.supScrollView.FillCurScrollView(it.Count, it.Items.Count);
    }
}
