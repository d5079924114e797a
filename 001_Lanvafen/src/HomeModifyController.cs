/*
 * Controller that opens HomeModifyView on the forward layer and depth, reusing ModifyController's
 * password-change handling.
 */
using UnityEngine;

public class HomeModifyController : ModifyController
{
    public HomeModifyController() : base(UIType.HomeModifyView, UILayer.Forward, UIDepth.Forward)
    {
    }

    
}
