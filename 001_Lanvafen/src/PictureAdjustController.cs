/*
 * Registers the picture adjust UI on the back layer with forward depth, passes values and view
 * setup unchanged to the base controller, and exposes the view's selected UI type as curType.
 */
using Lanvafen.MelvoVio;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;

public class PictureAdjustController : UIController
{
    public PictureAdjustController() :
        base(UIType.PictureAdjustView,UILayer.Back,UIDepth.Forward) 
    {
    }
    public override void PassValue(params object[] args)
    {
        base.PassValue(args);
    }
    protected override void SetView()
    {
        base.SetView();
    }
    public UIType curType
    {
        get
        {
            return (view as PictureAdjustView).curSelectUI;
        }
    }
}
