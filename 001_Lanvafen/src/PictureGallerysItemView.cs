/*
 * Pops up the picture detail panel by fading its canvas group from transparent to opaque in 0.4
 * seconds, and back out on hide. While this panel is the current UI, each left mouse press hands
 * its transform and a callback that destroys the view to UIUtility.IsHitUI.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PictureGallerysItemView : ViewPresenter
{
    public RawImageView picture;
    public ButtonView share;
    public ButtonView download;
    public ButtonView close;
    public TextView descript;
    static Action bkw;

    protected override void WhenAwake()
    {
        // Starts invisible so that Show's fade begins from zero.
        ViewGroup.alpha = 0;
    }

    public override void Show(Action callback = null)
    {
        ShowTween = ViewGroup.DOFade(1, 0.4f);
        base.Show(callback);
    }

    public void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (Singleton<UIManager>.Instance.currentUI == UIType.PictureGallerysItemView)
            {

                UIUtility.IsHitUI(MyTransform, null, () =>
                {
                    Singleton<UIManager>.Instance.DestroyUI(UIType.PictureGallerysItemView);
                });
            }
        }
    }



    public override void Hide(Action callback = null)
    {
        HideTween = ViewGroup.DOFade(0, 0.4f);
        base.Hide(callback);
    }
}
