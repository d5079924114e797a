/*
 * Drives the estate search view: a city choice, a search box with suggestions, a row of at most
 * six hot estates, and a scroll list of house layouts for the selected estate. The model's
 * selectEstatesID is the shared state; -1 means no estate is selected and stops the layout list
 * from loading. Choosing a city clears the selection and loads the first 12 estates of that city.
 * The callback fills the hot row and the suggestions, selects the first estate and loads its
 * layouts. Clicking a suggestion or a hot estate changes the selection and reloads the layouts.
 * Typing only refreshes the suggestions.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// 左侧小区搜索
/// </summary>
public class NewEstatesController : UIController
{
    private NewEstatesView newEstatesView;

    public NewEstatesController() : base(UIType.NewEstatesView, UILayer.Top, UIDepth.Forward) { }

    protected override void SetView()
    {
        base.SetView();
        newEstatesView = view as NewEstatesView;
        // Starts with no estate selected, so FillSupScrollView does nothing until an estate is
        // picked.
        Singleton<NewEstatesModel>.Instance.selectEstatesID = -1;
        //输入框值变化
        newEstatesView.inputField.onValueChanged.AddListener(ChangeInputValue);

        UIClickListener.Get(newEstatesView.inputField.gameObject).ClickHandler = InputFileClick;

        newEstatesView.close.AddClickListener(CloseClick);

        // Delegates run in subscription order, so the button's label is set before GetCityID loads
        // the city. The Invoke below does both at once, using the configured location or its
        // default.
        newEstatesView.selectAreaBtn.SelectAction += newEstatesView.selectAreaBtn.SetContent;
        newEstatesView.selectAreaBtn.SelectAction += GetCityID;
        var name = ConfigHelper.GetConfigValue("LocationAddress", "全国");

        newEstatesView.selectAreaBtn.SelectAction.Invoke(name);

        //supScrollView自定义事件
        newEstatesView.supScrollView.FillItem = FillItem;
    }

    /// <summary>
    /// 填充ScrollView
    /// </summary>
    private void FillSupScrollView()
    {
        // -1 means no estate is selected, so no request is made.
        if (Singleton<NewEstatesModel>.Instance.selectEstatesID == -1)
        {
            return;
        }
        APIHelper.GetHouseLayouts(Singleton<NewEstatesModel>.Instance.selectEstatesID, (list, status)=>
        {
            if (status == HTTPStatus.OK)
            {
                // The old thumbnails are released while the old dictionary is still in place, and
                // only then is the dictionary replaced. Keys are list positions 0..Count-1, so
                // FillItem's index maps straight to a layout.
                Singleton<NewEstatesModel>.Instance.ReleaseTexture();
                Singleton<NewEstatesModel>.Instance.houseLayoutDic = new Dictionary<int, HouseLayout>();
                for (int i = 0; i < list.Count; i++)
                {
                    Singleton<NewEstatesModel>.Instance.houseLayoutDic.Add(i, list[i]);                   
                }
                newEstatesView.supScrollView.FillCurScrollView(list.Count, list.Count);
            }
        });
    }

    /// <summary>
    /// 填充数据
    /// </summary>
    /// <param name="index"></param>
    /// <param name="tra"></param>
    private void FillItem(int index, Transform tra)
    {
        LayoutItemView info = tra.GetComponent<LayoutItemView>();
        // An index with no layout leaves the item as it was.
        if (Singleton<NewEstatesModel>.Instance.houseLayoutDic.ContainsKey(index))
        {
            info.FillItem(Singleton<NewEstatesModel>.Instance.houseLayoutDic[index], index, Singleton<NewEstatesModel>.Instance.selectEstatesID);
        }      

    }

    private void GetCityID(string obj)
    {
        // SetCity keeps the current city for an unknown name, so the estates below are fetched for
        // the previous city, or for id -1 at first.
        Singleton<NewEstatesModel>.Instance.SetCity(obj);
        // The arguments only reach the debug log; the city comes from the model set above.
        SelectCityInfo(0, string.Empty);
    }

    private void CloseClick(GameObject obj)
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.NewEstatesView);
    }

    public override void DestroyView(Action callback = null)
    {
        // The base is called only when a view exists.
        if (view != null)
        {
            base.DestroyView(callback);
        }
    }

    private void SelectCityInfo(int arg1,string arg2)
    {
        Debug.Log("ID：" + arg1);
        //取消以前选择的estates
        Singleton<NewEstatesModel>.Instance.selectEstatesID = -1;
        // The estate fetch is asynchronous, so the FillSupScrollView right after it finds -1 and
        // returns. Layouts load later, when FillHotFloor selects the first estate.
        FillEstatesScrollerItem();
        FillSupScrollView();
    }

    /// <summary>
    /// 像搜索框点击添加估计列表
    /// </summary>
    /// <param name="obj"></param>
    private void InputFileClick(GameObject obj)
    {
        newEstatesView.estateItemGroups.gameObject.SetActive(true);
    }

    /// <summary>
    /// 值改变
    /// </summary>
    /// <param name="arg0"></param>
    private void ChangeInputValue(string arg0)
    {
        // Asks for page 1 of up to 12 matching estates in the current city. Only the suggestions
        // are refreshed; the selection is not changed.
        Singleton<NewEstatesModel>.Instance.curSearchName = arg0;
        APIHelper.GetEstates(Singleton<NewEstatesModel>.Instance.curCity.Id, arg0, 1, 12, (estates, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                FillEstateItem(estates);

            }
        });
    }

    /// <summary>
    /// 填充HotFloor与estateItem
    /// </summary>
    private void FillEstatesScrollerItem()
    {
        // An empty search text asks for the city's first 12 estates.
        APIHelper.GetEstates(Singleton<NewEstatesModel>.Instance.curCity.Id, string.Empty, 1, 12, (estates, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                FillHotFloor(estates.Items);
                FillEstateItem(estates);
            }
        });
    }

    private void FillEstateItem(Estates estates)
    {
        // Every slot is hidden first, so slots left over from a longer earlier result don't stay
        // visible.
        for (int i = 0; i < newEstatesView.estateItems.Length; i++)
        {
            newEstatesView.estateItems[i].gameObject.SetActive(false);
        }

        // With no results, the first slot shows a placeholder text and loses its click listeners,
        // so it cannot select anything.
        if (estates.Items.Count == 0)
        {
            newEstatesView.estateItems[0].transform.Find("Name").GetComponent<Text>().text = "无";
            UIClickListener.Get(newEstatesView.estateItems[0].gameObject).RemoveAllListenter();
            newEstatesView.estateItems[0].transform.gameObject.SetActive(true);
            return;
        }
        int length = 0;
        // The shown count is the smaller of results and slots; for example, 12 results and 8 slots
        // show 8.
        if (estates.Items.Count > newEstatesView.estateItems.Length)
        {
            length = newEstatesView.estateItems.Length;
        }
        else
        {
            length = estates.Items.Count;
        }
        for (int i = 0; i < length; i++)
        {
            newEstatesView.estateItems[i].id = estates.Items[i].Id;
            // This sets the Unity object name, not estateName. ItemClick puts this name into the
            // input field last.
            newEstatesView.estateItems[i].name = estates.Items[i].Name;
            newEstatesView.estateItems[i].transform.Find("Name").GetComponent<Text>().text = estates.Items[i].Name;
            newEstatesView.estateItems[i].gameObject.SetActive(true);
            // Clicking a slot goes to ItemClick.
            UIClickListener.Get(newEstatesView.estateItems[i].gameObject).ClickHandler = ItemClick;
            Debug.Log(newEstatesView.estateItems[i].name + "名字");
        }
    }

    private void FillHotFloor(List<Estate> Items)
    {
        // The earlier hot entries are destroyed before the new ones are made; Destroy takes effect
        // at the end of the frame.
        foreach (Transform item in newEstatesView.floorItem.transform)
        {
            GameObject.Destroy(item.gameObject);
        }
        // At most six hot estates: 10 items give 6, and 4 items give 4.
        int length = 6;
        if (Items.Count < 6)
        {
            length = Items.Count;
        }
        for (int i = 0; i < length; i++)
        {
            // hotGame is a template copied under floorItem. Each copy keeps its estate id in its
            // HotFloor component for HotFloorClick.
            GameObject go = GameObject.Instantiate(newEstatesView.hotGame, newEstatesView.floorItem.transform);
            go.GetComponent<Text>().text = Items[i].Name;
            go.GetComponent<HotFloor>().estatesID = Items[i].Id;
            UIClickListener.Get(go).ClickHandler = HotFloorClick;         
            go.SetActive(true);
        }

        // The first estate becomes the selection, so its layouts load at once. With no estates the
        // selection stays -1 and the call below returns.
        if (Items.Count != 0)
        {
            Singleton<NewEstatesModel>.Instance.selectEstatesID = Items[0].Id;
        }

        FillSupScrollView();
    }

    private void HotFloorClick(GameObject obj)
    {
        Singleton<NewEstatesModel>.Instance.selectEstatesID = obj.GetComponent<HotFloor>().estatesID;
        FillSupScrollView();
    }

    /// <summary>
    /// Fills a page's children with names, ids and click handlers. The page needs at least as many
    /// children as there are items, since GetChild is indexed by item.
    /// </summary>
    private void LoadEstatesItemText(Transform curPage, List<Estate> Items)
    {
        for (var i = 0; i < Items.Count; ++i)
        {
            var label = curPage.GetChild(i).Find("Name").GetComponent<Text>();
            label.text = Items[i].Name;
            var info = curPage.GetChild(i).GetComponent<EstateItemInfo>();
            info.id = Items[i].Id;
            info.estateName = Items[i].Name;
            UIClickListener.Get(curPage.GetChild(i).gameObject).ClickHandler = ItemClick;
        }
    }

    /// <summary>
    /// 搜索条目单击
    /// </summary>
    /// <param name="obj"></param>
    private void ItemClick(GameObject obj)
    {
        var info = obj.GetComponent<EstateItemInfo>();
        newEstatesView.inputField.text = info.estateName;
        // Hides the suggestions, selects the estate and reloads its layouts.
        newEstatesView.estateItemGroups.gameObject.SetActive(false);
        Singleton<NewEstatesModel>.Instance.selectEstatesID = info.id;
        // Setting the text fires onValueChanged when the text changes, so ChangeInputValue also
        // runs a new suggestion search for this name.
        newEstatesView.inputField.text = info.name;
        FillSupScrollView();
    }
}
