/// <summary>
/// Shortcut-key help controller whose SetView binds the view's close button to destroying the view,
/// without calling base.SetView.
/// </summary>
public class ShortcutKeyController : UIController {
    public ShortcutKeyController() : base(UIType.ShortcutKeyView, UILayer.Top, UIDepth.Forward) {

    }
    protected override void SetView() {
        (view as ShortcutKeyView).close.onClick.AddListener(CloseBtnClick);
    }
    private void CloseBtnClick() {
        Singleton<UIManager>.Instance.DestroyUI(UIType.ShortcutKeyView);
    }
}
