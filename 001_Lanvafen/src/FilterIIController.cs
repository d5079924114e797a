/// <summary>
/// Binds FilterIIView to the Back layer and Forward depth through the base UIController
/// constructor.
/// </summary>
public class FilterIIController : UIController
{
    public FilterIIController() : base(UIType.FilterIIView, UILayer.Back, UIDepth.Forward)
    {
    }
}
