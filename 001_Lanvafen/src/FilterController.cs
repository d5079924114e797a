/*
 * Registers the filter view on the back layer at Forward depth.
 */
using UnityEngine;

public class FilterController : UIController
{
    public FilterController()
        : base(UIType.FilterView, UILayer.Back, UIDepth.Forward)
    {

    }
}
