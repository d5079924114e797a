/*
 * Lists design works for one house layout within an estate: PassValue receives the HouseLayout and
 * estate id and loads page 1, while SetView wires a style drop box, a search button and the paging
 * scroll view. State lives in the NewLayoutWorksModel singleton: the selected style id, the search
 * keyword and the dictionary of loaded works keyed by slot index, which FillItems reads when a
 * slot is rendered. Style picks and search clicks refill from page 1, and BeginChangeScrollView
 * appends later pages. FillScrollerItem's callback uses newLayoutWorksView, so SetView must have
 * set it before that response arrives.
 */
using System;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using Style = Lanvafen.MelvoVio.Models.Style;

[UseUIPath("Personal/NewPrefab/NewLayoutWorksView")]
public class NewLayoutWorksController : UIController
{
    private NewLayoutWorksView newLayoutWorksView;
    private HouseLayout houseLayout;
    private int estatesID;

    public NewLayoutWorksController() : base(UIType.NewLayoutWorksView, UILayer.Top, UIDepth.Forward)
    {
    }

    public override void PassValue(params object[] args)
    {
        // args[0] must be a HouseLayout, since houseLayout.Id is read in every request; args[1]
        // may be any object whose text parses as an int, such as "42" or a boxed 42.
        houseLayout = args[0] as HouseLayout;
        estatesID = int.Parse(args[1].ToString());

        FillScrollerItem();
    }
 
    protected override void SetView()
    {
        newLayoutWorksView = view as NewLayoutWorksView;
        FillDropBoxItem();

        newLayoutWorksView.dropBox.SetMainToggleText("类型");
        newLayoutWorksView.dropBox.selectObjAction = SelectableClick;

        newLayoutWorksView.searchBtn.onClick.AddListener(SearchClick);
        newLayoutWorksView.closeBtn.AddClickListener(CloseBtnClick);

        newLayoutWorksView.supScrollView.BeginChangePage = BeginChangeScrollView;
        newLayoutWorksView.supScrollView.FillItem = FillItems;
    }

    /// <summary>
    /// index is the slot position and matches the dictionary keys the loaders assign.
    /// </summary>
    private void FillItems(int index ,Transform tra)
    {
        NewWorksView view = tra.GetComponent<NewWorksView>();
        if (Singleton<NewLayoutWorksModel>.Instance.designWorKDict.ContainsKey(index))
        {
            view.FillData(RawImageFlag.Plan, Singleton<NewLayoutWorksModel>.Instance.designWorKDict[index]);
        }
    }

    private void BeginChangeScrollView()
    {
        // The area, house type and rooms values are fixed at 0 or empty here. Only the style, the
        // kept search keyword and the house layout narrow the results. A page that comes back after
        // the list was filled anew is dropped.
        var works = Singleton<NewLayoutWorksModel>.Instance.designWorKDict;
        APIHelper.GetDesignWorks(estatesID, Singleton<NewLayoutWorksModel>.Instance.selectId, 0, 0, 0, 
            string.Empty, Singleton<NewLayoutWorksModel>.Instance.searchName, 
            newLayoutWorksView.supScrollView.CurPage, 16, houseLayout.Id, (list, status) =>
            {   
                if (status == HTTPStatus.Ok && list.Count != 0 && works == Singleton<NewLayoutWorksModel>.Instance.designWorKDict)
                {
                    // New works go after the existing keys: with keys 0–15 held, the next 16 go
                    // under 16–31.
                    int count = Singleton<NewLayoutWorksModel>.Instance.designWorKDict.Count;
                    for (int i = 0; i < list.Items.Count; i++)
                    {
                        Singleton<NewLayoutWorksModel>.Instance.designWorKDict.Add(count + i, list.Items[i]);
                    }

                    newLayoutWorksView.supScrollView.CurCount = Singleton<NewLayoutWorksModel>.Instance.designWorKDict.Count;
                    newLayoutWorksView.supScrollView.AddNewInfo();
                }
            });

    }

    private void CloseBtnClick(GameObject obj)
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.NewLayoutWorksView);
    }

    private void SearchClick()
    {
        string searchName = newLayoutWorksView.searchInputField.text;
        // The keyword is kept in the model, so later pages reuse it even if the field is edited
        // without pressing search.
        Singleton<NewLayoutWorksModel>.Instance.searchName = searchName;
        FillScrollerItem();
    }

    private void SelectableClick(int arg1, string arg2)
    {
        // There is no same-value check, so reselecting the current style reloads the list.
        Singleton<NewLayoutWorksModel>.Instance.selectId = arg1;
        FillScrollerItem();
    }

    private void FillScrollerItem()
    {
        APIHelper.GetDesignWorks(estatesID, Singleton<NewLayoutWorksModel>.Instance.selectId, 0, 0, 0,
            string.Empty, Singleton<NewLayoutWorksModel>.Instance.searchName, 
            1, 16, houseLayout.Id, 
            (list, status) =>
            {
                if (status == HTTPStatus.Ok)
                {
                    // Old thumbnails are destroyed before the dictionary is replaced, and the new
                    // dictionary makes pending page responses stale; on a failed response the
                    // previous list and textures stay.
                    Singleton<NewLayoutWorksModel>.Instance.ReleaseTexture();
                    Singleton<NewLayoutWorksModel>.Instance.designWorKDict =
                        new System.Collections.Generic.Dictionary<int, DesignWork>();
                    for (int i = 0; i < list.Items.Count; i++)
                    {
                        Singleton<NewLayoutWorksModel>.Instance.designWorKDict.Add(i, list.Items[i]);
                    }

                    newLayoutWorksView.supScrollView.FillCurScrollView(list.Count,
                        Singleton<NewLayoutWorksModel>.Instance.designWorKDict.Count);
                }
            });
    }

    private void FillDropBoxItem()
    {
        //创建第一项
        System.Collections.Generic.List<DropBoxItemInfo> items =
            new System.Collections.Generic.List<DropBoxItemInfo>();
        DropBoxItemInfo firstItem = new DropBoxItemInfo();
        // -1 matches the selectId that NewLayoutWorksModel.Init sets, so "全部" is the unfiltered
        // state.
        firstItem.id = -1;
        firstItem.name = "全部";
        items.Add(firstItem);


        for (int i = 0; i < Singleton<NewDecorateMenuModel>.Instance.styles.Count; i++)
        {
            Style style = Singleton<NewDecorateMenuModel>.Instance.styles[i];
            DropBoxItemInfo name = new DropBoxItemInfo();
            name.id = style.Id;
            name.name = style.Name;
            items.Add(name);
        }

        newLayoutWorksView.dropBox.FillItem(items);
    }
}
