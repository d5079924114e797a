/*
 * Controller for InfoHandleView on the forward layer. It copies caller arguments into the view and
 * wires the view's close and back buttons.
 */
using UnityEngine;

public class InfoHandleController : UIController
{
    public InfoHandleController() : base(UIType.InfoHandleView, UILayer.Forward, UIDepth.LastDepth)
    {

    }

    public override void PassValue(params object[] args)
    {
        // Arguments are positional and optional: a string title, an int operating type and an int
        // old goods ID. A missing argument leaves its field unchanged, and a boxed value of
        // another type makes the cast throw InvalidCastException. ThreeDHouseTypeImage passes a
        // title, 1 and its goodID.
        if (args.Length > 0)
        {
            (view as InfoHandleView).viewTitle.text = (string)args[0];
        }
        if (args.Length > 1)
        {
            (view as InfoHandleView).operatingType = (int)args[1];
        }
        if (args.Length > 2)
        {
            (view as InfoHandleView).oldGoodID = (int)args[2];
        }
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as InfoHandleView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as InfoHandleView).back.AddClickListener(Back);
        }
    }

    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            (view as InfoHandleView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            base.DestroyView(callback);
        }
    }

    /// <summary>
    /// Returns to the previous UI through UIManager.
    /// </summary>
    void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }
}
