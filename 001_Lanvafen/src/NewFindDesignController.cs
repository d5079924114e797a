/*
 * Drives a design-work search screen: four drop boxes (style, house type, area, rooms) and a
 * keyword field set the filter fields, and a changed style, any other drop-box pick or a search
 * click calls FillSupScrollViewPage, which replaces DesignWorkDict and requests page 1 with 16
 * works per page. The scroll view then asks for later pages through BeginChangeScrollView, which
 * appends them under consecutive integer keys, and renders each slot through FillItems, which
 * looks the work up by slot index. DesignWorkDict is the state shared by the request callbacks and
 * the renderer, and its reference also tells which list a late page belongs to. SetView must run
 * first, since it sets the view reference, wires the callbacks and resets the filters before the
 * first load.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;
[UseUIPath("FindDesign/NewPrefab/NewFindDesignView")]
public class NewFindDesignController : UIController
{
    private NewFindDesignView newFindDesignView;

    private int styleId;
    private string rooms;
    private int minArea;
    private int maxArea;
    private int houseTypeId;

    /// <summary>
    /// Keys are slot indexes 0..Count-1; each fresh search swaps in a new dictionary instead of
    /// clearing this one.
    /// </summary>
    public Dictionary<int, DesignWork> DesignWorkDict = new Dictionary<int, DesignWork>();
    public NewFindDesignController() : base(UIType.NewFindDesignView, UILayer.Top, UIDepth.Forward)
    {
    }

    protected override void SetView()
    {
        DesignWorkDict = new Dictionary<int, DesignWork>();
        newFindDesignView = view as NewFindDesignView;

        FillStyleDropBox();
        FillHouseTypeDropBox();
        FillAreaDropBox();
        FillRoomsDropBox();
        FillScrollViewPage();

        newFindDesignView.searchBtn.onClick.AddListener(SearchBtnClick);
        newFindDesignView.close.AddClickListener(CloseBtnClick);

        // -1 for the ids and area bounds and an empty rooms string mean that filter is not
        // applied.
        styleId = -1;
        rooms = string.Empty;
        minArea = -1;
        maxArea = -1;
        houseTypeId = -1;
        FillSupScrollViewPage();

        newFindDesignView.supScrollView.BeginChangePage = BeginChangeScrollView;
        newFindDesignView.supScrollView.FillItem = FillItems;
    }



    /// <summary>
    /// obj is the slot index; a slot whose work has not arrived yet is left as it is.
    /// </summary>
    private void FillItems(int obj, Transform tra)
    {
        NewWorksView view = tra.GetComponent<NewWorksView>();
        if (DesignWorkDict.ContainsKey(obj))
        {
            view.FillData(RawImageFlag.Plan, DesignWorkDict[obj]);
        }
    }

    private void BeginChangeScrollView()
    {
        // A page that comes back after a filter change started a new list is dropped.
        var works = DesignWorkDict;
        // The keyword is read from the input field on every page request, so text typed after the
        // last search already narrows the next page.
        APIHelper.GetDesignWorks(0, styleId, minArea, maxArea, houseTypeId, rooms, newFindDesignView.searchInputField.text,
            newFindDesignView.supScrollView.CurPage, 16, -1, (list, status) =>
            {
                if (status == HTTPStatus.Ok && list.Count != 0 && works == DesignWorkDict)
                {
                    // Keys continue after the loaded ones: with 16 works held under keys 0–15, a
                    // second page of 16 goes under keys 16–31.
                    int count = DesignWorkDict.Count;
                    for (int i = 0; i < list.Items.Count; i++)
                    {
                        DesignWorkDict.Add(count + i, list.Items[i]);
                    }

                    newFindDesignView.supScrollView.CurCount = DesignWorkDict.Count;
                    newFindDesignView.supScrollView.AddNewInfo();
                }
            });
    }

    private void FillSupScrollViewPage()
    {
        // A new dictionary makes any page response still in flight fail the reference check in
        // BeginChangeScrollView.
        DesignWorkDict = new Dictionary<int, DesignWork>();
        newFindDesignView.supScrollView.CurPage = 1;
        APIHelper.GetDesignWorks(0, styleId, minArea, maxArea, 
            houseTypeId, rooms, 
            newFindDesignView.searchInputField.text, 
            newFindDesignView.supScrollView.CurPage , 16, -1,
            (list, status) =>
            {
                if (status == HTTPStatus.Ok)
                {
                    for (int i = 0; i < list.Items.Count; i++)
                    {
                        DesignWorkDict.Add(i, list.Items[i]);
                    }

                    // Both the list's Count and the number of works now held are passed to the
                    // scroll view.
                    newFindDesignView.supScrollView.FillCurScrollView(list.Count, DesignWorkDict.Count);
                }                
            });
    }

    private void CloseBtnClick(GameObject obj)
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.NewFindDesignView);
    }

    /// <summary>
    /// When view is null, base.DestroyView is not called, so callback is not passed on either.
    /// </summary>
    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            newFindDesignView.close.RemoveClickListener(CloseBtnClick);
            base.DestroyView(callback);
        }
    }

    /// <summary>
    /// The leading "全部" entry keeps the default id 0, and entry i of infos gets id i + 1.
    /// </summary>
    private List<DropBoxItemInfo> CreateDropBoxInfo(string [] infos )
    {
        List<DropBoxItemInfo> ret = new List<DropBoxItemInfo>();
        DropBoxItemInfo item = new DropBoxItemInfo();
        item.name = "全部";
        ret.Add(item);
        for (int i = 0; i < infos.Length; i++)
        {
            item = new DropBoxItemInfo();
            item.name = infos[i];
            item.id = i + 1;
            ret.Add(item);
        }

        return ret;
    }

    private void FillHouseTypeDropBox()
    {
        // CreateDropBoxInfo gives these ids 1 to 5 and HouseTypeName stores that id as it is, so
        // "三居室" sends houseTypeId 3.
        string [] houseTypes = new[] {"一居室", "二居室", "三居室", "四居室", "五居室"};
        newFindDesignView.houseTypeDropBox.SetMainToggleText("房型");
        var list = CreateDropBoxInfo(houseTypes);

        newFindDesignView.houseTypeDropBox.selectObjAction = HouseTypeName;
        newFindDesignView.houseTypeDropBox.FillItem(list);
    }

    private void FillAreaDropBox()
    {
        string [] areas = new[] {"50-80㎡", "80-100㎡", "100-130㎡", "130㎡以上"};
        newFindDesignView.areaDropBox.SetMainToggleText("面积");
        var list = CreateDropBoxInfo(areas);
        
        newFindDesignView.areaDropBox.selectObjAction = AreaName;
        newFindDesignView.areaDropBox.FillItem(list);
    }

    private void FillStyleDropBox()
    {
        newFindDesignView.styleDropBox.SetMainToggleText("类型");
        newFindDesignView.styleDropBox.selectObjAction = SelectName;
        var styles = Singleton<NewDecorateMenuModel>.Instance.styles;
        List<DropBoxItemInfo> list = new List<DropBoxItemInfo>();
        DropBoxItemInfo rst = new DropBoxItemInfo();
        rst.name = "全部";

        // -1 equals the initial styleId, so picking "全部" before any other style makes SelectName
        // return without reloading.
        rst.id = -1;
        list.Add(rst);
        for (int i = 0; i < styles.Count; i++)
        {
            rst = new DropBoxItemInfo();
            rst.name = styles[i].Name;
            rst.id = styles[i].Id;
            list.Add(rst);
        }
        
        newFindDesignView.styleDropBox.FillItem(list);
    }

    private void FillRoomsDropBox()
    {
        newFindDesignView.roomDropBox.SetMainToggleText("房间");
        var room = Singleton<NewDecorateMenuModel>.Instance.roomType;

        newFindDesignView.roomDropBox.selectObjAction = RoomName;
        List<DropBoxItemInfo> list = new List<DropBoxItemInfo>();
        DropBoxItemInfo rst = new DropBoxItemInfo();
        // This entry's id is left unset; RoomName treats id 0 as clearing the rooms filter.
        rst.name = "全部";

        list.Add(rst);
        for (int i = 0; i < room.Count; i++)
        {
            rst = new DropBoxItemInfo();
            rst.name = room[i].Name;
            rst.id = room[i].Id;
            list.Add(rst);
        }

        newFindDesignView.roomDropBox.FillItem(list);
    }

    private void FillScrollViewPage()
    {   
    }

    /// <summary>
    /// Child i of nextPage shows work i; the first NewWorksView found under each child, inactive
    /// ones included, gets the data.
    /// </summary>
    private void FillItem(Transform nextPage, DesignWorks designWorks)
    {
        for (int i = 0; i < designWorks.Items.Count; i++)
        {
            NewWorksView newWorksView =
                nextPage.GetChild(i).GetComponentsInChildren<NewWorksView>(true)[0];

            newWorksView.FillData(RawImageFlag.None, designWorks.Items[i]);            
        }        
    }

    private void SelectName(int arg1, string arg2)
    {
        // Picking the style already in use does not start a new request.
        if (styleId == arg1)
        {
            return;
        }

        styleId = arg1;
        FillSupScrollViewPage();
    }

    private void RoomName(int arg1, string arg2)
    {
        if (arg1 == 0)
        {
            rooms = string.Empty;
        }
        else
        {
            // The rooms filter carries the room's display name, not its id.
            rooms = arg2;
        }

        FillSupScrollViewPage();
        Debug.Log("开个");
    }

    private void AreaName(int arg1, string arg2)
    {
        // "80-100㎡" finds '㎡' at index 6, Remove gives "80-100", so min is 80 and max is 100;
        // "130㎡以上" gives "130", so min is 130 and max is -1 (no upper bound). If no '㎡' is found,
        // the old bounds stay but the list is still reloaded.
        if (arg1 != 0)
        {
            int index = arg2.IndexOf('㎡');
            if (index > 0)
            {
                string[] strs = arg2.Remove(index).Split('-');
                if (strs.Length == 1)
                {
                    minArea = int.Parse(strs[0]);
                    maxArea = -1;
                }
                else
                {
                    minArea = int.Parse(strs[0]);
                    maxArea = int.Parse(strs[1]);
                }
            }
        }
        else
        {
            minArea = -1;
            maxArea = -1;
        }

        FillSupScrollViewPage();
    }

    private void HouseTypeName(int arg1, string arg2)
    {
        // Unlike SelectName, there is no same-value check, so picking the current house type
        // reloads again.
        houseTypeId = arg1;
        FillSupScrollViewPage();
    }

    private void SearchBtnClick()
    {
        FillSupScrollViewPage();
    }
}
