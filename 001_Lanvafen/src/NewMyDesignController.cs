/*
 * Drives the design list screen: it takes the filtered plans from PersonalModel, orders them,
 * indexes them by position in housePlanDict and hands counts to the view's scroll view, which
 * calls FillItem with a row index and a Transform. The filter values come from NewMyDesignView's
 * static fields, so every refill uses whatever the view last set. The first Refresh requests the
 * list from the server once, and later calls refilter the cached data. Copy and delete rebuild the
 * whole dictionary before updating the scroll view, so row indexes match the current ordering.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class NewMyDesignController : UIController
{
    private NewMyDesignView designView;

    private Dictionary<int, HousePlanInfo> housePlanDict = new Dictionary<int, HousePlanInfo>();

    public NewMyDesignController() : base(UIType.NewMyDesignView, UILayer.Forward, UIDepth.Forward)
    {
    }

    protected override void SetView()
    {
        if (view != null)
        {
            designView = view as NewMyDesignView;
            designView.back.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            designView.imageShow.AddClickListener(ImageClick);
            // The image view button starts hidden; ImageClick and HorizontalClick swap it with the
            // horizontal button.
            designView.imageShow.gameObject.SetActive(false);
            designView.horizontal.AddClickListener(HorizontalClick);
            designView.inputField.inputField.onValueChanged.AddListener(OnValueChange);
            designView.ChangListAction = OnChangList;
            designView.recycleBin.AddClickListener(RecycleBin);
            designView.newDesign.AddClickListener(NewDesign);
            // Static hooks on NewSingleDesignView point at this controller, so single design items
            // can refill the grid or list without holding a reference to it.
            NewSingleDesignView.DeleteDesign = FillImageGrid;
            NewSingleDesignView.StickUp = FillDesignInfo;
            designView.supScrollView.FillItem = FillItem;
            // Refresh runs last so the first fill happens after every handler is attached.
            Refresh();
        }
    }

    private void FillItem(int arg1, Transform tra)
    {
        var designView = tra.GetComponent<NewSingleDesignView>();
        // arg1 must be a key of housePlanDict; each fill builds keys 0 to Count-1 in display
        // order.
        designView.FillData(housePlanDict[arg1], DeleteOne, CopyOne);
    }

    private void CopyOne(int index)
    {
        // After a copy the list is rebuilt with the same filters; with isSort false the newest
        // ModifyTime comes first, as in OnChangList.
        housePlanDict = new Dictionary<int, HousePlanInfo>();
        var designLists = new List<HousePlanInfo>();
        Singleton<PersonalModel>.Instance.ScreenInfo(NewMyDesignView.designStyleId, NewMyDesignView.isSort, NewMyDesignView.designLimitId, designLists);
        if (!NewMyDesignView.isSort) designLists.Sort((x, y) => y.ModifyTime.CompareTo(x.ModifyTime));
        for (int i = 0; i < designLists.Count; i++)
        {
            housePlanDict.Add(i, designLists[i]);
        }
        // The scroll view is updated with the new count rather than filled again from the start.
        designView.supScrollView.UpdateCurScrollView(housePlanDict.Count, housePlanDict.Count);
    }

    private void DeleteOne(int index ,HousePlanInfo planeInfo)
    {
        housePlanDict = new Dictionary<int, HousePlanInfo>();
        var designLists = new List<HousePlanInfo>();
        Singleton<PersonalModel>.Instance.ScreenInfo(NewMyDesignView.designStyleId, NewMyDesignView.isSort, NewMyDesignView.designLimitId, designLists);
        if (!NewMyDesignView.isSort) designLists.Sort((x, y) => y.ModifyTime.CompareTo(x.ModifyTime));
        for (int i = 0; i < designLists.Count; i++)
        {
            housePlanDict.Add(i, designLists[i]);
        }
        // DelItem gets the removed row index and the new count, then the plan is passed to the
        // recycle bin model.
        designView.supScrollView.DelItem(index, designLists.Count);
        Singleton<NewRecycleBinModel>.Instance.AddDeleteInfo(planeInfo);
    }

    private void OnEnable()
    {
        OnChangList(NewMyDesignView.designStyleId, NewMyDesignView.isSort, NewMyDesignView.designLimitId);
        Debug.Log("onEnable");
    }

    public override void Refresh()
    {
        // The first call fetches from the server and fills when the reply arrives; the flag is
        // cleared as soon as the request is issued, so later calls refilter cached data even while
        // that reply is pending.
        if (Singleton<PersonalModel>.Instance.isFirstRequestDesignList)
        {
            Singleton<PersonalModel>.Instance.UpdateDesignList(list =>
            {
                OnChangList(NewMyDesignView.designStyleId, NewMyDesignView.isSort, NewMyDesignView.designLimitId);
            });
            Singleton<PersonalModel>.Instance.isFirstRequestDesignList = false;
        }
        else
        {
            OnChangList(NewMyDesignView.designStyleId, NewMyDesignView.isSort, NewMyDesignView.designLimitId);
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            designView.back.RemoveAllListenter();
            designView.imageShow.RemoveAllListenter();
            designView.horizontal.RemoveAllListenter();
            designView.inputField.inputField.onValueChanged.RemoveAllListeners();
            designView.ChangListAction -= OnChangList;
            designView.supScrollView.FillItem -= FillItem;
            base.DestroyView(callback);
        }
    }

    //更新designLists
    public void UpdateDesignList()
    {
        // Images named as empty clones are removed from the grid before the list is refilled.
        DestroyShow();
        OnChangList(NewMyDesignView.designStyleId, NewMyDesignView.isSort, NewMyDesignView.designLimitId);
    }

    public void UpdateThumb(string infoId)
    {

    }

    void NewDesign(GameObject go)
    {
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.PlanDesign);
        // A new plan is created only when the main view is not loaded or has no plans; otherwise
        // only the title tab is added.
        if (!Singleton<UIManager>.Instance.LoadedUI(UIType.MainView) ||
            Singleton<MainModel>.Instance.plans.Count == 0)

        {
            GlobalFunc.NewPlan(null, null, false);
        }
    }

    #region 数据操作

    /// <summary>
    /// Used as a FindIndex predicate; a plan counts as topped only when Topped equals 1.
    /// </summary>
    public bool FindToppedIndex(HousePlanInfo s) //判断数据集合中的置顶项
    {
        if (s.Topped == 1)
        {
            return true;
        }
        return false;
    }

    public void FillDesignInfo(List<HousePlanInfo> designLists)
    {
        // The no-data label shows for any empty list, including a search with no matches.
        if (designLists.Count == 0)
        {
            (view as NewMyDesignView).noDataText.gameObject.SetActive(true);
        }
        else
        {
            (view as NewMyDesignView).noDataText.gameObject.SetActive(false);
        }
        FillScrollItem(designLists);
    }

    private void FillScrollItem(List<HousePlanInfo> designLists)
    {
        housePlanDict = new Dictionary<int, HousePlanInfo>();
        for (int i = 0; i < designLists.Count; i++)
        {
            housePlanDict.Add(i, designLists[i]);
        }
        designView.supScrollView.FillCurScrollView(designLists.Count, designLists.Count);
    }

    private void FillImageGrid(List<HousePlanInfo> designList)
    {
        // Only the first topped plan moves to the front; index 0 needs no move and -1 means none.
        // Example: topped at 3 is inserted at 0, which shifts it to 4, so RemoveAt(4) drops the
        // old entry.
        var topIndex = designList.FindIndex(FindToppedIndex); //置顶
        if (topIndex > 0)
        {
            var top = designList[topIndex];
            designList.Insert(0, top);
            designList.RemoveAt(topIndex + 1);
        }
        var imageGrid = designView.imageGrid;
        // Pads the slot count to a multiple of 4: for 6 plans 6 % 4 = 2, so count = 6 + 2 = 8; 8
        // plans stay 8.
        var count = designList.Count % 4 > 0 ? designList.Count + (4 - designList.Count % 4) : designList.Count;
        UIUtility.CheckItem(count, designView.initImage.gameObject, imageGrid);
        for (int i = 0, to = count; i < to; i++) //设置图片
        {
            imageGrid.GetChild(i).gameObject.SetActive(true);
            if (designList.Count > i)
            {
                imageGrid.GetChild(i).GetComponent<NewSingleImageView>().FillData(designList[i]);
                imageGrid.GetChild(i).GetComponent<CanvasGroup>().alpha = 1;
                imageGrid.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            else
            {
                // Padding slots are renamed, made invisible and stop blocking raycasts, so they
                // fill out the last row without data.
                imageGrid.GetChild(i).name = "nullImage";
                imageGrid.GetChild(i).GetComponent<CanvasGroup>().alpha = 0;
                imageGrid.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = false;
            }

        }
    }

    public void ImageClick(GameObject go)
    {
        designView.horizontal.gameObject.SetActive(true);
        go.SetActive(false);
        designView.imageList.gameObject.SetActive(false);
    }

    public void HorizontalClick(GameObject go)
    {
        designView.imageShow.gameObject.SetActive(true);
        go.SetActive(false);
        designView.imageList.gameObject.SetActive(true);
    }

    public void OnValueChange(string s)
    {
        // Names match case-insensitively against the filtered list, and an empty string matches
        // every plan; results keep PersonalModel's order, without the time sort.
        List<HousePlanInfo> designlists = new List<HousePlanInfo>();
        Singleton<PersonalModel>.Instance.ScreenInfo(NewMyDesignView.designStyleId, NewMyDesignView.isSort, NewMyDesignView.designLimitId, designlists);

        s = s.ToLower();

        var result = new List<HousePlanInfo>();
        foreach (var item in designlists)
        {
            if (item.Name.ToLower().Contains(s))
            {
                result.Add(item);
            }
        }

        FillDesignInfo(result);
    }

    /// <summary>
    /// Both branches end in FillDesignInfo; the time-sort branch first sorts in place, and that
    /// same list is returned.
    /// </summary>
    public List<HousePlanInfo> OnChangList(int styleId, bool isSort, int accesslevel)
    {
        var designList = new List<HousePlanInfo>();
        Singleton<PersonalModel>.Instance.ScreenInfo(styleId, isSort, accesslevel, designList);
        if (!isSort)
        {
            TimeSortList(designList);
        }
        else
        {
            FillDesignInfo(designList);
        }
        return designList;
    }

    public void TimeSortList(List<HousePlanInfo> list)
    {
        // Comparing y with x sorts descending, so the newest ModifyTime is first.
        list.Sort((x, y) => y.ModifyTime.CompareTo(x.ModifyTime));
        FillDesignInfo(list);
    }

    #endregion

    #region 数据显示控制

    /// <summary>
    /// Grows or shrinks parent's children to count by cloning initObj or destroying from the end,
    /// treating a negative count as 0; both paths reset every child's CanvasGroup to visible and
    /// clickable, so each child needs one.
    /// </summary>
    public void CheckItem(int count, GameObject initObj, Transform parent)
    {
        if (count < 0)
        {
            count = 0;
        }
        if (parent.childCount < count)
        {
            for (var i = parent.childCount; i < count; i++)
            {
                var clone = UnityEngine.Object.Instantiate(initObj);
                clone.transform.SetParent(parent, false);
                clone.transform.localScale = Vector3.one;
            }
            for (int i = 0; i < parent.childCount; i++)
            {
                parent.GetChild(i).GetComponent<CanvasGroup>().alpha = 1;
                parent.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
        }
        else if (parent.childCount > count)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                parent.GetChild(i).GetComponent<CanvasGroup>().alpha = 1;
                parent.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            // Walks backward because DestroyImmediate lowers childCount at once, keeping the lower
            // indexes valid.
            for (var i = parent.childCount - 1; i >= count; i--)
            {
                UnityEngine.Object.DestroyImmediate(parent.GetChild(i).gameObject);
            }
        }

        for (var i = 0; i < parent.childCount; i++)
        {
            parent.GetChild(i).localScale = Vector3.one; //对象实例化时将大小初始化为（1,1,1）
        }
    }

    #endregion

    #region 按钮点击事件

    public void RecycleBin(GameObject go)
    {
        Singleton<MyDesignModel>.Instance.RecycelBin();
    }

    public void DestroyShow()
    {
        var imageGridTra = designView.imageGrid.transform;
        // Walks backward because DestroyImmediate removes each child right away; only children
        // named "InitEmpty(Clone)" are destroyed.
        for (int i = imageGridTra.childCount - 1; i >= 0; i--)
        {
            var child = imageGridTra.GetChild(i);
            if (child.name.Equals("InitEmpty(Clone)"))
            {
                UnityEngine.Object.DestroyImmediate(child.gameObject);
            }
        }
    }

    public void UpdateInfo()
    {
        // Unlike a later Refresh, this always requests the list from the server before refilling.
        Singleton<PersonalModel>.Instance.UpdateDesignList(list =>
        {
            OnChangList(NewMyDesignView.designStyleId, NewMyDesignView.isSort, NewMyDesignView.designLimitId);
        });
    }


    #endregion

}
