/*
 * Fills the full-size picture view for one EffectPicture received through PassValue, and tears it
 * down again in DestroyView. PassValue stores the picture in PhotoEditorModel, wires the share,
 * download and close buttons, shows the description and loads the full image. DestroyView removes
 * those same listeners, frees the loaded texture by texPath and clears the model's texture before
 * the base teardown.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class PictureGallerysItemController : UIController
{
    /// <summary>
    /// Path of the loaded full image, kept so that DestroyView frees exactly that texture.
    /// </summary>
    string texPath = string.Empty;

    public PictureGallerysItemController() : base(UIType.PictureGallerysItemView, UILayer.Forward, UIDepth.Forward)
    {

    }

    public override void PassValue(params object[] args)
    {
        if (args != null && args.Length > 0 && view != null)
        {
            // args[0] must be an EffectPicture or null; a null value is still stored as curPic,
            // but nothing else is set up.
            EffectPicture effectPicture = (EffectPicture)args[0];
            Singleton<PhotoEditorModel>.Instance.curPic = effectPicture;

            if (effectPicture != null)
            {
                // Lets PhotoEditorModel close this view through the same CloseCallback that the
                // close button uses.
                Singleton<PhotoEditorModel>.Instance.closeCallback = CloseCallback;

                (view as PictureGallerysItemView).share.button.onClick.AddListener(Singleton<PhotoEditorModel>.Instance.Share);
                (view as PictureGallerysItemView).download.button.onClick.AddListener(Singleton<PhotoEditorModel>.Instance.Download);
                (view as PictureGallerysItemView).close.button.onClick.AddListener(CloseCallback);

                (view as PictureGallerysItemView).descript.TextContent = effectPicture.Description;

                texPath = effectPicture.Picture;

                Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, effectPicture.Picture, (tex) =>
                {
                    (view as PictureGallerysItemView).picture.RawImageTexture = tex;

                    RawImage rawImage = (view as PictureGallerysItemView).picture.rawImage;
                    RectTransform trans = rawImage.transform.parent as RectTransform;
                    float width = trans.rect.width;
                    // Sizes the image to its parent's width at a 1920:1080 ratio, e.g. a 960-wide
                    // parent gives 960 × 540.
                    float height = width * 1f / 1920f * 1080;
                    rawImage.rectTransform.sizeDelta = new Vector2(width, height);
                });

            }
        }
    }

    protected override void SetView()
    {
        // Clears any texture left in the model before a picture is passed in.
        Singleton<PhotoEditorModel>.Instance.tex = null;
    }

    void CloseCallback()
    {
        DestroyView();
    }


    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            // Undoes each hookup that PassValue made, using the same delegates so that the
            // removals match.
            Singleton<PhotoEditorModel>.Instance.closeCallback -= CloseCallback;
            (view as PictureGallerysItemView).share.button.onClick.RemoveListener(Singleton<PhotoEditorModel>.Instance.Share);
            (view as PictureGallerysItemView).download.button.onClick.RemoveListener(Singleton<PhotoEditorModel>.Instance.Download);
            (view as PictureGallerysItemView).close.button.onClick.RemoveListener(CloseCallback);
            Singleton<RawImageManager>.Instance.DestroyTex(texPath);
            Singleton<PhotoEditorModel>.Instance.tex = null;
            base.DestroyView(callback);
        }

    }
}
