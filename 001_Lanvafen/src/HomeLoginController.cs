/*
 * Login controller for the home login view, shown on the forward layer.
 */
using Lanvafen.MelvoVio;
using UnityEngine;

public class HomeLoginController : LoginController
{
    public HomeLoginController() : base(UIType.HomeLoginView, UILayer.Forward, UIDepth.Forward)
    {
    }
}
