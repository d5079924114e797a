/*
 * Lets the user pick a local image, crop it and receive the result through callback. SelectFile
 * opens a file dialog and copies the chosen file to a uniquely named temporary file. A coroutine
 * loads that file and hands it to the crop view at 512 by 512. On completion the cropped texture
 * is recorded once in texList and passed to callback, and the temporary copy is deleted. Destroy
 * frees every recorded texture.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class GetLocalPic
{
    public Action<Texture2D> callback;

    private List<Texture2D> texList;

    public GetLocalPic()
    {
        texList = new List<Texture2D>();
    }

    public void Destroy()
    {
        for (int i = 0; i < texList.Count; i++)
        {
            MonoBehaviour.Destroy(texList[i]);
        }
    }

    public void SelectFile()
    {
        FileBrowserController controller = Singleton<UIManager>.Instance.GetController(UIType.FileBrowserView) as FileBrowserController;
        controller.isCropTool = true;
        string path = FileBrowser.OpenFileDialog("图像文件(*.png,*.jpg,*.tga)\0*.png;*.jpg;*.jpeg;*.tga", "打开");
        if (!string.IsNullOrEmpty(path))
        {
            TakePhotoFinished(path);
        }
    }

    void TakePhotoFinished(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        // The name uses the current tick count plus the source extension, so each pick writes a
        // new file; File.Copy overwrites on a clash.
        string newPath = string.Format("{0}{1}{2}", MJPath.TemporaryCacheFilePath, DateTime.Now.Ticks, Path.GetExtension(path));

        File.Copy(path, newPath, true);
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(LoadTexture(newPath));
    }

    IEnumerator LoadTexture(string path)
    {
        WWW request = new WWW("file:///" + path);
        while (!request.isDone)
        {
            yield return null;
        }
        // A failed load ends silently: no crop view opens and callback is not called.
        if (request.error != null)
        {
            yield break;
        }
        Singleton<UIManager>.Instance.ShowUI(UIType.CropToolView, null, request.texture, true, new Vector2(512, 512));
        var cropToolC = Singleton<UIManager>.Instance.GetController(UIType.CropToolView) as CropToolController;
        cropToolC.OnCompleted = (tex) =>
        {
            if (!texList.Contains(tex))
            {
                texList.Add(tex);
            }

            if (callback != null)
            {
                callback(tex);
            }

            File.Delete(path);
        };
    }
}
