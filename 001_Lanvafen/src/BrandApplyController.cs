/*
 * Controller for the brand apply view. SetView binds close to the shared page-close handler and
 * back to the UI manager's BackUI. DestroyView unbinds close and tears down only when a view
 * exists.
 */
using UnityEngine;

public class BrandApplyController : UIController
{
    public BrandApplyController()
        : base(UIType.BrandApplyView, UILayer.Forward, UIDepth.LastDepth)
    {
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as BrandApplyView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as BrandApplyView).back.AddClickListener(Back);
        }
    }

    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            (view as BrandApplyView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            base.DestroyView(callback);
        }
    }

    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }
}
