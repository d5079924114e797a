/*
 * Drives the top-layer personal home view: the constructor registers its view type, layer and
 * depth with the base controller, SetView wires the close button to Back, and Back asks the UI
 * manager to destroy the view.
 */
using UnityEngine;

public class PersonalHomeController : UIController
{
    public PersonalHomeController()
        : base(UIType.PersonalHomeView, UILayer.Top, UIDepth.LastDepth)
    {

    }

    public override void PassValue(params object[] args)
    {
        // 无参数
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as PersonalHomeView).close.AddClickListener(Back);
        }
    }

    public override void DestroyView(System.Action callback = null)
    {
        // 释放UI资源
        if (view != null)
        {
            (view as PersonalHomeView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);

            base.DestroyView(callback);
        }
    }

    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.PersonalHomeView);
    }
}
