/*
 * Sets up the home registration screen at the forward layer and depth.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeRegisterController : RegisterController
{
    public HomeRegisterController(): base(UIType.HomeRegisterView, UILayer.Forward, UIDepth.Forward)
    {

    }
}
