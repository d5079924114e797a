/*
 * Runs the estate page: it lists the estate's house layouts and the style filters, and shows the
 * matching design works in a vertical paged scroll view. SetView must run before PassValue, since
 * it builds the style buttons and sizes the grid. It also creates selectLayout, selectStyleId and
 * the texture cache that loads rely on. PassValue then fills in the estate's name and picture,
 * requests its layouts and clicks the first style button. Layout and style choices reload page 1,
 * BeginChangePage fetches the neighbouring pages, and shown thumbnails are tracked so that at most
 * 36 stay loaded until the view is destroyed.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 楼盘页面
/// </summary>
public class EstatesController : UIController
{
    Estate estate;
    List<Style> styles;
    int designCount = 0;
    const float designSpace = 20f;
    const float designItemWidth = 469f;

    /// <summary>
    /// 滚动视图控制
    /// </summary>
    ScrollViewPage scrollView;
    /// <summary>
    /// Layout filter: a new empty HouseLayout means no filter, and its Id goes into every design
    /// request.
    /// </summary>
    HouseLayout selectLayout;
    /// <summary>
    /// Style filter id; -1 stands for all styles.
    /// </summary>
    int selectStyleId;

    /// <summary>
    /// Thumbnail URLs loaded for the grid, oldest first; CacheTex and DestroyView release them.
    /// </summary>
    List<string> cacheTex;
    const int cacheMax = 6 * 6;

    public EstatesController() : base(UIType.EstatesView, UILayer.Forward, UIDepth.Forward) { }

    public override void PassValue(params object[] args)
    {
        if (view != null)
        {
            // args[0] must be the Estate to show.
            estate = (Estate)args[0];

            (view as EstatesView).titleText.text = estate.Name;
            (view as EstatesView).estateName.text = estate.Name;
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Plan, estate.Picture, (view as EstatesView).estateRawImage.rawImage, false, () => 
            {
                UIUtility.ImageResize((view as EstatesView).estateRawImage.rawImage);
            }, PlaceHolderType.X1x1);
            // Holding Right Control requests the personal layouts instead of the regular list;
            // both paths wire LayoutClick onto the newly built layout buttons.
            if (Input.GetKey(KeyCode.RightControl))
            {
                APIHelper.GetPersonalHouseLayouts(estate.Id, (list, s) =>
                {
                    if (s == HTTPStatus.Success)
                    {
                        (view as EstatesView).FillLayouts(list);
                        foreach (ToggleButton layout in (view as EstatesView).layoutGroup.childrens)
                        {
                            layout.ClickAction += LayoutClick;
                        }
                    }
                });
            }
            else
            {
                APIHelper.GetHouseLayouts(estate.Id, (list, s) =>
                {
                    if (s == HTTPStatus.Success)
                    {
                        (view as EstatesView).FillLayouts(list);
                        foreach (ToggleButton layout in (view as EstatesView).layoutGroup.childrens)
                        {
                            layout.ClickAction += LayoutClick;
                        }
                    }
                });
            }

            (view as EstatesView).styleGroup.childrens[0].OnClick();
        }
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as EstatesView).back.AddClickListener(Back);
            (view as EstatesView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            styles = Singleton<DecorateMenuModel>.Instance.styles;
            (view as EstatesView).FillStyle(styles);
            foreach (ToggleButton style in (view as EstatesView).styleGroup.childrens)
            {
                UIClickListener.Get(style.gameObject).ClickHandler += SelectStyle;
            }
            if (Singleton<UIManager>.Instance.uiRoot)
            {
                // Columns that fit the root width: 1920 gives (1920 - 469) / 489 = 2.97, truncated
                // to 2, plus 1 makes 3 columns. A page holds two rows, so 6 designs.
                designCount = (int)((Singleton<UIManager>.Instance.uiRoot.rect.width - designItemWidth) / (designItemWidth + designSpace)) + 1;
            }
            scrollView = (view as EstatesView).scrollViewPage;
            scrollView.BeginChangePage += BeginChangePage;
            scrollView.direction = Direction.Vertical;
            scrollView.constraintCount = designCount;
            scrollView.cellSize = new Vector2(designItemWidth, 423f);
            scrollView.Excute(designCount * 2);

            selectLayout = new HouseLayout();
            selectStyleId = -1;
            cacheTex = new List<string>();
        }
    }

    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            // Unsubscribes the page handler, then chains the release of every cached thumbnail
            // onto the callback before the base teardown.
            scrollView.BeginChangePage -= BeginChangePage;
            UIUtility.CombineAction(ref callback, () => 
            {
                Singleton<RawImageManager>.Instance.DestroyTex(cacheTex.ToArray());
            });
            base.DestroyView(callback);
        }
    }

    void Back(GameObject obj)
    {
        Singleton<UIManager>.Instance.BackUI();
    }

    void LayoutClick(GameObject go)
    {
        HouseLayout newLayout = go.GetComponent<LayoutItem>().layout;
        // Clicking the chosen plan again clears the plan filter with an empty plan, whose Id is 0;
        // the plan the list holds keeps its own Id.
        if (selectLayout == newLayout)
        {
            selectLayout = new HouseLayout();
        }
        else
        {
            selectLayout = newLayout;
        }
        
        FillScrollViewItem(false, 1);
    }

    void BeginChangePage(bool forward)
    {
        // forward goes back one page and stops at page 0, so nothing loads from page 1; otherwise
        // it goes ahead one page and stops past MaxPageCount.
        int nextPage = 0;
        if (forward)
        {
            nextPage = scrollView.CurPageIndex - 1;
            if (nextPage <= 0)
            {
                return;
            }
        }
        else
        {
            nextPage = scrollView.CurPageIndex + 1;
            if (nextPage > scrollView.MaxPageCount)
            {
                return;
            }
        }
        FillScrollViewItem(true, nextPage);
    }

    void FillScrollViewItem(bool nextPage, int page)
    {
        // Asks for the estate's designs filtered by style and layout, with a page size of
        // designCount * 2 and the other filters zero or empty.
        APIHelper.GetDesignWorks(estate.Id, selectStyleId, 0, 0, 0, string.Empty, string.Empty, page, designCount * 2, selectLayout.Id, (list, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                // list.Count is the total, so 13 results with a page size of 6 give 3 pages.
                scrollView.MaxPageCount = Mathf.CeilToInt(list.Count * 1f / scrollView.pageSize);
                if (nextPage)
                {
                    scrollView.FillNextPage(list.Items.Count);
                }
                else
                {
                    // A fresh query always restarts at page 1.
                    scrollView.CurPageIndex = 1;
                    scrollView.FillCurPage(list.Items.Count);
                }
                FillDesigns(nextPage, list.Items);
            }
        });
    }

    void FillDesigns(bool nextPage, List<DesignWork> list)
    {
        // Relies on FillNextPage or FillCurPage having just prepared list.Items.Count items on
        // that page; each item is filled and its thumbnail tracked.
        if (view != null && list != null && list.Count > 0)
        {
            HouseItemView[] houseViews = new HouseItemView[list.Count];
            if (nextPage)
            {
                houseViews = scrollView.NextPage.GetComponentsInChildren<HouseItemView>();
            }
            else
            {
                houseViews = scrollView.CurPage.GetComponentsInChildren<HouseItemView>();
            }

            for (int i = 0; i < list.Count; i++)
            {
                houseViews[i].FillData(RawImageFlag.Plan, list[i]);
                CacheTex(list[i].Thumb);
            }
        }
    }

    /// <summary>
    /// URLs listed in RichHomeModel.designWorkPic are not added to cacheTex, so this method does
    /// not release them.
    /// </summary>
    void CacheTex(string url)
    {
        // A url shown again moves to the newest end.
        if (!Singleton<RichHomeModel>.Instance.designWorkPic.Contains(url))
        {
            cacheTex.Remove(url);
            cacheTex.Add(url);
        }
        // Over the limit, the oldest cached textures beyond 36 are released and their URLs
        // dropped, so the newest 36 stay.
        if (cacheTex.Count > cacheMax)
        {
            // With 38 tracked URLs, the 2 oldest are released.
            string[] urls = new string[cacheTex.Count - cacheMax];
            for (int i = 0; i < urls.Length; i++)
            {
                urls[i] = cacheTex[i];
            }
            Singleton<RawImageManager>.Instance.DestroyTex(urls);
            cacheTex.RemoveRange(0, urls.Length);
        }
    }

    void SelectStyle(GameObject go)
    {
        // The style is matched by the button's label. The first button's label matches no style,
        // so it clears the filter to -1 and always reloads, while picking the current style again
        // does nothing.
        string styleName = go.GetComponentInChildren<Text>().text;

        Style style = styles.Find(s => s.Name == styleName);

        if (style != null)
        {
            if (selectStyleId != style.Id)
            {
                selectStyleId = style.Id;
                FillScrollViewItem(false, 1);
            }
        }
        else
        {
            selectStyleId = -1;
            FillScrollViewItem(false, 1);
        }
    }
}
