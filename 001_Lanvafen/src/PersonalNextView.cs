/*
 * Serves as the base for the personal centre's sub-panels. On wake the panel starts transparent at
 * x = 0. Show fades it in and slides it to x = 0.1 over 0.4 s, and then hands off to the base
 * Show. Hide adds nothing beyond the base.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PersonalNextView : ViewPresenter
{
    /// <summary>
    /// 个人用户的其下级界面
    /// </summary>
    public ImageView back;
    public ImageView close;
    float xfrom;
    float xTo;
    protected override void WhenAwake()
    {
        xfrom = 0;
        xTo = 0.1f;
        m_transform.anchoredPosition = new Vector2(xfrom, m_transform.anchoredPosition.y);
        ViewGroup.alpha = 0;
    }
    void Update()
    {
    }

    public override void Show(System.Action callback = null)
    {
        // When the panel is already at x = 0.1, no new sequence is built, and base.Show runs with
        // whatever ShowTween already holds.
        if (m_transform.anchoredPosition.x != xTo)
        {
            ShowTween = DOTween.Sequence();
            (ShowTween as Sequence).Append(ViewGroup.DOFade(1, 0.4f));
            (ShowTween as Sequence).Join(m_transform.DOAnchorPos(new Vector2(xTo, m_transform.anchoredPosition.y), 0.4f).SetEase(Ease.InOutSine));
        }

        base.Show(callback);
    }

    public override void Hide(System.Action callback = null)
    {
        base.Hide(callback);
    }
}
