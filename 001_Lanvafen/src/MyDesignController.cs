/*
 * Lists the user's house plan designs. SetView wires the new-design and close buttons, then calls
 * Refresh. The first Refresh requests the list from PersonalModel, and later ones reuse the cached
 * designList. Grid children are matched to designs by index, and a thumbnail is found by a child
 * name equal to the info id.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyDesignController : UIController
{

    public MyDesignController() : base(UIType.MyDesignView, UILayer.Forward, UIDepth.LastDepth)
    {

    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as MyDesignView).goAhead.button.onClick.AddListener(NewDesign);
            (view as MyDesignView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            Refresh();
        }
    }

    /// <summary>
    /// The flag is cleared right after the request is sent, not in its callback. A Refresh before
    /// the response therefore fills from the cached designList.
    /// </summary>
    public override void Refresh()
    {
        if (Singleton<PersonalModel>.Instance.isFirstRequestDesignList == true)
        {
            Singleton<PersonalModel>.Instance.UpdateDesignList((List<HousePlanInfo> list) =>
            {
                FillDesignInfo(list);
            });
            Singleton<PersonalModel>.Instance.isFirstRequestDesignList = false;
        }
        else
        {
            FillDesignInfo(Singleton<PersonalModel>.Instance.designList);
        }
    }

    /// <summary>
    /// Removes only the new-design listener. It skips base teardown when there is no view.
    /// </summary>
    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as MyDesignView).goAhead.button.onClick.RemoveListener(NewDesign);
            base.DestroyView(callback);
        }
    }

    /// <summary>
    /// Updates only entries flagged Modified, on the child at the same index. The grid must hold at
    /// least designList.Count children.
    /// </summary>
    public void UpdateDesignList()
    {
        Transform content = (view as MyDesignView).grid;
        for (int i = 0; i < Singleton<PersonalModel>.Instance.designList.Count; i++)
        {
            if (Singleton<PersonalModel>.Instance.designList[i].Modified == true)
            {
                content.GetChild(i).gameObject.SetActive(true);
                content.GetChild(i).GetComponent<SingleDesignView>().FillData(Singleton<PersonalModel>.Instance.designList[i]);
            }
        }
    }

    /// <summary>
    /// Does nothing when no grid child has that name.
    /// </summary>
    public void UpdateThumb(string infoId)
    {
        Transform tmp = (view as MyDesignView).grid.Find(infoId);
        if (tmp)
        {
            tmp.GetComponent<SingleDesignView>().UpdateThumb();
        }
    }

    private void NewDesign()
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.SearchView);
    }

    /// <summary>
    /// CheckItem is given the count and the template. The loop then activates and fills the first
    /// count children in list order.
    /// </summary>
    private void FillDesignInfo(List<HousePlanInfo> designList)
    {
        Transform content = (view as MyDesignView).grid;
        UIUtility.CheckItem(designList.Count, (view as MyDesignView).initDesign.gameObject, content);
        for (int i = 0, count = designList.Count; i < count; i++)
        {
            content.GetChild(i).gameObject.SetActive(true);
            content.GetChild(i).GetComponent<SingleDesignView>().FillData(designList[i]);
        }
    }
}
