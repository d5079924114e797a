/*
 * Fades the server content page in and out and moves its scrollbar in fixed steps.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ServerContentView : ViewPresenter
{
    public TextView textContent;
    public TextView title;

    public ButtonView upBtn;
    public ButtonView downBtn;

    public ImageView readView;

    private Scrollbar scrollbar;

    /// <summary>
    /// Each call moves the scrollbar by 0.01; Unity keeps Scrollbar.value within 0 to 1, so about
    /// 100 calls cross the whole range.
    /// </summary>
    public void MoveRoller(bool up)
    {
        if (up)
        {
            scrollbar.value += 0.01f;
        }
        else
        {
            scrollbar.value -= 0.01f;
        }
    }

    protected override void WhenAwake()
    {
        ViewGroup.alpha = 0;
    }

    public override void Show(Action callback = null)
    {
        ShowTween = ViewGroup.DOFade(1, 0.3f);
        base.Show(callback);
    }

    public override void Hide(Action callback = null)
    {
        HideTween = ViewGroup.DOFade(0, 0.3f);
        base.Hide(callback);
    }

    protected override void WhenStart()
    {
        // The scrollbar is looked up here, so MoveRoller can only be used after WhenStart has run.
        scrollbar = m_transform.Find("Mask/Scrollbar").GetComponent<Scrollbar>();
        base.WhenStart();
    }
}
