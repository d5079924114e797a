/// <summary>
/// Controller for the model upload page; the view handles its own buttons.
/// </summary>
public class UploadModelController : UIController
{
    public UploadModelController() : base(UIType.UploadModelView, UILayer.Middle, UIDepth.Forward)
    {
    }
}
