/*
 * Drives the photo browsing panel over the shared PhotoEditorModel's picture list. SetView wires
 * the browser, arrows and action buttons only when at least one picture exists. SetCurPic keeps
 * the model's current picture and the name and description fields in step with the page shown.
 * DeleteCallBack updates the browser after a delete, or closes the view once none remain.
 * DestroyView unhooks handlers, runs the model's closeCallback, and refreshes the design editor or
 * design library if a delete or cover change happened.
 */
using System;
using Lanvafen.MelvoVio;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;

public class PhotoEditorController : UIController
{
    public PhotoEditorController() :
        base(UIType.PhotoEditorView,UILayer.Forward,UIDepth.Forward) 
    {
       
    }
    protected override void SetView()
    {
        if (Singleton<PhotoEditorModel>.Instance.pics.Count > 0)
        {
            // SetCurPageAction is assigned before Init because Init reports the starting page
            // through it, which fills the name and description fields.
            Singleton<PhotoEditorModel>.Instance.deleteCallback += DeleteCallBack;
            (view as PhotoEditorView).picturebrowser.SetCurPageAction = SetCurPic;
            (view as PhotoEditorView).picturebrowser.Init();
            (view as PhotoEditorView).share.button.onClick.AddListener(Singleton<PhotoEditorModel>.Instance.Share);
            (view as PhotoEditorView).download.button.onClick.AddListener(Singleton<PhotoEditorModel>.Instance.Download);
            (view as PhotoEditorView).delete.button.onClick.AddListener(Singleton<PhotoEditorModel>.Instance.Delete);
            (view as PhotoEditorView).setCover.button.onClick.AddListener(Singleton<PhotoEditorModel>.Instance.SetCover);
            (view as PhotoEditorView).descript.inputField.onEndEdit.AddListener(Singleton<PhotoEditorModel>.Instance.Descript);
            (view as PhotoEditorView).closePanel.AddClickListener(CloseBtnClick);
            (view as PhotoEditorView).turnEffectPicLeft.onClick.AddListener(TurnEffectPicLeftClick);
            (view as PhotoEditorView).turnEffectPicRight.onClick.AddListener(TurnEffectPicRightClick);
            (view as PhotoEditorView).share.button.onClick.AddListener(ShareBtnClick);
        }
    }

    void ShareBtnClick()
    {
        // Pictures with a nonzero PanoId go to the panorama tips view with a title of plan name, a
        // space and picture name. Others show a 256x256 QR code of the configured picture path
        // joined to the picture's file.
        if (Singleton<PhotoEditorModel>.Instance.curPic.PanoId != 0)
        {
            (view as PhotoEditorView).shareQRPanel.gameObject.SetActive(false);
            Singleton<UIManager>.Instance.ShowUI(UIType.PanoramaTipsView, null, new object[] { Singleton<PhotoEditorModel>.Instance.curPic,Singleton<PhotoEditorModel>.Instance.info.Name+" "+ Singleton<PhotoEditorModel>.Instance.curPic.Name });
        }
        else
        {
            (view as PhotoEditorView).shareQRPanel.gameObject.SetActive(true);
            (view as PhotoEditorView).shareQRCode.GetComponentInChildren<RawImage>().texture = QrCode.Encoding(ConfigHelper.WebConfig.PicturePath + Singleton<PhotoEditorModel>.Instance.curPic.Picture, 256, 256);
        }
    }

    void TurnEffectPicRightClick()
    {
        (view as PhotoEditorView).picturebrowser.TurnEffectPicRightClick();
    }

    void TurnEffectPicLeftClick()
    {
        (view as PhotoEditorView).picturebrowser.TurnEffectPicLeftClick();
    }

    void CloseBtnClick(GameObject obj)
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.PhotoEditorView,null);
    }
    public override void DestroyView(Action callback=null)
    {
        if (view != null)
        {
            Singleton<PhotoEditorModel>.Instance.deleteCallback -= DeleteCallBack;
            (view as PhotoEditorView).picturebrowser.SetCurPageAction-=SetCurPic ;
            (view as PhotoEditorView).share.button.onClick.RemoveListener(Singleton<PhotoEditorModel>.Instance.Share);
            (view as PhotoEditorView).download.button.onClick.RemoveListener(Singleton<PhotoEditorModel>.Instance.Download);
            (view as PhotoEditorView).delete.button.onClick.RemoveListener(Singleton<PhotoEditorModel>.Instance.Delete);
            (view as PhotoEditorView).setCover.button.onClick.RemoveListener(Singleton<PhotoEditorModel>.Instance.SetCover);
            (view as PhotoEditorView).descript.inputField.onEndEdit.RemoveListener(Singleton<PhotoEditorModel>.Instance.Descript);
            // closeCallback may still hold the capture editor controller's handler, in which case
            // closing this view also destroys the capture editor.
            if (Singleton<PhotoEditorModel>.Instance.closeCallback != null)
            {
                Singleton<PhotoEditorModel>.Instance.closeCallback();
            }
            // deleteOp and newCoverOp are set by the model's Delete and SetCover on server
            // success. Each triggers a refresh only when the dependent UI is loaded.
            if (Singleton<PhotoEditorModel>.Instance.deleteOp && Singleton<UIManager>.Instance.LoadedUI(UIType.DesignEditorView))
            {
                (Singleton<UIManager>.Instance.GetController(UIType.DesignEditorView) as DesignEditorContoller).FillTextAndImage();
            }
            if (Singleton<PhotoEditorModel>.Instance.newCoverOp && Singleton<UIManager>.Instance.LoadedUI(UIType.MyDesignView))
            {
                (Singleton<UIManager>.Instance.GetController(UIType.MyDesignView) as MyDesignController).UpdateThumb(Singleton<PhotoEditorModel>.Instance.info.Id);
            }
            base.DestroyView(callback);
        }
    }

    void SetCurPic(string picture)
    {
        // Looks up by picture path; with duplicate paths the first match becomes current.
        Singleton<PhotoEditorModel>.Instance.curPic = Singleton<PhotoEditorModel>.Instance.pics.Find(p => p.Picture == picture);
        (view as PhotoEditorView).picName.text = Singleton<PhotoEditorModel>.Instance.curPic.Name;
        (view as PhotoEditorView).descript.TextContent = Singleton<PhotoEditorModel>.Instance.curPic.Description ?? string.Empty;
    }

    void DeleteCallBack(int deleteIndex, int nextIndex)
    {
        // Runs after the model has already removed the picture and moved curPic; an empty list
        // closes the panel instead of updating the browser.
        if(Singleton<PhotoEditorModel>.Instance.pics.Count==0)
        {
            DestroyView();
            Debug.Log("没有图集");
            return;
        }
        (view as PhotoEditorView).picturebrowser.ItemDelete(deleteIndex, nextIndex);
        // curPic is the model's chosen next picture, so the fields show it without waiting for a
        // page change event.
        if (Singleton<PhotoEditorModel>.Instance.curPic != null)
        {
            (view as PhotoEditorView).picName.text = Singleton<PhotoEditorModel>.Instance.curPic.Name;
            (view as PhotoEditorView).descript.TextContent = Singleton<PhotoEditorModel>.Instance.curPic.Description ?? string.Empty;
        }
    }
}
