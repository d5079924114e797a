/*
 * Opens MyGoodView on the Middle layer. Passing true as the first value asks the view to refresh
 * its info.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoodsController : UIController {
    public GoodsController() : base(UIType.MyGoodView, UILayer.Middle, UIDepth.Forward) {

    }

    public override void PassValue(params object[] args) {
        base.PassValue(args);
        // Expects args non-null, with a bool first when any value is passed.
        if(args.Length >0 && (bool)args[0])
        {
            (view as MyGoodView).UpdateInfo();
        }
    }

    protected override void SetView() {
        if (view != null) {
            base.SetView();
        }
    }
}
