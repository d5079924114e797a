/*
 * Holds the recycle bin's deleted-plan list as a singleton cache, fetched from the server once and
 * then edited in place, plus an isChange flag that any removal or addition sets.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class NewRecycleBinModel : Singleton<NewRecycleBinModel>
{
    public List<HousePlanInfo> deletePlanList;
    public bool isChange;

    public void UpdateListInfo(System.Action<List<HousePlanInfo>> action)
    {
        if (null == deletePlanList)
        {
            // Only a successful fetch fills the cache; on failure it stays null, the callback is
            // skipped, and the next call tries again.
            APIHelper.GetHousePlans(-1, (list, status) =>
                 {
                     if (status == HTTPStatus.OK)
                     {
                         deletePlanList = list;
                         action(deletePlanList);
                     }
                     else
                     {
                         Debug.Log("获取删除列表失败");
                     }
                 });
        }
        else
        {
            action(deletePlanList);
        }
    }

    public void RemoveRangeList(List<string> ids)
    {
        isChange = true;
        // Walks backwards so removals do not shift entries still to be checked; expects
        // deletePlanList to be loaded already.
        for (int i = deletePlanList.Count - 1; i > -1; i--)
        {
            if (ids.Contains(deletePlanList[i].Id))
            {
                deletePlanList.Remove(deletePlanList[i]);
            }
        }

    }

    public void AddDeleteInfo(HousePlanInfo housePlaneInfo)
    {
        isChange = true;
        if (null != deletePlanList)
        {
            deletePlanList.Add(housePlaneInfo);
        }
    }
}
