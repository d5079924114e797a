/*
 * Acts as a singleton store for the personal-centre UI. It holds a table of button actions keyed
 * by GameObject name, and a cached list of the user's house plans fetched through APIHelper. It
 * filters that cache into caller-supplied lists and returns the first plans that are not removed.
 * It also closes a chain of stacked personal sub-views and forwards avatar refreshes to the loaded
 * PurePersonalController.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PersonalModel: Singleton<PersonalModel>
{
    //panels' event action
    public Dictionary<string, Action<GameObject>> ActionDic = new Dictionary<string, Action<GameObject>>();
    public List<HousePlanInfo> designList;
    public bool isFirstRequestDesignList = true;
    /// <summary>
    /// Dictionary.Add throws on duplicate keys, so this seeding must run only once per instance.
    /// </summary>
    protected override void Init()
    {
        ActionDic.Add("Avatar", null);
        ActionDic.Add("Home", null);
        ActionDic.Add("Design", null);
        ActionDic.Add("Chat", null);
        ActionDic.Add("Pciture", null);
        ActionDic.Add("Goods", null);
        ActionDic.Add("Money", null);
        ActionDic.Add("Setting", null);
        ActionDic.Add("Feedback", null);
        ActionDic.Add("SetAvatar", null);
        ActionDic.Add("SetName", null);
        ActionDic.Add("SetSex", null);
        ActionDic.Add("SetPhone", null);
        ActionDic.Add("SetPwd", null);
        ActionDic.Add("BrandManagerView", null);
        designList = new List<HousePlanInfo>();
    }

    public void UpdateDesignList(Action<List<HousePlanInfo>> callback = null)
    {
        // When the user is not logged in, the method returns without a request, and the callback
        // is never called.
        if (UserHelper.AuthLevel == AccessLevel.None)
        {
            //noLogin
            return;
        }
        APIHelper.GetHousePlans(0, (list, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                // The received list is reversed in place, and then it replaces the cache contents.
                // On failure the cache keeps its old entries, and the callback is skipped.
                list.Reverse();
                designList.Clear();
                designList.AddRange(list);
                if (callback != null)
                {
                    callback(designList);
                }
            }
            else
            {
                Debug.Log("获取设计方案列表失败");
            }
        });
    }

    /// <summary>
    /// Appends matches from the singleton's cache to the caller's list; the parameter hides the
    /// field. Nothing is cleared first. styleId 0 means any style, and accesslevel 0 means any
    /// level. Accesslevel 1 matches levels 0 and 1, while other levels must match exactly. For
    /// example, styleId 3 with accesslevel 1 adds entries whose StyleId is 3 and whose AccessLevel
    /// ≤ 1.
    /// </summary>
    public void ScreenInfo(int styleId, bool isSort, int accesslevel, List<HousePlanInfo> designList)
    {
        if (styleId != 0 && accesslevel != 0)
        {
            if (accesslevel == 1)
            {
                foreach (HousePlanInfo info in PersonalModel.Instance.designList)
                {
                    if (info.StyleId == styleId && info.AccessLevel<=1)
                    {
                        designList.Add(info);
                    }
                }
            }
            else
            {
                foreach (HousePlanInfo info in PersonalModel.Instance.designList)
                {
                    if (info.StyleId == styleId && info.AccessLevel == accesslevel)
                    {
                        designList.Add(info);
                    }
                }
            }
        }
        else if (styleId == 0 && accesslevel != 0)//处理风格选项为全部的情况
        {
            if (accesslevel == 1)
            {
                foreach (HousePlanInfo info in PersonalModel.Instance.designList)
                {
                    if (info.AccessLevel <= 1)
                    {
                        designList.Add(info);
                    }
                }
            }
            else
            {
                foreach (HousePlanInfo info in PersonalModel.Instance.designList)
                {
                    if (info.AccessLevel == accesslevel)
                    {
                        designList.Add(info);
                    }
                }
            }
        }
        else if (styleId != 0 && accesslevel == 0)//处理选项为适合全部的情况
        {
            foreach (HousePlanInfo info in PersonalModel.Instance.designList)
            {
                if (info.StyleId == styleId )
                {
                    designList.Add(info);
                }
            }
        }
        else if(styleId==0 && accesslevel==0)//都是全部
        {
            // With both filters set to "all", the whole cache is copied in its current order.
            designList.AddRange(PersonalModel.Instance.designList);
        }
    }

    /// <summary>
    /// This list is kept as a field and cleared on each call, so it is reused between calls.
    /// </summary>
    List<UIType> types = new List<UIType> { };
    public void CheckClose(bool containSelf = false)
    {
        // Nothing is closed while the message box or the Tips/Waiting overlay is visible.
        if (MessageBoxView.Instance.gameObject.activeSelf || UIManager.Instance.uiRoot.Find("Tips/Waiting").gameObject.activeSelf)
        {
            return;
        }

        types.Clear();
        UIType state = UIManager.Instance.currentUI;
        // Walks back through preUI from the current UI. It collects each PersonalNextView or
        // RichHomeView and stops at the first other view, or at None.
        while (state != UIType.None)
        {
            if ((UIManager.Instance.GetController(state).View as PersonalNextView)  || state == UIType.RichHomeView)
            {
                types.Add(state);
                state = UIManager.Instance.GetController(state).preUI;
            }
            else
            {
                break;
            }
        }

        // PurePersonalView is added last, so it is destroyed after the sub-views above it.
        if (containSelf)
        {
            types.Add(UIType.PurePersonalView);
        }

        for (int i = 0; i < types.Count; i++)
        {
            UIManager.Instance.DestroyUI(types[i]);
        }
    }

    /// <summary>
    /// The key is the clicked object's name, so the names of button GameObjects must match the keys
    /// seeded in Init.
    /// </summary>
    public void DoAction(GameObject go)
    {
        if (ActionDic[go.name] != null)
        {
            ActionDic[go.name](go);
        }
    }

    public void UpdateAvatar()
    {
        // The refresh is forwarded only when PurePersonalView is loaded. Otherwise nothing
        // happens.
        if (UIManager.Instance.LoadedUI(UIType.PurePersonalView))
        {
            (UIManager.Instance.GetController(UIType.PurePersonalView) as PurePersonalController).UpdateAvatar();
        }
    }
    /// <summary>
    /// Returns up to `count` plans that are not removed, in cache order. A count of 0 or less never
    /// equals temp.Count after an add, so every non-removed plan is returned.
    /// </summary>
    public List<HousePlanInfo> GetUnRemoveHouseInfo(int count)
    {
        List<HousePlanInfo> temp = new List<HousePlanInfo>();
        for (int i = 0; i < designList.Count; i++)
        {
            if (!designList[i].Removed)
            {
                temp.Add(designList[i]);
                if (temp.Count == count)
                {
                    break;
                }
            }
        }
        return temp;
    }
}
