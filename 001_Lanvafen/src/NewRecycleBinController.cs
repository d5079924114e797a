/*
 * Drives the recycle-bin panel. It loads deleted plans through NewRecycleBinModel, shows them
 * newest first as NewRecycleImage tiles, and restores or permanently deletes the checked ones.
 * Tiles report check changes through ChangListEvent to ChangList, which keeps houseList as the
 * current selection. Restore and Delete send that selection to APIHelper.ActionsHousePlan, and on
 * success they drop the ids from the model's cache and rebuild the grid. SetView creates houseList
 * and wires the buttons before the first Refresh.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

public class NewRecycleBinController : UIController
{
    public NewRecycleBinController() : base(UIType.NewRecycleBinView, UILayer.Top, UIDepth.LastDepth)
    { }

    /// <summary>
    /// Plans the user has currently checked, with no duplicates; changed only through ChangList and
    /// direct clears, and read by Restore and Delete.
    /// </summary>
    public List<HousePlanInfo> houseList;

    protected override void SetView()
    {
        if (null != view)
        {
            houseList = new List<HousePlanInfo>();
            (view as NewRecycleBinView).close.AddClickListener(CloseBtnClick);
            (view as NewRecycleBinView).allSelect.AddClickListener(AllSelect);
            (view as NewRecycleBinView).restore.AddClickListener(Restore);
            (view as NewRecycleBinView).delete.AddClickListener(Delete);
            Refresh();
        }
    }

    private void CloseBtnClick(UnityEngine.GameObject obj)
    {
        UIManager.Instance.DestroyUI(UIType.NewRecycleBinView);
    }

    public override void DestroyView(Action callback = null)
    {
        if (null != view)
        {
            houseList.Clear();
            (view as NewRecycleBinView).allSelect.RemoveClickListener(AllSelect);
            (view as NewRecycleBinView).restore.RemoveClickListener(Restore);
            (view as NewRecycleBinView).delete.RemoveClickListener(Delete);
            // The model sets isChange whenever plans were removed from or added to its cached
            // list, so the My Design panel is told to update before this panel goes away.
            if (NewRecycleBinModel.Instance.isChange)
            {
                (UIManager.Instance.GetController(UIType.NewMyDesignView) as NewMyDesignController).UpdateInfo();
            }
            base.DestroyView(callback);
        }
    }

    /// <summary>
    /// 刷新删除列表顺序
    /// </summary>
    public override void Refresh()
    {
        // The model hands back its cached list, or fetches it on first use; if that fetch fails
        // the callback never runs and the grid keeps its current tiles.
        NewRecycleBinModel.Instance.UpdateListInfo((list) =>
        {
            TimeSortList(list);
        });
    }

    /// <summary>
    /// 回调
    /// </summary>
    /// <param name="go"></param>
    private void Back(UnityEngine.GameObject go)
    {
        UIManager.Instance.BackUI();
        (UIManager.Instance.GetController(UIType.NewMyDesignView) as NewMyDesignController).UpdateDesignList();
    }

    /// <summary>
    /// 初始化设计列表信息
    /// </summary>
    /// <param name="designList"></param>
    private void FillDesignInfo(List<HousePlanInfo> designList)
    {
        UnityEngine.Transform transform = (view as NewRecycleBinView).imageGrid;

        // The loop below indexes grid children 0 to Count-1, so it relies on CheckItem leaving at
        // least that many children built from the InitImage template.
        UIUtility.CheckItem(designList.Count, (view as NewRecycleBinView).initImage.gameObject, transform);

        for (int i = 0, count = designList.Count; i < count; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
            transform.GetChild(i).GetComponent<NewRecycleImage>().FillData(designList[i]);
            // This subscription is how a tile's check toggles reach ChangList and so houseList.
            transform.GetChild(i).GetComponent<NewRecycleImage>().ChangListEvent += ChangList;
        }
    }

    /// <summary>
    /// 全选
    /// </summary>
    /// <param name="go"></param>
    private void AllSelect(UnityEngine.GameObject go)
    {
        // ison holds the all-select state; each click flips it and pushes the new value to every
        // tile. With ison false, AallS(true) checks each tile, each tile reports through
        // ChangList, and houseList ends up holding every shown plan.
        bool ison = (view as NewRecycleBinView).ison;
        if (ison == true)
        {
            AallS(!ison);

            (view as NewRecycleBinView).allSelect.image.gameObject.SetActive(false);
            (view as NewRecycleBinView).ison = false;
        }
        else
        {
            AallS(!ison);

            (view as NewRecycleBinView).allSelect.image.gameObject.SetActive(true);
            (view as NewRecycleBinView).ison = true;
        }
    }

    /// <summary>
    /// 全选以及全取消
    /// </summary>
    /// <param name="isAll"></param>
    public void AallS(bool isAll)
    {
        UnityEngine.Transform trans = (view as NewRecycleBinView).imageGrid;

        if (trans.childCount > 0)
        {
            for (int i = 0; i < trans.childCount; i++)
            {
                trans.GetChild(i).GetComponent<NewRecycleImage>().ChangeIson(isAll);
            }
        }
    }

    /// <summary>
    /// 改变列表选择事件
    /// </summary>
    /// <param name="isChang"></param>
    /// <param name="changHouse"></param>
    private void ChangList(bool isChang, HousePlanInfo changHouse)
    {
        // Keeps houseList as a set: adding a plan already present and removing one that is absent
        // are both ignored, which matters because ChangeIson reports even unchanged states.
        if (isChang)
        {
            if (houseList.Contains(changHouse))
            {
                return;
            }
            else
            {
                houseList.Add(changHouse);
            }
        }
        else
        {
            if (houseList.Contains(changHouse))
            {
                houseList.Remove(changHouse);
            }
            else
            {
                return;
            }
        }
    }

    /// <summary>
    /// 还原方案
    /// </summary>
    /// <param name="go"></param>
    public void Restore(UnityEngine.GameObject go)
    {
        string ids = string.Empty;
        if (houseList.Count > 0)
        {
            List<string> deleteIds = new List<string>();
            foreach (var v in houseList)
            {
                // Ids are joined with underscores and the trailing one trimmed, e.g. plans a and b
                // give a_b_ and then a_b.
                ids += v.Id + "_";
                // deleteIds is a separate copy because the response may arrive after the
                // AallS(false) below has already emptied houseList through the tiles' events.
                deleteIds.Add(v.Id);
            }
            ids = ids.TrimEnd('_');
            APIHelper.ActionsHousePlan(ids, "recover", null, (result, status) =>
             {
                 if (status == HTTPStatus.OK)
                 {
                     // On success only, the restored ids leave the model's cache, which also sets
                     // isChange, and the grid is rebuilt from it.
                     NewRecycleBinModel.Instance.RemoveRangeList(deleteIds);
                     Refresh();
                 }
             });
        }
        // Runs whether or not anything was selected or the request succeeded; each tile unchecks
        // and reports false, which removes its plan from houseList.
        AallS(false);
    }

    /// <summary>
    /// 删除方案
    /// </summary>
    /// <param name="go"></param>
    public void Delete(UnityEngine.GameObject go)
    {
        // Nothing happens until the user confirms in the message box; the confirm callback repeats
        // Restore's id building with the delete action.
        MessageBoxView.DisplayWithContent(MessageInfoStr.Delete_Design_Plan, MessageInfoStr.Forever_Delete_Design_Plan,
                                          MessageInfoStr.Forever_Delete, string.Empty, MessageInfoStr.Cancel, () =>
                                          {
                                              string ids = string.Empty;
                                              if (houseList.Count > 0)
                                              {
                                                  List<string> deleteIds = new List<string>();
                                                  foreach (var v in houseList)
                                                  {
                                                      ids += v.Id + "_";
                                                      deleteIds.Add(v.Id);
                                                  }
                                                  ids = ids.TrimEnd('_');
                                                  APIHelper.ActionsHousePlan(ids, "delete", null, (result, status) =>
                                                  {
                                                      if (status == HTTPStatus.OK)
                                                      {
                                                          // Unlike Restore, the selection is cleared and the
                                                          // tiles are unchecked only after the server reports
                                                          // OK.
                                                          houseList.Clear();
                                                          NewRecycleBinModel.Instance.RemoveRangeList(deleteIds);
                                                          Refresh();
                                                          AallS(false);
                                                      }
                                                  });
                                              }
                                          });
    }

    /// <summary>
    /// 最新排序
    /// </summary>
    /// <param name="list"></param>
    public void TimeSortList(List<HousePlanInfo> list)
    {
        // Comparing y to x gives descending order, so the most recently modified plan comes first:
        // times 9 and 5 sort as 9, 5.
        list.Sort((x, y) =>
        {
            return y.ModifyTime.CompareTo(x.ModifyTime);
        });
        FillDesignInfo(list);
    }
}
