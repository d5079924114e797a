/*
 * Fades the photo browser panel in and out over 0.4 seconds and finds its browser, close area and
 * arrow buttons by child path on awake. While this is the current UI, a left click is tested by
 * UIUtility.IsHitUI against the browser's parent, whose callback destroys the panel.
 */
using System;
using Lanvafen.MelvoVio;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;
using DG.Tweening;

public class PhotoEditorView : ViewPresenter
{
    public ButtonView share;
    public ButtonView download;
    public ButtonView delete;
    public ButtonView setCover;
    public InputFieldView descript;
    public Text picName;
    public PictureBrowser picturebrowser;
    public ImageView closePanel;

    public Button turnEffectPicRight;

    public Button turnEffectPicLeft;

    public Transform shareQRPanel;
    public RawImage shareQRCode;

    static Action bkq;

    public PhotoEditorView()
    {
    }

    protected override void WhenAwake()
    {
        ViewGroup.alpha = 0;
        // These lookups replace any Inspector assignments, so the children must exist at these
        // exact paths.
        picturebrowser = m_transform.Find("Panel/PictureBrowser").GetComponent<PictureBrowser>();
        closePanel = m_transform.Find("ClosePanel").GetComponent<ImageView>();
        turnEffectPicRight = m_transform.Find("Panel/TurnEffectPicRight").GetComponent<Button>();
        turnEffectPicLeft = m_transform.Find("Panel/TurnEffectPicLeft").GetComponent<Button>();
    }

    public override void Show(Action callback = null)
    {
        ShowTween = ViewGroup.DOFade(1f, 0.4f);
        base.Show(callback);
    }

    public void Update()
    {
        if (Input.GetMouseButtonDown(0) && Singleton<UIManager>.Instance.currentUI == UIType.PhotoEditorView)
        {
            UIUtility.IsHitUI(picturebrowser.transform.parent, null, () => {
                Singleton<UIManager>.Instance.DestroyUI(UIType.PhotoEditorView, null);
            });
        }
    }
    public override void Hide(Action callback = null)
    {
        HideTween = ViewGroup.DOFade(0f, 0.4f);
        base.Hide(callback);
    }
}
