/*
 * Holds state shared by the photo and capture editors: the house plan info, its effect pictures,
 * the current picture and any captured JPEG bytes. Its handlers act on curPic. Download writes
 * either the captured bytes or a re-encoded cached texture, and Save uploads the capture after
 * first saving a changed plan. SetCover and Delete call the server and set flags that the photo
 * editor controller reads on close. Controllers subscribe to closeCallback and deleteCallback to
 * react.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;
using System.IO;
using UnityEngine;

public class PhotoEditorModel : Singleton<PhotoEditorModel>
{
    public HousePlanInfo info;
    public List<EffectPicture> pics;
    public EffectPicture curPic;
    public byte[] tex;
    public Action closeCallback;
    public Action<int, int> deleteCallback;
    public bool deleteOp;
    public bool newCoverOp;

    protected override void Init()
    {
        pics = new List<EffectPicture>();
        deleteOp = false;
        newCoverOp = false;
    }
    public void Share()
    {

    }
    public void Download()
    {
        if (curPic != null)
        {
            // The suggested name appends a 14-digit yyyyMMddHHmmss local timestamp to the picture
            // name; a null or empty path writes nothing.
            string FilePath = FileBrowser.SaveFileDialog("图片文件(*.jpg)\0*.jpg", "下载效果图", curPic.Name + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg");
            if (!string.IsNullOrEmpty(FilePath))
            {
                if (tex != null)
                {
                    File.WriteAllBytes(FilePath, tex);
                    HTTPEvents.InfoTipsHandle(InfoStr.Pic_DownLoad_Succee);
                }
                else
                {
                    Texture2D temp = RawImageManager.Instance.GetTex(RawImageFlag.Picture,curPic.Picture,true);
                    if (temp != null)
                    {
                        // Copies the pixels into a new RGB24 texture of the same size and mip
                        // setting, then encodes that copy at the default JPEG quality.
                        Texture2D texture = new Texture2D(temp.width, temp.height, TextureFormat.RGB24, temp.mipmapCount > 1);
                        texture.SetPixels(temp.GetPixels());
                        File.WriteAllBytes(FilePath, texture.EncodeToJPG());
                        HTTPEvents.InfoTipsHandle(InfoStr.Pic_DownLoad_Succee);
                    }
                }
            }
        }
    }
    public void Save()
    {
        if(HousePlanHelper.Plan.Changed)
        {
            // A changed plan is saved first, and the upload runs only if that save succeeds,
            // because the upload sends the plan's Id.
            MenuBarBehaviour.Save(-1, (bool success) =>
            {
                if (success)
                    ISave();
            });
        }
        else
        {
            ISave();
        }
    }
    void ISave()
    {
        APIHelper.DoWaiting();
        // Sends the main camera's position and rotation as strings. closeCallback runs only on
        // success, so a failed upload leaves the editor open.
        APIHelper.UploadEffectPicture(curPic.RoomId, curPic.Name, tex, curPic.Description, HousePlanHelper.Plan.Id,Camera.main.transform.position.ToString(), Camera.main.transform.eulerAngles.ToString(),0,-1,"HD",(EffectPicture p, HTTPStatus status) =>
        {
            if (status == HTTPStatus.Success)
            {
                if (closeCallback != null)
                    closeCallback();
            }
        });
    }
    public void Giveup()
    {
        if (closeCallback != null)
            closeCallback();
    }
    public void SetCover()
    {
        if (curPic != null && info.Id != string.Empty)
        {
            APIHelper.DoWaiting();
            APIHelper.ApplyHousePlanCover(info.Id, curPic.Id, (Empty e, HTTPStatus status) =>
            {
                if (status == HTTPStatus.Success)
                {
                    info.Thumb = curPic.Thumb;
                    newCoverOp = true;//主要是为了在加载作品库时判断是否重新加载封皮
                }
            });
        }
    }
    public void Delete()
    {
        if (curPic == null||info==null)
            return;
        APIHelper.DoWaiting();
        APIHelper.DeleteEffectPicture(curPic.Id, (Empty e, HTTPStatus status) =>
        {
            if (status == HTTPStatus.Success)
            {
                deleteOp = true;//主要是为了在信息面板判断是否重新加载信息看板
                // Read before removal so the next picture takes the same slot, wrapping to the
                // start: deleting index 2 of 3 leaves 2 pictures, and 2 % 2 = 0 becomes current.
                int curPicIndex=pics.IndexOf(curPic);
                RawImageManager.Instance.DestroyTex(curPic.Thumb);
                RawImageManager.Instance.DestroyTex(curPic.Picture);
                pics.Remove(curPic);
                if (curPic.Thumb == info.Thumb)
                    info.Thumb = string.Empty;
                // -1 tells deleteCallback listeners that no picture is left to show.
                int nextPicIndex = -1;
                if (pics.Count>0)
                {
                    nextPicIndex = curPicIndex % pics.Count;
                    curPic = pics[nextPicIndex];
                }else
                {
                    curPic =  null;
                }
                if (deleteCallback != null)
                    deleteCallback(curPicIndex,nextPicIndex);
            }
        });
    }
    public void Descript(string s)
    {
        curPic.Description = s;
    }
}
