/*
 * Loads textures for RawImage elements through an MJTextureLoader and records, per RawImageFlag,
 * which paths were requested so that a whole group can be destroyed at once. Paths containing
 * "://" are used as they are, and all others are prefixed with UIManager.picturePath. cacheTex
 * keeps the unprefixed path, and DestroyTex re-applies the prefix. Empty paths get a "no image"
 * texture matching the requested aspect, and avatars fall back to a default picture. Init builds
 * the placeholders, the loader and cacheTex, so the other methods depend on it having run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class RawImageManager : Singleton<RawImageManager>
{
    MJTextureLoader textureLoader;
    Texture loadingTex;
    Texture noTex;
    Texture defaultavatar;

    Texture loadingTex4x3;
    Texture noTex4x3;

    Texture loadingTex16x9;
    Texture noTex16x9;

    /// <summary>
    /// For each flag, the distinct paths passed to CacheTex, in the order they were first seen.
    /// </summary>
    Dictionary<RawImageFlag, List<string>> cacheTex;

    protected override void Init()
    {
        loadingTex = Singleton<UIManager>.Instance.GetSprite("loading_tex").texture;
        loadingTex4x3 = Singleton<UIManager>.Instance.GetSprite("loading_tex4x3").texture;
        loadingTex16x9 = Singleton<UIManager>.Instance.GetSprite("loading_tex16x9").texture;

        noTex = Singleton<UIManager>.Instance.GetSprite("no_tex").texture;
        noTex4x3 = Singleton<UIManager>.Instance.GetSprite("no_tex4x3").texture;
        noTex16x9 = Singleton<UIManager>.Instance.GetSprite("no_tex16x9").texture;
        defaultavatar = Singleton<UIManager>.Instance.GetSprite("default_avatar").texture;
        // The loader receives the loading textures for the three aspects; the "no image" textures
        // stay here and are picked by NoTexture.
        textureLoader = new MJTextureLoader((Texture2D)loadingTex, false, (Texture2D)loadingTex4x3, (Texture2D)loadingTex16x9);

        cacheTex = new Dictionary<RawImageFlag, List<string>>();
    }
    //编辑cs中使用
    public void SupSetRawImage(RawImageFlag flag, string path, string curName, RawImage rawImage, System.Action<Texture2D, string> callback = null, PlaceHolderType placeHolder = PlaceHolderType.X1x1)
    {
        if (string.IsNullOrEmpty(path))
        {
            // An empty path sets the placeholder and records nothing in cacheTex.
            rawImage.texture = NoTexture(placeHolder);
        }
        else
        {
            string tempPath;
            // Example: "a/b.jpg" becomes picturePath + "a/b.jpg", while a full URL is used
            // unchanged.
            if (path.Contains("://"))
                tempPath = path;
            else
                tempPath = Singleton<UIManager>.Instance.picturePath + path;
            // The image first gets whatever the loader's indexer returns at once. When loading
            // ends, the texture is not assigned here but passed with curName to the callback, so
            // the caller decides whether it still applies.
            rawImage.texture = textureLoader[tempPath, (tex) =>
            {
                // A destroyed RawImage tests false, so the callback is skipped for it, but the
                // path is still recorded.
                if (rawImage)
                {
                    if (callback != null)
                    {
                        callback(tex, curName);
                    }
                }
                CacheTex(flag,path);
            },false,Priority.Normal,placeHolder];
        }
    }
    public void SetRawImage(RawImageFlag flag,string path, RawImage rawImage, bool avatar = false, System.Action callback = null, PlaceHolderType placeHolder = PlaceHolderType.X1x1)
    {
        if (avatar == false)
        {
            if (string.IsNullOrEmpty(path))
            {
                rawImage.texture = NoTexture(placeHolder);
            }
            else
            {
                string tempPath;
                if (path.Contains("://"))
                    tempPath = path;
                else
                    tempPath = Singleton<UIManager>.Instance.picturePath + path;
                // Unlike SupSetRawImage, this assigns the loaded texture to the image itself and
                // then calls the parameterless callback.
                rawImage.texture = textureLoader[tempPath, (tex) =>
                {
                    if (rawImage)
                    {
                        rawImage.texture = tex;
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                    CacheTex(flag,path);
                },false,Priority.Normal,placeHolder];
            }
        }
        else
        {
            // An AuthLevel of 0 or an empty path shows the default avatar without loading
            // anything.
            if (UserHelper.AuthLevel == 0 || string.IsNullOrEmpty(path))
            {
                rawImage.texture = defaultavatar;
            }
            else
            {
                // Avatar paths are always prefixed with picturePath, with no "://" check, and use
                // the loader's default options.
                rawImage.texture = textureLoader[Singleton<UIManager>.Instance.picturePath + path, (tex) =>
                {
                    if (rawImage)
                    {
                        rawImage.texture = tex;
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                    CacheTex(flag,path);
                }];
            }
        }
    }
    private Texture NoTexture(PlaceHolderType placeholderType)
    {
        // Unknown aspects fall back to the 1:1 texture.
        switch (placeholderType)
        {
            case PlaceHolderType.X1x1:
                return noTex;
            case PlaceHolderType.X4x3:
                return noTex4x3;
            case PlaceHolderType.X16x9:
                return noTex16x9;
            default:
                return noTex;
        }
    }
    public Texture2D GetTex(RawImageFlag flag,string path,bool isReadable = false,Priority priority = Priority.Normal){
        // Records the path before loading, so the texture is tracked under the flag as soon as it
        // is requested.
        CacheTex(flag,path);
        return textureLoader[path.Contains("://") ? path : Singleton<UIManager>.Instance.picturePath + path,isReadable,priority];
    }
    public Texture2D GetTex(RawImageFlag flag,string path,System.Action<Texture2D> callback,bool isReadable = false, Priority priority = Priority.Normal){
        CacheTex(flag,path);
        return textureLoader[path.Contains("://") ? path : Singleton<UIManager>.Instance.picturePath + path,callback,isReadable,priority];
    }

    /// <summary>
    /// Destroy
    /// </summary>
    /// <param name="flag"></param>
    public void DestroyCacheTex(RawImageFlag flag)
    {
        if (cacheTex.ContainsKey(flag))
        {
            // Copies the list to an array and destroys each path in it; the paths stay listed
            // under the flag afterwards.
            DestroyTex(cacheTex[flag].ToArray());
        }
    }
    public void DestroyTex(string path)
    {
        
        string tempPath;
        // A null path fails this check, and the concatenation below turns it into picturePath
        // alone.
        if (path != null && path.Contains("://"))
        {
            tempPath = path;
        }
        else
        {
            
            tempPath = Singleton<UIManager>.Instance.picturePath + path;
        }
        textureLoader.DestroyTexture(tempPath);
    }
    public void DestroyTex(string[] path)
    {
        // A null array is ignored.
        if (path == null)
        {
            return;
        }
        for (int i = 0; i < path.Length; i++)
        {
            DestroyTex(path[i]);
        }
    }
    /// <summary>
    /// cache
    /// </summary>
    /// <param name="flag"></param>
    /// <param name="path"></param>
    public void CacheTex(RawImageFlag flag,string path){
        // Creates the flag's list on first use and skips a path that is already listed, so a path
        // is recorded once per flag.
        if(!cacheTex.ContainsKey(flag)){
            cacheTex.Add(flag,new List<string>());
        }
        if(!cacheTex[flag].Contains(path)){
            cacheTex[flag].Add(path);
        }
    }
}
