/*
 * Controls the paving tool view. PassValue enables AreaDraw and starts paving with the given
 * arguments. StartDrag reads a paving id from the dragged object's name and fetches that paving
 * cell. A coroutine then waits until mousePosition is set before raising AddPaving with the cell,
 * position and paving name. Closing asks for confirmation first, and ExecuteClose closes AreaDraw
 * and the view.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

/// <summary>
/// 添加铺贴控制器
/// </summary>
public class JoinToolController : UIController {
    private JoinToolView joinView;

    /// <summary>
    /// StartDrag sets this to null, and YieldAddPaving waits until it is non-null before raising
    /// AddPaving.
    /// </summary>
    private IVector3 mousePosition;
    public JoinToolController () : base (UIType.JoinToolView, UILayer.Back, UIDepth.Forward) {
        isJudgeClose = true;
    }

    public override void PassValue (params object[] args) {
        base.PassValue (args);
        GlobalValue._2DParent.GetComponent<AreaDraw> ().enabled = true;
        AreaDraw.BeginPaving(args);      
    }

    protected override void SetView () {
        if (view != null) {
            joinView = view as JoinToolView;
            // The view's min toggle group is forced to state 0 each time the view is set.
            joinView.minTogGroup.ForceChangeState (0);
        }
    }

    private void MinClickEvent (GameObject clickObject) {

    }

    /// <summary>
    /// 开始拖拽回掉
    /// </summary>
    /// <param name="go"></param>
    public void StartDrag (GameObject go,string pavingname) {
        mousePosition = null;
        // The dragged object's name must parse as an integer paving id.
        int index = int.Parse (go.name);
        APIHelper.GetPavingCell (index, (result, status) => {
            if (status == HTTPStatus.OK) {
                // The coroutine runs on the view's MonoBehaviour, so Unity stops it if that view
                // object is destroyed.
                joinView.StartCoroutine (YieldAddPaving (result,pavingname));
            }
        });
    }

    /// 等待结果回调
    /// <summary>
    /// 等待结果回调
    /// </summary>
    /// <returns>The add paving.</returns>
    /// <param name="pavingCell">Paving cell.</param>
    private IEnumerator YieldAddPaving (PavingCell pavingCell,string pavingname) {
        yield return new WaitUntil (() => {
            return !(mousePosition == null);
        });
        if (pavingCell != null) {
            // A null cell from the request raises no event, even after waiting.
            EventDispatcher.TriggerEvent<PavingCell,IVector3,string> (MyEventType.AddPaving, pavingCell, mousePosition,pavingname);
        }
    }

    /// <summary>
    /// 添加铺贴点击关闭回掉
    /// </summary>
    /// <param name="callback"></param>
    public override void NeedJudgeView (Action callback = null) {
        // If the user confirms leaving, the view closes with false and then the optional callback
        // runs.
        MessageBoxView.DisplayWithContent (MessageInfoStr.Prompt, MessageInfoStr.Leave_Cur_View, MessageInfoStr.Cancel, MessageInfoStr.Sign_Out, string.Empty, null, () => {
            (view as JoinToolView).Close (false);
            if (callback != null) {
                callback ();
            }
        }, null);
    }

    /// <summary>
    /// 点击关闭时的回掉
    /// </summary>
    public void ExecuteClose() {
        // Closes the drawing component first, then the view.
        GlobalValue._2DParent.GetComponent<AreaDraw> ().Close ();
        (view as JoinToolView).ExecuteClose ();
    }

    /// <summary>
    /// 隐藏或者显示右边界面
    /// </summary>
    /// <param name="trueFalse"></param>
    public void HideOrActiveRightView(bool trueFalse)
    {
        // JoinGoodsView calls this to hide the right area when it opens and to show it again when
        // it is destroyed.
        joinView.threeArea.gameObject.SetActive(trueFalse);
    }


}
