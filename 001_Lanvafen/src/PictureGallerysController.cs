/*
 * Fetches galleries from the server and flattens them into one indexed list for a scroll view.
 * Each gallery that has pictures contributes a header entry holding only the gallery, followed by
 * one entry per picture. SetView wires the close button, hands FillItem to the scroll view and
 * requests the data. On success, FillScrollItem rebuilds the dictionary and gives the scroll view
 * the entry count, and FillItem later looks entries up by index.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;

public class GalleryAndPicture
{
    /// <summary>
    /// Each entry built by FillScrollItem sets one of the two fields: gallery for a header,
    /// effectPicture for a picture.
    /// </summary>
    public EffectPicture effectPicture;
    public Gallery gallery;
}

public class PictureGallerysController : UIController
{
    //所有的数据合集
    Dictionary<int, GalleryAndPicture> effectPictureDict = new Dictionary<int, GalleryAndPicture>();

    public PictureGallerysController() : base(UIType.PictureGallerysView, UILayer.Forward, UIDepth.LastDepth)
    {

    }
    protected override void SetView()
    {
        if (view != null)
        {
            (view as PictureGallerysView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as PictureGallerysView).supScrollView.FillItem = FillItem;
            APIHelper.GetGallerys((list, status) =>
            {
                if(status == HTTPStatus.HTTPStatusSucceeded)
                {
                    // On any other status the dictionary and the scroll view are left unchanged.
                    FillScrollItem(list);
                }
            });                                                                       
        }
    }

    /// <summary>
    /// A header entry's null effectPicture makes PictureGallerysItem.FillData show the gallery info
    /// instead of an image.
    /// </summary>
    private void FillItem(int index,Transform tra)
    {
        PictureGallerysItem pictureGallerysItem = tra.GetComponent<PictureGallerysItem>();
        pictureGallerysItem.FillData(effectPictureDict[index].effectPicture, effectPictureDict[index].gallery);
    }

    private void FillScrollItem(List<Gallery> galleryList)
    {
        // Example: galleries A with 2 pictures, B with none and C with 1 give index 0 = A header,
        // 1–2 = A's pictures, 3 = C header and 4 = C's picture, so count ends at 5; B adds
        // nothing.
        effectPictureDict = new Dictionary<int, GalleryAndPicture>();
        int count = 0;
        for (int i = 0; i < galleryList.Count; i++)
        {
            if(galleryList[i].Pictures.Count != 0)
            {
                GalleryAndPicture galleryAndPicture = new GalleryAndPicture();
                galleryAndPicture.gallery = galleryList[i];
                effectPictureDict.Add(count, galleryAndPicture);
                count++;
            }           
            for (int j = 0; j < galleryList[i].Pictures.Count; j++)
            {
                GalleryAndPicture galleryAndPicture = new GalleryAndPicture();
                galleryAndPicture.effectPicture = galleryList[i].Pictures[j];
                effectPictureDict.Add(count, galleryAndPicture);
                count++;
            }
        }
        (view as PictureGallerysView).supScrollView.FillCurScrollView(count, count);
    }
}
