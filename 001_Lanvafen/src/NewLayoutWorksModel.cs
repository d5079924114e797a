/*
 * Singleton state for the layout works screen: style filter, keyword and loaded works by slot
 * index, plus thumbnail loading that releases textures far from the slot being loaded. Init starts
 * with selectId -1 and an empty keyword.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine.UI;

public class NewLayoutWorksModel : Singleton<NewLayoutWorksModel>
{
    public int selectId;
    public string searchName;
    public Dictionary<int, DesignWork> designWorKDict = new Dictionary<int, DesignWork>();
    /// <summary>
    /// Size of the thumbnail window: with 128, a thumbnail 64 slots away from the loaded index is
    /// destroyed.
    /// </summary>
    public int textureCount = 128;

    protected override void Init()
    {
        base.Init();
        selectId = -1;
        searchName = string.Empty;
    }

    public void LoadTexture(int index, string thumb, string name, RawImage rawImage, Action<UnityEngine.Texture2D, string> texture)
    {
        // Loading index 100 destroys the thumbnail of slot 36 and, when more than 164 works are
        // held, slot 164. Because the check is > 0, slot 0 is never released here, e.g. loading
        // index 64.
        int otherIndex = index - textureCount/2;

        if (otherIndex > 0)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(designWorKDict[otherIndex].Thumb);
        }

        otherIndex = index + textureCount / 2;

        if (otherIndex < designWorKDict.Count)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(designWorKDict[otherIndex].Thumb);
        }

        Singleton<RawImageManager>.Instance.SupSetRawImage(RawImageFlag.None, thumb,
            name, rawImage, texture, PlaceHolderType.X4x3);
    }

    public void ReleaseTexture()
    {
        // Only textures are released; the dictionary keeps its entries, and the caller replaces
        // it.
        foreach (var designWork in designWorKDict.Values)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(designWork.Thumb);
        }
    }
}
