/// <summary>
/// Settings page controller; when the view exists it binds the close button to the shared
/// page-close handler before base setup.
/// </summary>
public class SettingController : UIController 
{
    public SettingController() : base(UIType.SettingView, UILayer.Forward, UIDepth.LastDepth)
    {

    }
    protected override void SetView() {
        if (view != null)
        {
            (view as SettingView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            base.SetView();
        }
    }

}
