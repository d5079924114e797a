/*
 * Shared state for the estate search: the selected estate id (-1 for none), the search text, the
 * current city, and the selected estate's layouts keyed by list position. It also limits thumbnail
 * memory by releasing the textures that lie half a window away from the item being loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;
using UnityEngine.UI;

/// <summary>
/// 刷新Model
/// </summary>
public class NewEstatesModel : Singleton<NewEstatesModel>
{
    /// <summary>
    /// 小区ID
    /// </summary>
    public int selectEstatesID;

    /// <summary>
    /// 搜索条件
    /// </summary>
    public string curSearchName;
    /// <summary>
    /// Window size: textures textureCount / 2 = 64 places before or after the index being loaded
    /// are released.
    /// </summary>
    public int textureCount = 128;

    public Dictionary<int, HouseLayout> houseLayoutDic = new Dictionary<int, HouseLayout>();

    public City curCity { get; private set; }

    protected override void Init()
    {
        selectEstatesID = -1;
        curSearchName = string.Empty;
        // The city id stays -1 until SetCity finds a city by name.
        curCity = new City() { Id = -1 };
    }

    public void SetCity(string name)
    {
        if (curCity.Name == name)
        {
            return;
        }
        // An unknown name leaves the current city in place.
        var temp = ConfigHelper.Citys.Find(c => c.Name == name);

        if (temp != null)
        {
            curCity = temp;
        }
    }
    /// <summary>
    /// 释放
    /// </summary>
    public void LoadTexture(int index, string thumb, string name,RawImage rawImage,System.Action<Texture2D, string> texture)
    {
        // Worked example: loading index 100 releases the thumbnails at 36 and 164 when those
        // exist. Index 64 gives 0, which is skipped because the test is > 0.
        var curPos = index - textureCount / 2;
        if (curPos > 0)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(houseLayoutDic[curPos].Thumb);
        }
        curPos = index + textureCount / 2;
        if (curPos < houseLayoutDic.Count)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(houseLayoutDic[curPos].Thumb);
        }
        Singleton<RawImageManager>.Instance.SupSetRawImage(RawImageFlag.Picture, thumb, name, rawImage, texture,PlaceHolderType.X4x3);
    }

    public void ReleaseTexture()
    {
        // Releases every stored thumbnail; the caller replaces the dictionary after this.
        foreach (var item in houseLayoutDic.Values)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(item.Thumb);
        }
    }

}
