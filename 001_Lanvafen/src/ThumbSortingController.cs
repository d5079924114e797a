/*
 * Opens the thumbnail sorting view on the top layer and hands it the pictures and their textures.
 * On close, it passes the new order to the edit plan view and to the server.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

public class ThumbSortingController : UIController
{
    public ThumbSortingController() :  base (UIType.ThumbSortingView, UILayer.Top , UIDepth.LastDepth)
    {
    }
    private static Action<Empty,HTTPStatus> callbackSortEnd;
    /// <summary>
    /// args[0] is the picture list and args[1] the texture map; a value of another type becomes
    /// null through the as cast.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        base.PassValue(args);
        if (args.Length > 0)
        {
            (view as ThumbSortingView).effectPictureList = args[0] as List<EffectPicture>;
        }
        if(args.Length > 1){
            (view as ThumbSortingView).effectPictureDic = args[1] as Dictionary<EffectPicture, Texture>;
        }
    }
    protected override void SetView()
    {
        // The close button runs Back, which is where the order is saved.
        if (view != null)
        {
            (view as ThumbSortingView).close.AddClickListener(Back);
        }
    }
    /// <summary>
    /// 摧毁窗体(警告: 销毁VIEW和CONTROLLER后会导致该模块所有物体以及脚本数据都丢失,需要重新初始化以及重新实例化)
    /// </summary>
    public override void DestroyView(Action callback=null)
    {
        // Does nothing when no view exists.
        if (view != null)
        {
            base.DestroyView(callback);
        }
    }
    private void Back(GameObject go)
    {
        // Finds the edit plan view by its instance name under the top layer and gives it the order
        // the view reads back.
        EditPlanView editPlanView = UIManager.Instance.uiTop.Find("EditPlanView(Clone)").GetComponent<EditPlanView>();
        editPlanView.effectPicResult = (view as ThumbSortingView).GetSortedList();
        editPlanView.OnEndSortedThumb(editPlanView.effectPicResult);

        // The ids are sent joined by "_"; the reply is ignored, and the UI goes back without
        // waiting for it.
        string _sortId = (view as ThumbSortingView).SortId();
        APIHelper.DoWaiting();
        APIHelper.OrderEffectPicture(_sortId,(Empty result,HTTPStatus status)=>{
            return;
        });
        UIManager.Instance.BackUI();
    }

}
