/*
 * Opens the capture editor on the forward layer, and PassValue fills it with a captured texture
 * and the effect picture it belongs to. The texture is sized to its parent's width at a 16:9
 * ratio, its JPEG bytes go on the shared PhotoEditorModel, and the view's buttons and close
 * control are bound to the model's Share, Download, Save, Giveup and Descript handlers. The model
 * calls back through closeCallback to destroy this UI. DestroyView unhooks the closeCallback and
 * handlers that it names, clears the stored bytes and then hands off to the base controller.
 */
using System;
using Lanvafen.MelvoVio;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;

public class CaptureEidtorController : UIController
{
    public CaptureEidtorController() :
        base(UIType.CaptureEditorView,UILayer.Forward,UIDepth.Forward) 
    {
       
    }
    public override void PassValue(params object[] args)
    {
        // Expects args[0] as a Texture2D and args[1] as an EffectPicture; the explicit casts throw
        // on a value of another type.
        if (args != null &&args.Length>0 && view!=null) {
            Texture2D tex = (Texture2D)args[0];
            if (tex)
            {
                (view as CaptureEditorView).capture.RawImageTexture = tex;
                //超出屏幕做缩放操作
                RawImage rImage = (view as CaptureEditorView).capture.rawImage;
                RectTransform parentRect = rImage.transform.parent as RectTransform;
                float width = parentRect.rect.width;
                // The height keeps the 1920x1080 ratio: a parent 960 wide gives 960 / 1920 * 1080
                // = 540.
                float height = width * 1f / 1920 *1080;
                rImage.rectTransform.sizeDelta = new Vector2(width, height);
            }
            Singleton<PhotoEditorModel>.Instance.curPic = (EffectPicture)args[1];
            if (Singleton<PhotoEditorModel>.Instance.curPic != null)
            {
                // Stored at JPEG quality 90; these bytes are what the model's Save uploads and
                // what its Download writes to disk.
                Singleton<PhotoEditorModel>.Instance.tex = tex.EncodeToJPG(90);
                Singleton<PhotoEditorModel>.Instance.closeCallback = CloseCallback;

                (view as CaptureEditorView).share.button.onClick.AddListener(Singleton<PhotoEditorModel>.Instance.Share);
                (view as CaptureEditorView).download.button.onClick.AddListener(Singleton<PhotoEditorModel>.Instance.Download);
                (view as CaptureEditorView).save.button.onClick.AddListener(Singleton<PhotoEditorModel>.Instance.Save);
                (view as CaptureEditorView).giveup.button.onClick.AddListener(Singleton<PhotoEditorModel>.Instance.Giveup);
                (view as CaptureEditorView).descript.inputField.onEndEdit.AddListener(Singleton<PhotoEditorModel>.Instance.Descript);
                (view as CaptureEditorView).close.onClick.AddListener(Singleton<PhotoEditorModel>.Instance.Giveup);
            }
        }
        
    }
    protected override void SetView()
    {
        // Drops bytes left on the model from an earlier capture.
        Singleton<PhotoEditorModel>.Instance.tex = null;
    }
    void CloseCallback()
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.CaptureEditorView,null);
    }
    public override void DestroyView(Action callback=null)
    {
        if (view != null)
        {
            Singleton<PhotoEditorModel>.Instance.closeCallback -= CloseCallback;

            (view as CaptureEditorView).share.button.onClick.RemoveListener(Singleton<PhotoEditorModel>.Instance.Share);
            (view as CaptureEditorView).download.button.onClick.RemoveListener(Singleton<PhotoEditorModel>.Instance.Download);
            (view as CaptureEditorView).save.button.onClick.RemoveListener(Singleton<PhotoEditorModel>.Instance.Save);
            (view as CaptureEditorView).giveup.button.onClick.RemoveListener(Singleton<PhotoEditorModel>.Instance.Giveup);
            (view as CaptureEditorView).descript.inputField.onEndEdit.RemoveListener(Singleton<PhotoEditorModel>.Instance.Descript);
            Singleton<PhotoEditorModel>.Instance.tex = null;
            base.DestroyView(callback);
        }
    }
}
