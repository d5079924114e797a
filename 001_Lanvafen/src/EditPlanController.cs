/*
 * Controls the plan-editing popup on the top layer: it passes in the plan, closes on the close
 * button and destroys the view only when it exists.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class EditPlanController : UIController
{
    public EditPlanController() : base(UIType.EditPlanView, UILayer.Top, UIDepth.LastDepth) { }
    public override void PassValue(params object[] args)
    {
        if (args.Length > 0)
        {
            (view as EditPlanView).housePlanInfo = args[0] as HousePlanInfo;
        }
    }
    protected override void SetView()
    {
        if (view != null)
        {
            (view as EditPlanView).close.AddClickListener(CloseBtnClick);
        }
    }
    private void CloseBtnClick(GameObject obj)
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.EditPlanView, null);
    }
    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            base.DestroyView(callback);
        }
    }
}
