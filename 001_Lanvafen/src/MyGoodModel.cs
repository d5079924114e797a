/*
 * Singleton that holds goods records by list index and frees style thumbnails at the edges of a
 * window of textureCount entries around the item being loaded.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using Lanvafen.MelvoVio;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class
    MyGoodModel : Singleton<MyGoodModel>
{

    public Dictionary<int, GoodsDetail> GoodsDetailDict = new Dictionary<int, GoodsDetail>();

    public int textureCount = 128;

    public void LoadTexture(int index,string thumb,string name, RawImage rawImage, Action<Texture2D,string> texture)
    {
        // For index 100 and textureCount 128, entry 36 has its thumbnails destroyed. Entry 164 is
        // destroyed too if the dictionary has more than 164 entries. The new image is requested
        // only after that. Because num must be above zero, entry 0 is never freed here.
        var num = index - textureCount / 2;
        if (num > 0 )
        {
            for (int i = 0; i < GoodsDetailDict[num].Styles.Count; i++)
            {
                RawImageManager.Instance.DestroyTex(GoodsDetailDict[num].Styles[i].Thumb);
            }
        }

        num = index + textureCount / 2 ;
        if (num < GoodsDetailDict.Count)
        {
            for (int i = 0; i < GoodsDetailDict[num].Styles.Count; i++)
            {
                RawImageManager.Instance.DestroyTex(GoodsDetailDict[num].Styles[i].Thumb);
            }
        }

        RawImageManager.Instance.SupSetRawImage(RawImageFlag.ModelBase, thumb, name, rawImage, texture, placeHolder: PlaceHolderType.X1x1);
    }

    /// <summary>
    /// Destroys the thumbnails of every style of every stored record.
    /// </summary>
    public void ReleaseTexture()
    {
        foreach (var detail in GoodsDetailDict.Values)
        {
            for (int i = 0; i < detail.Styles.Count; i++)
            {
                RawImageManager.Instance.DestroyTex(detail.Styles[i].Thumb);
            }
        }
    }


}
