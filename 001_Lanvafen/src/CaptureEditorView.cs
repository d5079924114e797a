/*
 * Fades the capture preview panel in and out over 0.4 seconds, starting fully transparent. It
 * holds the image, buttons and description field that the capture editor controller binds to the
 * photo editor model.
 */
using System;
using Lanvafen.MelvoVio;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;
using DG.Tweening;

public class CaptureEditorView : ViewPresenter {
    
    public RawImageView capture;

    public ButtonView share;
    public ButtonView download;
    public ButtonView save;
    public ButtonView giveup;
    public InputFieldView descript;
    public Button close;

    public CaptureEditorView() {
    }

    protected override void WhenAwake()
    {
        ViewGroup.alpha = 0;
    }

    public override void Show(Action callback = null)
    {
        ShowTween=ViewGroup.DOFade(1f,0.4f);
        base.Show(callback);
    }

    public override void Hide(Action callback = null)
    {
        HideTween=ViewGroup.DOFade(0, 0.4f);
        base.Hide(callback);
    }

    void OnDestroy()
    {
        // Destroys the shown texture as soon as the view goes away.
        if(capture.RawImageTexture)
            DestroyImmediate(capture.RawImageTexture);
    }
}
