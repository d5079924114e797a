/*
 * Controller for ThreeDHouseTypeImage on the forward layer. It copies a title and goods ID into
 * the view and wires its close and back buttons.
 */
using UnityEngine;

public class ThreeDHouseTypeController : UIController
{
    public ThreeDHouseTypeController() : base(UIType.ThreeDHouseTypeImage, UILayer.Forward, UIDepth.LastDepth)
    {

    }

    /// <summary>
    /// args[0] becomes text through ToString, so any non-null object works as the title. args[1]
    /// must be a boxed int, or the cast to goodID throws.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if (args.Length > 0)
        {
            (view as ThreeDHouseTypeImage).title.text = args[0].ToString();
        }
        if (args.Length > 1)
        {
            (view as ThreeDHouseTypeImage).goodID = (int)args[1];
        }
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as ThreeDHouseTypeImage).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as ThreeDHouseTypeImage).back.AddClickListener(Back);
        }
    }

    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            (view as ThreeDHouseTypeImage).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            base.DestroyView(callback);
        }
    }

    void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }
}
