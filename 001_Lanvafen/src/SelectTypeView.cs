/*
 * Holds the plan start dialog's buttons, found under SelectView, and closes the dialog on a click
 * outside it. It starts fully transparent for the controller's fade-in; CloseSelectView fades it
 * out over 0.3 seconds and destroys the view only when the fade completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SelectTypeView : ViewPresenter {

    public Button draw;
    public Button search;
    public Button copy;
    public Button close;
    public Button videoBtn;
    public Transform selectView;
    protected override void WhenAwake()
    {
        base.WhenAwake();
        this.ViewGroup.alpha = 0;
        selectView = transform.Find("SelectView").transform;
        search = selectView.Find("Search").GetComponent<Button>();
        draw = selectView.Find("Draw").GetComponent<Button>();
        copy = selectView.Find("Copy").GetComponent<Button>();
        close = selectView.Find("Close").GetComponent<Button>();
        videoBtn = selectView.Find("Topbg/VideoBtn").GetComponent<Button>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && selectView.gameObject.activeSelf)
        {
            // A mouse press that misses selectView closes the dialog; a press on it does nothing.
            UIUtility.IsHitUI(selectView, null, () =>
            {
                CloseSelectView();
            });
        }
    }

    public void CloseSelectView() 
    {
        transform.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() =>
        {
            Singleton<UIManager>.Instance.DestroyUI(UIType.SelectTypeView);
        }).Play();   
    }

}
