/*
 * Holds the recycle-bin panel's widgets and the all-select flag, and animates the panel in.
 * WhenAwake places it at y 0, fully transparent, and Show fades it in while sliding it to y -80
 * over 0.4 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class NewRecycleBinView : PersonalNextView
{
    public ImageView allSelect;

    public TextView restore;

    public TextView delete;

    public Transform imageGrid;

    public Transform initImage;

    public bool ison;

    //动画参数
    private float yfrom;
    private float yTo;

    protected override void WhenAwake()
    {
        ison = false;
        imageGrid = this.transform.Find("ImageList/ImageGrid");
        initImage = this.transform.Find("InitImage");

        //动画
        yfrom = 0;
        yTo = -80;
        m_transform.anchoredPosition = new Vector2(m_transform.anchoredPosition.x, yfrom);
        this.ViewGroup.alpha = 0;
    }

    public override void Show(System.Action callback = null)
    {
        // The tween is built only when the panel is not already at y -80, so a repeat Show just
        // calls the base.
        if (m_transform.anchoredPosition.y != yTo)
        {
            ShowTween = DOTween.Sequence()
             .Append(ViewGroup.DOFade(1, 0.4f))
            .Join(m_transform.DOAnchorPos(new Vector2(m_transform.anchoredPosition.x, yTo), 0.4f).SetEase(Ease.InOutSine))
            ;
        }
        base.Show(callback);
    }
}
