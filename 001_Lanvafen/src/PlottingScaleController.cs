/// <summary>
/// Controller for the plotting-scale page that opens over the layout picture.
/// </summary>
public class PlottingScaleController : UIController
{
    public PlottingScaleController() : base(UIType.PlottingScaleView, UILayer.Forward, UIDepth.Forward)
    {
    }
}
