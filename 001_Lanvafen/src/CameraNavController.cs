/*
 * Registers the camera navigation view on the back UI layer and depth.
 */
using UnityEngine;

public class CameraNavController : UIController
{
    public CameraNavController()
        : base(UIType.CameraNavView, UILayer.Back, UIDepth.Back)
    {

    }
}
