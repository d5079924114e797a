/*
 * Shows the user's goods as a grid of cells and runs a selection mode for deleting several at
 * once. ShowMyGoods fetches the items, rebuilds one SingleGood cell per item and sizes the grid.
 * Each cell's click handler is swapped between a select-mode handler and a normal one as the
 * select bar is shown or cancelled. A cell counts as selected while its child named Mask is
 * active, and dicSelectedGoods mirrors those cells by goods ID so that OnDeleteButtonClick can
 * send their IDs and destroy them. A more-options popup links to tag and brand management and is
 * hidden again through a click handled by UIUtility.IsHitUI.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using DG.Tweening;

public class GoodsView : PersonalNextView
{
    public GameObject selectBar;
    public GameObject selectAllButton;
    public GameObject selectedAllButton;
    public GameObject deleteButton;
    public GameObject cancelButton;
    public GridLayoutGroup grid;
    public GameObject bottomBar;
    public GameObject selectButton;
    public GameObject addButton;
    public GameObject filterButton;
    public GameObject moreOptionButton;
    public GameObject popup;
    /// <summary>
    /// Selected cells keyed by their SingleGoods ID. The keys are what the delete request sends,
    /// and the values are the cells destroyed once it succeeds.
    /// </summary>
    private Dictionary<int, GameObject> dicSelectedGoods = new Dictionary<int, GameObject>();
    /// <summary>
    /// Local Y positions the select bar is tweened to when hidden and when shown; each slide lasts
    /// barMoveTime seconds.
    /// </summary>
    private float posOfselectBarWhenHided = -828;
    private float posOfSelectBarWhenShowed = -704.09f;
    private float barMoveTime = 0.2f;

    protected override void WhenAwake()
    {
        base.WhenAwake();

    }

    protected override void WhenStart()
    {
        base.WhenStart();
        // The two all-select buttons swap with each other. Clicking selectAllButton marks every
        // cell and shows selectedAllButton in its place; clicking selectedAllButton clears the
        // selection and swaps them back.
        UIClickListener.Get(selectAllButton).ClickHandler = OnUncheckAllSelectButtonClick;
        UIClickListener.Get(selectedAllButton).ClickHandler = OnCheckAllSelectButtonClick;
        UIClickListener.Get(deleteButton).ClickHandler = OnDeleteButtonClick;
        UIClickListener.Get(selectButton).ClickHandler = OnSelectButtonClick;
        UIClickListener.Get(addButton).ClickHandler = OnAddButtonClick;
        UIClickListener.Get(filterButton).ClickHandler = OnFilterButtonClick;
        UIClickListener.Get(moreOptionButton).ClickHandler = OnMoreOptionButtonClick;
        UIClickListener.Get(cancelButton).ClickHandler = OnCancelButtonClick;
    }

    void OnEnable()
    {
        // Runs on every enable; the grid's existing cells are replaced once the goods arrive.
        ShowMyGoods();
    }

    void Update()
    {
        // Only checked while the popup is open, and only on the frame the left button goes down.
        if (popup.activeSelf && Input.GetMouseButtonDown(0))//退出隐藏弹出窗口
        {
            UIUtility.IsHitUI(popup.transform, null, () =>
            {
                popup.SetActive(false);
            });
        }
    }

    /// <summary>
    /// 设置物体为选中状态
    /// </summary>
    /// <param name="go"></param>
    void OnUncheckAllSelectButtonClick(GameObject go)
    {
        ShowBtnAllSelectedStatus();
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            // Only unmasked cells are changed. The ContainsKey check keeps an ID that is already
            // recorded from making Add throw a duplicate-key exception.
            if (!grid.transform.GetChild(i).Find("Mask").gameObject.activeSelf)
            {
                grid.transform.GetChild(i).Find("Mask").gameObject.SetActive(true);
                if (!dicSelectedGoods.ContainsKey(grid.transform.GetChild(i).GetComponent<SingleGoods>().ID))
                {
                    dicSelectedGoods.Add(grid.transform.GetChild(i).GetComponent<SingleGoods>().ID, grid.transform.GetChild(i).gameObject);
                }
            }
        }
    }

    /// <summary>
    /// 设置物体为未选中状态
    /// </summary>
    /// <param name="go"></param>
    void OnCheckAllSelectButtonClick(GameObject go)
    {
        ShowBtnAllSelectingStatus();
        // Clearing the whole dictionary matches unmasking every cell below, so no cell stays
        // recorded as selected.
        dicSelectedGoods.Clear();

        for (int i = 0; i < grid.transform.childCount; i++)
        {
            if (grid.transform.GetChild(i).Find("Mask").gameObject.activeSelf)
            {
                grid.transform.GetChild(i).Find("Mask").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 删除选中物品
    /// </summary>
    /// <param name="go"></param>
    void OnDeleteButtonClick(GameObject go)
    {
        // With nothing selected, no confirmation box appears and no request is sent.
        if (dicSelectedGoods.Count == 0)
        {
            return;
        }

        // Joins the selected IDs with underscores and leaves no trailing separator. For example,
        // IDs 3, 7 and 9 give "3_7_9", in the dictionary's enumeration order.
        string ids = string.Empty;
        int index = 0;
        foreach (KeyValuePair<int, GameObject> pair in dicSelectedGoods)
        {
            if (index != dicSelectedGoods.Count - 1)
            {
                ids += pair.Key.ToString() + "_";
            }
            else
            {
                ids += pair.Key.ToString();
            }
            index++;
        }

        MessageBoxView.DisplayWithContent("提示", "是否删除选中的物品？", "确定", null, "取消", delegate
        {
            APIHelper.DeleteGoods(ids, (Empty result, HTTPStatus status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    ShowBtnAllSelectingStatus();

                    // The cells are destroyed and the grid resized before the dictionary is
                    // cleared, because both steps read it.
                    foreach (GameObject go2 in dicSelectedGoods.Values)
                    {
                        Destroy(go2);
                    }
                    // Destroy takes effect at the end of the frame, so childCount still includes
                    // the doomed cells here. Subtracting the selected count gives the remaining
                    // total: 10 cells minus 3 selected sizes the grid for 7.
                    AdjustGridSize(grid.transform.childCount - dicSelectedGoods.Count);
                    dicSelectedGoods.Clear();
                }
            });
        }, null, null);
    }

    /// <summary>
    /// 点击选择模式
    /// </summary>
    /// <param name="go"></param>
    void OnSelectButtonClick(GameObject go)
    {
        // Select mode replaces the bottom bar with the select bar, resets the all-select pair to
        // its unselected look and slides the bar up into view.
        bottomBar.SetActive(false);

        selectBar.SetActive(true);
        ShowBtnAllSelectingStatus();

        
            selectBar.transform.DOLocalMoveY(posOfSelectBarWhenShowed, barMoveTime).Play();

        // Every current cell is rebound to the select-mode handler. Cells created later by
        // ShowMyGoods get the normal handler instead.
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            UIClickListener.Get(grid.transform.GetChild(i).gameObject).ClickHandler = OnGoodClickOfSelectMode;
        }
    }

    /// <summary>
    /// 物品添加向导
    /// </summary>
    /// <param name="go"></param>
    void OnAddButtonClick(GameObject go)
    {

    }

    /// <summary>
    /// 物品筛选
    /// </summary>
    /// <param name="go"></param>
    void OnFilterButtonClick(GameObject go)
    {

    }

    /// <summary>
    /// 更多选项菜单
    /// </summary>
    /// <param name="go"></param>
    void OnMoreOptionButtonClick(GameObject go)
    {
        // The handlers for the popup's two buttons are found by child name and reassigned on each
        // opening.
        popup.SetActive(true);
        UIClickListener.Get(popup.transform.Find("BrandManagerButton").gameObject).ClickHandler = OnBrandManagerButtonClick;
        UIClickListener.Get(popup.transform.Find("TagManagerButton").gameObject).ClickHandler = OnTagManagerButtonClick;
    }

    /// <summary>
    /// 跳转至标签管理页面
    /// </summary>
    /// <param name="go"></param>
    void OnTagManagerButtonClick(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.TagManagerView);
    }

    /// <summary>
    /// 跳转至品牌管理页面
    /// </summary>
    /// <param name="go"></param>
    void OnBrandManagerButtonClick(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.BrandManagerView);
    }

    /// <summary>
    /// 选中模式下系列物品按钮
    /// </summary>
    /// <param name="go"></param>
    void OnGoodClickOfSelectMode(GameObject go)
    {
        // Toggles a single cell. The Mask state decides whether the ID is removed or added, and
        // the all-select pair is then updated to match.
        GameObject goodsMask = go.transform.Find("Mask").gameObject;
        int currentID = go.GetComponent<SingleGoods>().ID;

        if (goodsMask.activeSelf)
        {
            if (dicSelectedGoods.ContainsKey(currentID))
            {
                dicSelectedGoods.Remove(currentID);
            }
            goodsMask.SetActive(false);
            ShowBtnAllSelectingStatus();
        }
        else
        {
            if (!dicSelectedGoods.ContainsKey(currentID))
            {
                dicSelectedGoods.Add(currentID, go);
            }
            goodsMask.SetActive(true);

            // The all-selected look appears only when every cell in the grid has an active Mask. A
            // single unmasked cell keeps the select-all button showing.
            bool bIsAllGoodsSelected = true;
            for (int i = 0; i < grid.transform.childCount; i++)
            {
                if (!grid.transform.GetChild(i).Find("Mask").gameObject.activeSelf)
                {
                    bIsAllGoodsSelected = false;
                    break;
                }
            }

            if (bIsAllGoodsSelected)
            {
                ShowBtnAllSelectedStatus();
            }
            else
            {
                ShowBtnAllSelectingStatus();
            }
        }
    }

    /// <summary>
    /// 非选中模式下物品按钮
    /// </summary>
    /// <param name="go"></param>
    void OnGoodClickOfNonSelectMode(GameObject go)
    {
    }

    /// <summary>
    /// 跳出选中模式
    /// </summary>
    /// <param name="go"></param>
    void OnCancelButtonClick(GameObject go)
    {
        //所有物品由选中状态变为非选中状态
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            if (grid.transform.GetChild(i).Find("Mask").gameObject.activeSelf)
            {
                grid.transform.GetChild(i).Find("Mask").gameObject.SetActive(false);
            }
        }


        // The bottom bar returns and the select bar is deactivated only after the slide-down tween
        // completes, so the bar stays visible while it moves.
        selectBar.transform.DOLocalMoveY(posOfselectBarWhenHided, barMoveTime).Play().OnComplete(() =>
        {
            bottomBar.SetActive(true);
            selectBar.SetActive(false);
            ShowBtnAllSelectingStatus();
        });

        // The selection is dropped immediately, without waiting for the tween to finish.
        dicSelectedGoods.Clear();

        //物品点击非选中模式
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            UIClickListener.Get(grid.transform.GetChild(i).gameObject).ClickHandler = OnGoodClickOfNonSelectMode;
        }
    }

    void ShowMyGoods()
    {
        APIHelper.GetGoodsItems(-1, -1, -1, 1, 12, string.Empty, -1, -1, -1, 1, -1, (GoodsItems result, HTTPStatus status) =>
        {
            // DoWaiting is called before the status is checked, so it runs on a failed request
            // too.
            APIHelper.DoWaiting();
            if (status == HTTPStatus.OK)
            {
                // Old cells and the selection are cleared only on success, so a failed request
                // leaves the current grid as it was.
                DestroyAllChild();
                dicSelectedGoods.Clear();
                for (int i = 0; i < result.Items.Count; i++)
                {
                    // Each cell is loaded from Resources and tagged with its goods ID. It is
                    // parented without keeping its world position, then filled with the item's
                    // name and thumbnail.
                    GameObject went = Instantiate(Resources.Load("UI/Prefabs/SingleGood")) as GameObject;
                    went.GetComponent<SingleGoods>().ID = result.Items[i].Id;
                    went.transform.SetParent(grid.transform, false);
                    went.transform.Find("TitleBg/Text").GetComponent<Text>().text = result.Items[i].Name;
                    MJTextureLoader loader = new MJTextureLoader();
                    RawImage image = went.transform.Find("GoodImage").GetComponent<RawImage>();
                    // The indexer's return value is assigned right away, and the callback assigns
                    // the texture t it receives later. The image path is the configured picture
                    // path followed by the item's thumb.
                    image.texture = loader[ConfigHelper.WebConfig.PicturePath + result.Items[i].Thumb, t => { image.texture = t; }];
                    UIClickListener.Get(went).ClickHandler = OnGoodClickOfNonSelectMode;
                }
                // The item count is passed instead of childCount because cells removed by
                // DestroyAllChild remain children until the frame ends.
                AdjustGridSize(result.Items.Count);
            }
        });
    }

    void AdjustGridSize()
    {
        int count = grid.transform.childCount;
        // Uses the same sizing as the overload below, but counts the grid's children directly.
        int height = ((count % 4) > 0) ? (count / 4 + 1) : (count / 4);

        float width = 1796;
        float gridBackgroudHeight = 458 * height;
        grid.GetComponent<RectTransform>().sizeDelta = new Vector2(width, gridBackgroudHeight);
    }

    void AdjustGridSize(int childCount)
    {
        // Rows hold four cells, rounded up. For example, 9 cells give 9/4 = 2 rows plus 1 for the
        // remainder, so 3 rows and a height of 458 * 3 = 1374 at width 1796.
        int height = ((childCount % 4) > 0) ? (childCount / 4 + 1) : (childCount / 4);

        float width = 1796;
        float gridBackgroudHeight = 458 * height;
        grid.GetComponent<RectTransform>().sizeDelta = new Vector2(width, gridBackgroudHeight);
    }

    void DestroyAllChild()
    {
        // Destroy is deferred, so the children stay in place during the loop and indexing by i
        // still reaches each one.
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            Destroy(grid.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Unselected look: only selectAllButton is visible.
    /// </summary>
    void ShowBtnAllSelectingStatus()
    {
        selectAllButton.SetActive(true);
        selectedAllButton.SetActive(false);
    }

    void ShowBtnAllSelectedStatus()
    {
        selectedAllButton.SetActive(true);
        selectAllButton.SetActive(false);
    }
}
