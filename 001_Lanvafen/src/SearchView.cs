/*
 * Fades the search screen's canvas group in and out over 0.3 seconds and exposes its widgets to
 * SearchController.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SearchView : ViewPresenter
{
    public ImageView back;
    public ImageView mainclose;
    public ButtonView find;
    public ButtonView draw;
    public ButtonView upload;
    public ButtonView city;
    public InputFieldView search;

    protected override void WhenAwake()
    {
        // Starting fully transparent lets the Show tween fade in from nothing.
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
}
