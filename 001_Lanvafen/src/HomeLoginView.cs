/*
 * Home variant of the login view: it starts fully transparent and fades its canvas group to opaque
 * over half a second when shown, and it hides with the base behaviour.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HomeLoginView : LoginView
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
    
    public override void Show(System.Action callback = null)
    {
        ShowTween = ViewGroup.DOFade(1f,.5f);
        base.Show(callback);
    }

    public override void Hide(System.Action callback = null)
    {
        base.Hide(callback);
    }
}
