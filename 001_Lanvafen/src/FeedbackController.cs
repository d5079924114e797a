/// <summary>
/// 意见反馈控制类
/// </summary>
public class FeedbackController : UIController
{
    /// <summary>
    /// Registers the feedback page on the top layer at the last depth.
    /// </summary>
    public FeedbackController() : base(UIType.FeedbackView, UILayer.Top, UIDepth.LastDepth) { }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as FeedbackView).close.AddClickListener((gameObj) =>
            {
                // Closing destroys the feedback view rather than hiding it.
                Singleton<UIManager>.Instance.DestroyUI(UIType.FeedbackView, null);
            });

            base.SetView();
        }
    }
}
