/*
 * Wires the brand-creation view's close and back buttons once a view exists, and before the base
 * teardown detaches the close handler. Back returns to the previous UI through UIManager.BackUI.
 */
using UnityEngine;

//创建品牌界面controller
public class CreateBrandController : UIController
{
    public CreateBrandController() : base(UIType.CreateBrandView, UILayer.Forward, UIDepth.LastDepth)
    {
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as CreateBrandView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as CreateBrandView).back.AddClickListener(Back);
        }
    }

    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            (view as  CreateBrandView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            base.DestroyView(callback);
        }
    }

    void Back(GameObject go)
    {
        UIManager.Instance.BackUI();
    }
}
