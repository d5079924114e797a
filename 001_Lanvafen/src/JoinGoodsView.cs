/*
 * Finds the goods scroll view, back button, info panel and style strip, and hides JoinToolView's
 * right area while it exists. On every left mouse press, Update passes the info panel and the main
 * area to UIUtility.IsHitUI, with callbacks that hide the panel or destroy this view.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class JoinGoodsView : ViewPresenter {
    public SupScrollView supScrollView;

    public Button back;

    public Transform infoView;

    public Transform threeArea;
    public ScrollRect styleScrollView;
    public Transform content;
    public Toggle toggle;

    /// <summary>
    /// Depends on the JoinToolView controller already existing, because it hides that view's right
    /// area.
    /// </summary>
    protected override void WhenAwake () {
        base.WhenAwake ();
        supScrollView = transform.Find ("ThreeArea/SupScrollView").GetComponent<SupScrollView> ();
        back = transform.Find ("ThreeArea/Title/Back").GetComponent<Button> ();
        infoView = transform.Find ("ThreeArea/Info");
        threeArea = transform.Find ("ThreeArea");
        styleScrollView = threeArea.transform.Find ("StyleScrollView").GetComponent<ScrollRect> ();
        content = styleScrollView.transform.Find ("Viewport/Content");
        toggle = styleScrollView.transform.Find ("Toggle").GetComponent<Toggle> ();

        ((Singleton<UIManager>.Instance.GetController(UIType.JoinToolView) as JoinToolController)).HideOrActiveRightView(false);
    }

    private void Update () {
        //信息界面隐藏控制
        if(Input.GetMouseButtonDown(0)) {
            UIUtility.IsHitUI (infoView, null, () => {
                infoView.gameObject.SetActive (false);
            });
            UIUtility.IsHitUI(threeArea,null, () => {
                Singleton<UIManager>.Instance.DestroyUI(UIType.JoinGoodsView);
            });
        }
    }

    /// <summary>
    /// Shows JoinToolView's right area again when this view is destroyed.
    /// </summary>
    private void OnDestroy () {
        ((Singleton<UIManager>.Instance.GetController(UIType.JoinToolView) as JoinToolController)).HideOrActiveRightView(true);
    }
}
