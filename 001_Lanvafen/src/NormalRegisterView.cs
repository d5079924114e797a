/*
 * Slides the normal registration view sideways. Show moves it to x 180 over 0.3 seconds, or to 0
 * once RegisterController clears offsetShow for Forward depth, and Hide moves it to x -760.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NormalRegisterView : RegisterView
{
    public NormalRegisterView()
    {

    }
    public bool offsetShow = true;
    public override void Show(System.Action callback = null)
    {
        ShowTween = m_transform.DOAnchorPos(new Vector2(offsetShow == true ? 180 : 0, 0), 0.3f);
        base.Show(callback);
    }
    public override void Hide(System.Action callback = null)
    {
        HideTween = m_transform.DOAnchorPos(new Vector2(-760, 0), 0.3f);
        base.Hide(callback);
    }
}
