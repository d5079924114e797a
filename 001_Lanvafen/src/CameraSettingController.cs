/*
 * Registers the camera settings view on the back layer, forward depth.
 */
using UnityEngine;

public class CameraSettingController : UIController
{
    public CameraSettingController()
        : base(UIType.CameraSettingView, UILayer.Back, UIDepth.Forward)
    {
    }
}
