/*
 * Slide-in variant of the login view: it parks at x=-760 (-(180+580)), slides to x=180, or to 0
 * when offsetShow is false, over 0.5 seconds, and slides back to -760 when hidden.
 */
using Lanvafen.MelvoVio;
using DG.Tweening;

public class NormalLoginView : LoginView
{
    //打开show自身的时候是否带动全局偏移
    public bool offsetShow = true;
    protected override void WhenAwake()
    {
        base.WhenAwake();
        m_transform.anchoredPosition = new UnityEngine.Vector2(-(180 + 580),0);
    }

    public override void Show(System.Action callback = null)
    {
        ShowTween = (m_transform as UnityEngine.RectTransform).DOAnchorPos(new UnityEngine.Vector2((offsetShow ? 180 : 0),0), .5f);
        base.Show(callback);
    }

    public override void Hide(System.Action callback = null)
    {
        HideTween = (m_transform as UnityEngine.RectTransform).DOAnchorPos(new UnityEngine.Vector2(-(180 + 580), 0), .5f);
        base.Hide(callback);
    }
}
