/*
 * Sets up the normal registration screen on the forward layer, at the last depth.
 */
using UnityEngine;
using UnityEngine.UI;

public class NormalRegisterController : RegisterController
{
    public NormalRegisterController(): base(UIType.NormalRegisterView, UILayer.Forward, UIDepth.LastDepth)
    {

    }
}
