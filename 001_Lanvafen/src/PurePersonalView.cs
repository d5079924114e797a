/*
 * Presents the personal panel with DOTween animations: it starts fully transparent, Show fades it
 * in while sliding it along x from -180 to 0 over half a second, and Hide reverses both. Awake
 * also builds the toggle group and a Guide button shortcut.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PurePersonalView : ViewPresenter
{
    public MyToggleGroup toggleGroup;
    public RawImageView avatar;
    private const float TO = 0f;
    private const float FROM = -180F;

    protected override void WhenAwake()
    {
        ViewGroup.alpha = 0;

        // Passing true includes inactive children, so hidden toggles still join the group.
        ToggleButton[] btns = m_transform.GetComponentsInChildren<ToggleButton>(true);
        toggleGroup = new MyToggleGroup(btns);

        UIClickListener.Get(base.transform.Find("Guide").gameObject).ClickHandler += (GameObject go) =>
        {
            // The panels are located by their clone names under the UI manager's forward layer.
            var personalView = Singleton<UIManager>.Instance.uiForward.Find("PurePersonalView(Clone)").gameObject;
            personalView.transform.Find("Home").GetComponent<ToggleButton>().OnClick();
            var AboutHomeView = Singleton<UIManager>.Instance.uiForward.Find("RichHomeView(Clone)").gameObject;
            // A normalized vertical position of 1 scrolls the home list to its top.
            AboutHomeView.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
            // The guide view opens only while GuideController.guide is false.
            if (!GuideController.guide)
            {
                Singleton<UIManager>.Instance.ShowUI(UIType.GuideView, null, 0);
            }
        };
    }

    public override void Show(System.Action callback = null)
    {
        // If the view already rests at x = 0, skip the slide so a repeated show does not jump back
        // to -180, and only fade in.
        if (m_transform.anchoredPosition.x == TO)
        {
            ShowTween = DOTween.Sequence();
            (ShowTween as Sequence).Append(ViewGroup.DOFade(1, 0.5f));
            base.Show(callback);
            return;
        }

        // Snap to the off-screen start at x = -180 before sliding in.
        m_transform.anchoredPosition = new Vector2(FROM, 0);

        ShowTween = DOTween.Sequence();
        (ShowTween as Sequence).Append(ViewGroup.DOFade(1, 0.5f));
        (ShowTween as Sequence).Join(m_transform.DOAnchorPos(new Vector2(TO, 0), 0.5f));

        base.Show(callback);
    }

    public override void Hide(System.Action callback = null)
    {
        HideTween = DOTween.Sequence();
        (HideTween as Sequence).Append(ViewGroup.DOFade(0, 0.5f));
        (HideTween as Sequence).Join(m_transform.DOAnchorPos(new Vector2(FROM, 0), 0.5f));

        base.Hide(callback);
    }

    public void DesignerFader(float endValue)
    {
    }
}
