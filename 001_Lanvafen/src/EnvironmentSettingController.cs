/// <summary>
/// Opens the environment setting view on the back layer at forward depth.
/// </summary>
public class EnvironmentSettingController : UIController
{
    public EnvironmentSettingController() : base(UIType.EnvironmentSettingView, UILayer.Back, UIDepth.Forward) { }
}
