///设置光源信息
///用于设置Unity场景中的光照信息

using UnityEngine;

public class LightingShowController : UIController
{
    /// <summary>
    /// Passes LightingShowView, the Back layer and LastDepth to UIController; the class adds
    /// nothing else.
    /// </summary>
    public LightingShowController() : base(UIType.LightingShowView, UILayer.Back, UIDepth.LastDepth)
    {
    }
}
