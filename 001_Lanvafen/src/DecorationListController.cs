/*
 * Controls a top-layer list view that receives a HousePlanInfo through PassValue. Closing either
 * destroys the view directly or first asks, in a message box, whether to save changes.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DecorationListController : UIController
{
    public DecorationListController()
        : base(UIType.DecorationListView, UILayer.Top, UIDepth.LastDepth)
    {
    }

    /// <summary>
    /// Only the first argument is used, and it must be a HousePlanInfo.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if (args.Length > 0)
        {
            ((DecorationListView)view).planInfo = (Lanvafen.MelvoVio.Models.HousePlanInfo)args[0];
        }
    }

    protected override void SetView()
    {
        if (view != null)
        {
            ((DecorationListView)view).close.AddClickListener(CloseBtnClick);
        }
    }

    private void CloseBtnClick(GameObject obj)
    {
        // If NoJudeInfoChanged is true, the view is destroyed at once. Otherwise the box offers
        // Save, which calls SaveInfo, or Not Save, which destroys the view.
        if (((DecorationListView)view).NoJudeInfoChanged)
        {
            Singleton<UIManager>.Instance.DestroyUI(UIType.DecorationListView);
        }
        else
        {

            MessageBoxView.DisplayWithContent(
                MessageInfoStr.Prompt,
                MessageInfoStr.Update_A_list,
                MessageInfoStr.Save,
                MessageInfoStr.Not_Save,
                string.Empty,
                () => { ((DecorationListView)view).SaveInfo(); },
                () => { Singleton<UIManager>.Instance.DestroyUI(UIType.DecorationListView); }, null);
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            ((DecorationListView)view).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            base.DestroyView(callback);
        }
    }

    /// <summary>
    /// Steps back through the UI manager's history.
    /// </summary>
    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }
}
