/*
 * Wires the background view's language button: a click opens the multi-language view through the
 * UI manager. Hovering tints the button's Line image and Text to an orange colour, and leaving
 * restores white. SetView registers these handlers before the base setup runs. DestroyView removes
 * the click listener and tears down only when a view exists.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class BgController : UIController
{
    public BgController()
        : base(UIType.BgView, UILayer.Forward, UIDepth.Forward)
    {

    }

    protected override void SetView()
    {
        (view as BgView).LauguageBtn.button.onClick.AddListener(ModifyLauguageType);
        UIClickListener.Get((view as BgView).LauguageBtn.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get((view as BgView).LauguageBtn.gameObject).MouseExitHandler = MouseExit;
        base.SetView();
    }

    private void MouseExit(GameObject obj)
    {
        obj.transform.Find("Button/Line").GetComponent<UnityEngine.UI.Image>().color = Color.white;
        obj.transform.Find("Button/Text").GetComponent<UnityEngine.UI.Text>().color = Color.white;
    }

    private void MouseEnter(GameObject obj)
    {
        // The colour is given as 0–255 channel values divided by 255. MouseExit resets both
        // children to white.
        obj.transform.Find("Button/Line").GetComponent<UnityEngine.UI.Image>().color  = new Color(250/255f, 130/255f,20/255f);
        obj.transform.Find("Button/Text").GetComponent<UnityEngine.UI.Text>().color = new Color(250/255f, 130/255f,20/255f);
    }

    public override void DestroyView(Action callback = null)
    {
        // With a null view, base.DestroyView is skipped, so the callback is not invoked either.
        if (view != null)
        {
            (view as BgView).LauguageBtn.button.onClick.RemoveListener(ModifyLauguageType);
            base.DestroyView(callback);
        }
    }

    private void ModifyLauguageType()
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.MultiLanguageView);
    }

}
