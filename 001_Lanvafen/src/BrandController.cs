/*
 * Controller for the brand manager view. SetView binds close to the shared page-close handler and
 * back to BackUI. DestroyView unbinds close and tears down only when a view exists.
 */
using UnityEngine;

public class BrandController : UIController
{ 
    public BrandController()
        : base(UIType.BrandManagerView, UILayer.Forward, UIDepth.LastDepth)
    {
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as BrandManagerView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as BrandManagerView).back.AddClickListener(Back);
        }
    }

    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            (view as BrandManagerView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            base.DestroyView(callback);
        }
    }

    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }
}
