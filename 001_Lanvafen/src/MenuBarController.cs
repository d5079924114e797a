/*
 * Binds the menu bar view to the back UI layer at forward depth.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using UnityEngine;
using UnityEngine.UI;

public class MenuBarController : UIController {
    public MenuBarController() : base(UIType.MenuBarView, UILayer.Back, UIDepth.Forward)
    {

    }
}
