/*
 * Fades the home registration view in: its alpha starts at zero on awake, and Show tweens it to
 * fully opaque over half a second.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HomeRegisterView : RegisterView
{
    public HomeRegisterView()
    {

    }
    protected override void WhenAwake()
    {
        base.WhenAwake();
        ViewGroup.alpha = 0f;
    }
    public override void Show(System.Action callback = null)
    {
        ShowTween = ViewGroup.DOFade(1, 0.5f);
        base.Show(callback);
    }
    public override void Hide(System.Action callback = null)
    {
        base.Hide(callback);
    }
}
