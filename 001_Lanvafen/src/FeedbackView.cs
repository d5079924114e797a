/*
 * Sends user feedback with an optional picture. Awake binds the submit and add-picture buttons.
 * The picture button opens a file dialog, reads the chosen image into a byte array kept for the
 * next submission, and previews it by loading a temporary copy as a texture. Submit rejects empty
 * feedback with a message box; otherwise it passes the text, image bytes, contact text and device
 * ID to the feedback API, and clears both fields on an OK status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class FeedbackView : PersonalNextView
{
    public InputField feedbackInputField;
    public InputField contackInputField;
    public GameObject submissionButton;
    public GameObject addPictureButton;

    public RawImage rawImage;

    private string deviceID;

    private byte[] imageFileByte;

    protected override void WhenAwake()
    {
        deviceID = ConfigHelper.DeviceId;
        base.WhenAwake();
        base.WhenAwake();
        UIClickListener.Get(submissionButton).ClickHandler = OnSubmissionClick;
        UIClickListener.Get(addPictureButton).ClickHandler = OnAddPictureClick;
    }

    void OnSubmissionClick(GameObject go)
    {
        if (string.IsNullOrEmpty(feedbackInputField.text))
        {
            MessageBoxView.DisplayWithContent(MessageInfoStr.Not_Submit, MessageInfoStr.Not_Empty_Feedback, MessageInfoStr.Sure, string.Empty);
            return;
        }
        // An empty array is sent as null, so the API sees no picture rather than a zero-length
        // one.
        imageFileByte = (imageFileByte == null || imageFileByte.Length == 0) ? null : imageFileByte;
        APIHelper.Feedback(feedbackInputField.text,
            imageFileByte,
            contackInputField.text,
            deviceID,
            (Empty r, HTTPStatus s) =>
            {
                if (s == HTTPStatus.OK)
                {
                    feedbackInputField.text = string.Empty;
                    contackInputField.text = string.Empty;
                }
            });
    }


    void OnAddPictureClick(GameObject go)
    {
        // The filter string joins a description and a pattern with a null character; the pattern
        // accepts png, jpg, jpeg and tga.
        string path = FileBrowser.OpenFileDialog(@"图像文件(*.png,*.jpg,*.tga)" + '\0' + "*.png;*.jpg;*.jpeg;*.tga", "打开");
        if (!string.IsNullOrEmpty(path))
        {
            TakePhotoFinished(path);
        }
    }

    private void TakePhotoFinished(string path)
    {


        // The whole file is read into memory, and these bytes are what the next submission
        // uploads.
        using (FileStream fileStream = new FileStream(path, FileMode.Open))
        {
            imageFileByte = new byte[fileStream.Length];
            fileStream.Read(imageFileByte, 0, imageFileByte.Length);
        }

        addPictureButton.transform.Find("RawImage").gameObject.SetActive(true);
        addPictureButton.transform.Find("Bg").gameObject.SetActive(false);

        // The preview loads from a cache copy named by the current tick count plus the original
        // extension; e.g. ticks 123456 and a .png source give TemporaryCacheFilePath followed by
        // 123456.png.
        string filePath = string.Format("{0}{1}{2}", MJPath.TemporaryCacheFilePath, DateTime.Now.Ticks, Path.GetExtension(path));
        File.Copy(path, filePath, true);
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(LoadTexture(filePath));

    }

    private IEnumerator LoadTexture(string path)
    {
        // Polls once per frame until the request finishes; on error the texture is left unset and
        // the cache copy is kept.
        WWW www = new WWW("file:///" + path);
        while (!www.isDone)
        {
            yield return null;
        }

        if (www.error != null)
        {
            yield break;
        }

        rawImage.texture = www.texture;

        File.Delete(path);

    }
}
