/*
 * Lets the user replace their avatar with a picture chosen from local files. A selected texture is
 * encoded as JPG and sent with ModifyAvatar. On success the dialog closes and the info view
 * refreshes. The GetLocalPic helper lives from SetView until DestroyView.
 */
using System;
using Lanvafen.MelvoVio;
using UnityEngine;
using Lanvafen.MelvoVio.Models;

public class SetAvatarController : UIController
{
    private GetLocalPic getPic;

    public SetAvatarController() : base(UIType.SetAvatarView, UILayer.Forward, UIDepth.LastDepth)
    {

    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as SetAvatarView).takePhoto.button.onClick.AddListener(TakePhoto);
            (view as SetAvatarView).selectPhoto.button.onClick.AddListener(SelectPhoto);
            (view as SetAvatarView).cancel.button.onClick.AddListener(Cancle);

            // Created per view so that each opening gets a fresh helper whose callback refers to
            // this controller.
            getPic = new GetLocalPic();

            getPic.callback = (tex) =>
            {
                APIHelper.DoWaiting();

                // A waiting indicator is shown before the upload; on any status other than success
                // the dialog stays open.
                APIHelper.ModifyAvatar(tex.EncodeToJPG(), (empty, status) =>
                {
                    if (status == HTTPStatus.Success)
                    {
                        DestroyView();

                        Singleton<UIManager>.Instance.Refresh(UIType.MyInfoView);
                    }
                });
            };
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as SetAvatarView).takePhoto.button.onClick.RemoveListener(TakePhoto);
            (view as SetAvatarView).selectPhoto.button.onClick.RemoveListener(SelectPhoto);
            (view as SetAvatarView).cancel.button.onClick.RemoveListener(Cancle);

            getPic.Destroy();

            base.DestroyView(callback);
        }
    }

    private void TakePhoto()
    {
        // Taking a photo only writes a log line; no picture is produced.
        Debug.Log("拍照");
    }

    private void SelectPhoto()
    {
        if (getPic != null)
        {
            getPic.SelectFile();
        }
    }

    private void Cancle()
    {
        DestroyView();
    }
}
