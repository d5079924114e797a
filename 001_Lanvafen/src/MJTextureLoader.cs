using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 图片加载器: each address is loaded once and kept until DestroyTexture. The indexer answers at
/// once with the loaded picture, or with the loading placeholder of the picture's shape while it
/// downloads, and calls back with the picture when it is there.
/// </summary>
public class MJTextureLoader
{
    private readonly Texture2D loadingTex;

    private readonly Texture2D loadingTex4x3;

    private readonly Texture2D loadingTex16x9;

    /// <summary>
    /// Whether loaded pictures get mipmaps, as textures on models do.
    /// </summary>
    private readonly bool mipmap;

    private readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Callbacks of the addresses that are still loading.
    /// </summary>
    private readonly Dictionary<string, Action<Texture2D>> loading = new Dictionary<string, Action<Texture2D>>();

    public MJTextureLoader(Texture2D loadingTex = null, bool mipmap = false, Texture2D loadingTex4x3 = null, Texture2D loadingTex16x9 = null)
    {
        this.loadingTex = loadingTex;
        this.mipmap = mipmap;
        this.loadingTex4x3 = loadingTex4x3;
        this.loadingTex16x9 = loadingTex16x9;
    }

    /// <summary>
    /// Every picture stays with the loader until DestroyTexture, borrowed or not, and requests
    /// load in the order they come, whatever their priority.
    /// </summary>
    public Texture2D this[string url, Action<Texture2D> callback, bool borrow = false, Priority priority = Priority.Normal, PlaceHolderType placeHolder = PlaceHolderType.X1x1]
    {
        get
        {
            LoadTexture(url, callback);
            return textures.ContainsKey(url) ? textures[url] : Placeholder(placeHolder);
        }
    }

    public Texture2D this[string url, bool borrow = false, Priority priority = Priority.Normal]
    {
        get { return this[url, null, borrow, priority]; }
    }

    /// <summary>
    /// Calls back at once with a picture loaded before; otherwise when the download ends. A failed
    /// download is logged and calls nothing back.
    /// </summary>
    public void LoadTexture(string url, Action<Texture2D> callback)
    {
        if (textures.ContainsKey(url))
        {
            if (callback != null)
            {
                callback(textures[url]);
            }
            return;
        }

        if (loading.ContainsKey(url))
        {
            loading[url] += callback;
            return;
        }

        loading.Add(url, callback);
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(Download(url));
    }

    public void DestroyTexture(string url)
    {
        if (textures.ContainsKey(url))
        {
            UnityEngine.Object.Destroy(textures[url]);
            textures.Remove(url);
        }
    }

    public void DestroyTexture()
    {
        foreach (Texture2D texture in textures.Values)
        {
            UnityEngine.Object.Destroy(texture);
        }
        textures.Clear();
    }

    private IEnumerator Download(string url)
    {
        WWW request = new WWW(url);
        yield return request;

        Action<Texture2D> callback = loading[url];
        loading.Remove(url);

        Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, mipmap);
        if (request.error != null || !texture.LoadImage(request.bytes))
        {
            Debug.Log("load texture failed: " + url + " " + request.error);
            yield break;
        }

        textures[url] = texture;
        if (callback != null)
        {
            callback(texture);
        }
    }

    private Texture2D Placeholder(PlaceHolderType placeHolder)
    {
        switch (placeHolder)
        {
            case PlaceHolderType.X4x3:
                return loadingTex4x3;
            case PlaceHolderType.X16x9:
                return loadingTex16x9;
            default:
                return loadingTex;
        }
    }
}
