/*
 * Background view that fades its canvas group to zero over half a second when hidden. At wake it
 * hides the Logo and Text children if the product setting disables links.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BgView : ViewPresenter
{
    public ButtonView LauguageBtn;
    public Transform logo;
    public Transform text;

    public override void Hide(System.Action callback = null)
    {
        HideTween = ViewGroup.DOFade(0, 0.5f);
        base.Hide(callback);
    }

    protected override void WhenAwake()
    {
        logo = transform.Find("Logo");
        text = transform.Find("Text");
        if (ConfigHelper.ProductSetting.DisableLink)
        {
            logo.gameObject.SetActive(false);
            text.gameObject.SetActive(false);
        }
        base.WhenAwake();
    }
}
