/*
 * Drives the design search page: a paged vertical grid of design works, filtered by a keyword and
 * four dropdowns. SetView wires the view's buttons and input, works out how many columns fit the
 * UI root, sets up the scroller with two rows per page, and builds the four option lists. Each
 * list starts with an entry of Id -1. A search, a dropdown choice or a passed keyword asks
 * APIHelper.GetDesignWorks for page 1, and page turns ask for the neighbouring page and fill the
 * scroller's next page instead. Thumbnail urls shown are tracked in cacheTex, whose oldest entries
 * are released once it grows past the limit. DestroyView releases the rest.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class FindDesignController : UIController {
    /// <summary>
    /// The number of columns per row; each request asks for two rows, designCount * 2 items.
    /// </summary>
    private int designCount;

    /// <summary>
    /// The cell width, also used with designSpace to work out how many columns fit.
    /// </summary>
    private const float designItemWidth = 592.2f;

    private const float designSpace = 20F;

    private ScrollViewPage scrollView;

    private DropdownController dropdownController;
    private List<ThirdLevel>[] dropdownList;

    /// <summary>
    /// The x position of the tip marker under each of the four header items, in header order.
    /// </summary>
    private float[] tipImagePos;

    /// <summary>
    /// Thumbnail urls in display order, oldest first; CacheTex keeps them ordered and trimmed.
    /// </summary>
    private List<string> cacheTex;
    /// <summary>
    /// When more thumbnails than this are held, the oldest beyond this count are destroyed.
    /// </summary>
    private const int cacheMax = 36;

    public FindDesignController() : base(UIType.FindDesignView, UILayer.Forward, UIDepth.Forward) {

    }

	public override void PassValue (params object[] args) {
		// args[0] is the keyword; it fills the input and restarts the search at page 1.
		if (args!=null && args.Length>0) {
            (view as FindDesignView).input.TextContent = (string)(args[0]);
            FillCurScrollViewItem();
        }
	}

    protected override void SetView() {
        if (view != null) {
            (view as FindDesignView).back.AddClickListener(Back);
            (view as FindDesignView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as FindDesignView).input.inputField.onEndEdit.AddListener(SearchExecute);
            (view as FindDesignView).search.AddClickListener(SearchExecute);

            if (Singleton<UIManager>.Instance.uiRoot)
            {
                // One column plus as many item-and-space widths as fit after a 120.9 margin and
                // the first item. A width of 1920 gives (1920 - 120.9 - 592.2) / 612.2 = 1.97, so
                // 1 + 1 = 2. Without uiRoot, designCount stays 0.
                designCount = (int)((Singleton<UIManager>.Instance.uiRoot.rect.width - (120.9F * 1)- designItemWidth) / (designItemWidth + designSpace)) + 1;
            }

            scrollView = (view as FindDesignView).scrollViewPage;
            scrollView.BeginChangePage += BeginChangePage;
            scrollView.direction = Direction.Vertical;
            scrollView.constraintCount = designCount;
            scrollView.cellSize = new Vector2(designItemWidth, 530.8f);
            // Each page holds two rows of designCount cells.
            scrollView.Excute(designCount * 2);


            // The header order here matches dropdownList and tipImagePos, both indexed by header
            // position.
            dropdownController = new DropdownController((view as FindDesignView).select, new string[] { "风格", "房型", "面积", "房间" }, false, 42f);
            // Choosing an option refetches page 1, and clicking a header moves the tip marker and
            // opens that list.
            dropdownController.dropdownItemClick = FillCurScrollViewItem;
            dropdownController.dropdownClick = SelectAction;

            tipImagePos = new float[] { -184.25f, 61.6f, 283.7f, 512.4f };
            dropdownList = new List<ThirdLevel>[]
            {
                new List<ThirdLevel>(),new List<ThirdLevel>(),new List<ThirdLevel>(),new List<ThirdLevel>()
            };

            List<Style> styles = Singleton<DecorateMenuModel>.Instance.styles;
            List<ThirdLevel> list = dropdownList[0];
            ThirdLevel item = new ThirdLevel();
            // FillScrollViewItem finds no ㎡ in this entry's name, so the area range stays 0–0. For
            // rooms it checks the name, so that entry sends an empty room.
            item.Id = (-1);
            item.Name = ("全部");
            list.Add(item);
            for (int i = 0; i < styles.Count; i++)
            {
                List<ThirdLevel> list2 = dropdownList[0];
                item = new ThirdLevel();
                item.Id = (styles[i].Id);
                item.Name = (styles[i].Name);
                list2.Add(item);
            }

            string[] array = new string[]
            {
                "一居室",
                "二居室",
                "三居室",
                "四居室",
                "五居室"
            };
            List<ThirdLevel> list3 = dropdownList[1];
            item = new ThirdLevel();
            item.Id = (-1);
            item.Name = ("全部");
            list3.Add(item);
            for (int i = 0; i < array.Length; i++)
            {
                List<ThirdLevel> list4 = dropdownList[1];
                item = new ThirdLevel();
                // Room-count Ids follow position, 0 to 4, after the -1 entry.
                item.Id = (i);
                item.Name = (array[i]);
                list4.Add(item);
            }

            string[] array2 = new string[]
            {
                "50-80㎡",
                "80-100㎡",
                "100-130㎡",
                "130㎡以上"
            };
            List<ThirdLevel> list5 = dropdownList[2];
            item = new ThirdLevel();
            item.Id = (-1);
            item.Name = ("全部");
            list5.Add(item);
            for (int i = 0; i < array2.Length; i++)
            {
                List<ThirdLevel> list6 = dropdownList[2];
                item = new ThirdLevel();
                // The area text is parsed back into bounds later, so these names must keep the
                // number-dash-number-㎡ form.
                item.Id = (i);
                item.Name = (array2[i]);
                list6.Add(item);
            }

            List<RoomType> roomTypes = Singleton<DecorateMenuModel>.Instance.roomType;
            List<ThirdLevel> list7 = dropdownList[3];
            item = new ThirdLevel();
            item.Id = (-1);
            item.Name = ("全部");
            list7.Add(item);
            for (int i = 0; i < roomTypes.Count; i++)
            {
                List<ThirdLevel> list8 = dropdownList[3];
                item = new ThirdLevel();
                // The Id is the list position, not the RoomType's own Id.
                item.Id = (i);
                item.Name = (roomTypes[i].Name);
                list8.Add(item);
            }

            cacheTex = new List<string>();
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if(view != null)
        {
            scrollView.BeginChangePage -= BeginChangePage;
            // Adds the thumbnail release to the callback handed to base.DestroyView, so the
            // textures go with the view.
            UIUtility.CombineAction(ref callback, delegate
            {
                Singleton<RawImageManager>.Instance.DestroyTex(cacheTex.ToArray());
            });
            base.DestroyView(callback);
        }
    }

    private void SearchExecute(string keyword) {
        FillScrollViewItem(false, 1);
    }

    private void SearchExecute(GameObject go) {
        FillScrollViewItem(false, 1);
    }

    private void Back(GameObject go) {
        Singleton<UIManager>.Instance.BackUI(new object[0]);
    }

    private void FillCurScrollViewItem() {
        FillScrollViewItem(false, 1);
    }

    /// <summary>
    /// nextPage false replaces the current page and resets it to 1. nextPage true fills the
    /// scroller's next page with the given page number.
    /// </summary>
    private void FillScrollViewItem(bool nextPage,int page) {

        int styleid = dropdownController.selectArray[0];
        int roomType = dropdownController.selectArray[1];
        ThirdLevel measure = dropdownList[2].Find((ThirdLevel m) => m.Id == dropdownController.selectArray[2]);

        int start = 0, end = 0;
        if (measure != null) {
            // "50-80㎡" is cut at ㎡ to "50-80", giving 50 and 80. "130㎡以上" becomes "130", giving
            // 130 and end 0. Without ㎡, index is -1 and both stay 0.
            int index = measure.Name.IndexOf('㎡');
            if (index > 0) {
                string[] area = measure.Name.Remove(index).Split('-');
                if (area.Length == 1) {
                    start = int.Parse(area[0]);
                }
                else {
                    start = int.Parse(area[0]);
                    end = int.Parse(area[1]);
                }
            }
        }
        ThirdLevel room = dropdownList[3].Find((ThirdLevel m) => m.Id == dropdownController.selectArray[3]);
        string theRoom = string.Empty;
        // The room name is sent only for a real room, otherwise the empty string.
        if(room != null && room.Name != "全部") {
            theRoom = room.Name;
        }

        APIHelper.GetDesignWorks(0, styleid, start, end, roomType, theRoom
            , (view as FindDesignView).input.TextContent
            , page, designCount * 2, 0, (DesignWorks list, HTTPStatus status) => {
                // Only an OK response touches the page; other statuses leave it as it was.
                if (status == HTTPStatus.OK) {

                if (list.Count == 0)
                    (view as FindDesignView).noneResult.SetActive(true);
                else
                    (view as FindDesignView).noneResult.SetActive(false);

                // list.Count is the total number of matches, e.g. 25 with a page size of 8 gives 4
                // pages.
                scrollView.MaxPageCount = Mathf.CeilToInt(list.Count * 1F / scrollView.pageSize);
                if (nextPage) {
                    scrollView.FillNextPage(list.Items.Count);
                }
                else {
                    // A new search always shows from the first page.
                    scrollView.CurPageIndex = 1;
                    scrollView.FillCurPage(list.Items.Count);
                }

                FillDesigns(nextPage, list.Items);
            }
        });
    }

    public void SelectAction(int index) {
        RectTransform tipImageRect = (view as FindDesignView).tipimage;
        tipImageRect.anchoredPosition = new Vector2(tipImagePos[index], tipImageRect.anchoredPosition.y);
        dropdownController.SelectCallback(index, dropdownList[index]);
    }

    /// <summary>
    /// forward loads the page before the current one, otherwise the page after. Requests past page
    /// 1 or past MaxPageCount are dropped.
    /// </summary>
    private void BeginChangePage(bool forward) {
        dropdownController.ResetSelect();
        int index;
        if (forward) {
            index = scrollView.CurPageIndex - 1;
            if (index <= 0) {
                return;
            }
        }
        else {

            index = scrollView.CurPageIndex + 1;
            if (index > scrollView.MaxPageCount) {
                return;
            }
        }
        FillScrollViewItem(true, index);
    }

    private void FillDesigns(bool nextPage, List<DesignWork> list) {
        if (view != null && list != null && list.Count > 0) {
            // The lookup below relies on the page holding at least list.Count HouseItemView
            // children, which the fill calls in the callback size.
            HouseItemView[] ivs = new HouseItemView[list.Count];
            if (nextPage) {
                ivs = scrollView.NextPage.GetComponentsInChildren<HouseItemView>();
            }
            else {
                ivs = scrollView.CurPage.GetComponentsInChildren<HouseItemView>();
            }
            for (int i = 0; i < list.Count; i++) {
                ivs[i].FillData(RawImageFlag.Plan, list[i]);
                CacheTex(list[i].Thumb);
            }
        }
    }

    private void CacheTex(string url) {
        // Thumbnails the home page also shows (designWorkPic) are never added, so they are never
        // destroyed here.
        // A url shown again moves to the newest end.
        if (!Singleton<RichHomeModel>.Instance.designWorkPic.Contains(url)) {
            cacheTex.Remove(url);
            cacheTex.Add(url);
        }

        // Removes the oldest urls beyond cacheMax, leaving only the newest cacheMax.
        if (cacheTex.Count > cacheMax) {
            // With 40 tracked urls, the 4 oldest are released and removed, leaving 36.
            string[] str = new string[cacheTex.Count - cacheMax];
            for (int i = 0; i < str.Length; i++) {
                str[i] = cacheTex[i];
            }

            Singleton<RawImageManager>.Instance.DestroyTex(str);
            cacheTex.RemoveRange(0, str.Length);
        }
    }
}
