using UnityEngine;

/// <summary>
/// Wallet page whose close button uses the shared page-close handler.
/// </summary>
public class MoneyController : UIController
{

    public MoneyController() 
        : base(UIType.MoneyView, UILayer.Forward, UIDepth.LastDepth)
    {
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as MoneyView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            base.SetView();
        }
    }
}
