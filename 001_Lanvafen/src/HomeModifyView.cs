/*
 * A password-change view that starts fully transparent on awake. When shown, it sets ShowTween to
 * a half-second fade up to full opacity before running base Show.
 */
using DG.Tweening;
using System;
using UnityEngine;


public class HomeModifyView : ModifyView
{

    protected override void WhenAwake()
    {
        base.WhenAwake();
        ViewGroup.alpha = 0;
    }

    protected override void WhenStart()
    {
        base.WhenStart();
    }

    public override void Show(Action callback = null)
    {
        ShowTween = ViewGroup.DOFade(1, 0.5f);
        base.Show(callback);
    }

    public override void Hide(Action callback = null)
    {
        base.Hide(callback);
    }
}
