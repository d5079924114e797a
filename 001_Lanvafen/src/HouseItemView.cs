/*
 * A clickable thumbnail card for a design work. FillData stores the DesignWork and shows its
 * image, counters, name and designer. A click on the card opens the detail view. The open button
 * fetches the plan info and then the plan itself, and starts a new plan from them.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HouseItemView : ViewPresenter
{
    public RawImage picture;
    public ButtonView browser;
    public ButtonView favour;
    public ButtonView comment;
    public Text dName;
    public Text author;
    public ButtonView open;
    private DesignWork design;

    protected override void WhenAwake()
    {
        // The card's own click and the open button's click are separate handlers; OnDestroy
        // removes only the button listener.
        UIClickListener.Get(gameObject).ClickHandler += GetDeltail;
        open.button.onClick.AddListener(Click);
    }

    private void OnDestroy()
    {
        open.button.onClick.RemoveListener(Click);
    }

    public void FillData(RawImageFlag flag, DesignWork design)
    {
        this.design = design;
        Singleton<RawImageManager>.Instance.SetRawImage(flag, design.Thumb, picture, false);
        browser.TextContent = design.Browsers.ToString();
        favour.TextContent = design.Favorites.ToString();
        comment.TextContent = design.Comments.ToString();
        dName.text = design.Name;
        // An empty or null designer name is shown as "佚名".
        author.text = string.IsNullOrEmpty(design.Designer) ? "佚名" : design.Designer;
    }

    /// <summary>
    /// 详情
    /// </summary>
    /// <param name="go"></param>
    public void GetDeltail(GameObject go)
    {
        // Does nothing until FillData has stored a design; on a failed status no view is opened.
        if (design != null)
        {
            APIHelper.DoWaiting();
            APIHelper.GetDesignWork(design.Id, (DesignWorkInfo info, HTTPStatus status) =>
            {
                if (status == HTTPStatus.Success)
                {
                    Singleton<UIManager>.Instance.ShowUI(UIType.DesignInfoView, null, info);
                }
            });
        }
    }

    /// <summary>
    /// 点击我的家,跳入方案,以当前为起点继续布置
    /// </summary>
    public void Click()
    {
        // The plan is loaded only if MainModel.CheckCapacity passes. It takes two requests in
        // order: the plan info, whose Id is then used to fetch the plan, and only when both
        // succeed does NewPlan run with the third argument set to true.
        if (Singleton<MainModel>.Instance.CheckCapacity())
        {
            if (design != null)
            {
                APIHelper.DoWaiting();
                APIHelper.GetDesignWorkPlanInfo(design.Id, (HousePlanInfo info, HTTPStatus status) =>
                {
                    if (status == HTTPStatus.Success)
                    {
                        APIHelper.GetDesignWorkPlan(info.Id, (HousePlan plan, HTTPStatus s) =>
                        {
                            if (s == HTTPStatus.Success)
                            {
                                GlobalFunc.NewPlan(info, plan, true);
                            }
                        });
                    }
                });
            }
        }
    }
}
