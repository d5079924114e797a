/*
 * Drives the mini-map panel and turns clicks on it into room selection and camera moves. The
 * display toggle shows or hides the panel, animates it and switches each room controller of the
 * current plan between the null and 3D cameras. Update records each press; on release, HitIsValid
 * raycasts through the navigation camera onto floor meshes under GlobalValue.JZ/Floor. The room
 * key comes from the mesh name, and EnterRoom selects the room and moves the walking camera. The O
 * key switches between drawing and decorating.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class MiniView : ViewPresenter
{
    public Toggle display;

    public RectTransform displayImage;

    public GameObject displayPanel;

    public RectTransform group;

    public RectTransform navigation;

    public Button godraw;
    public Button goDecorate;

    public Button onekey;
    public Button copy;
    public Button paste;
    public Button rotate;
    public Button clear;

    /// <summary>
    /// Filled by the raycast in HitIsValid and read by Update right after it succeeds.
    /// </summary>
    private RaycastHit hit;

    /// <summary>
    /// Pointer position and time of the latest press, recorded only while the panel group is
    /// active.
    /// </summary>
    private Vector3 lastMouseDown;

    private float mouseDownTime;

    protected override void WhenAwake()
    {
        display.onValueChanged.AddListener(DisplayMiniView);
        group.gameObject.SetActive(false);
        rotate.interactable = false;
    }

    /// <summary>
    /// 小地图UI动画.
    /// </summary>
    private void DisplayMiniView(bool isOn)
    {
        group.gameObject.SetActive(isOn);
        displayPanel.SetActive(!isOn);

        CameraControl.Instance.OpenNavView = isOn;
        if (isOn)
        {
            // Opening rotates displayImage by 180° and slides navigation to x 0 in 0.25 s; closing
            // reverses both, sliding it back to x 425.
            displayImage.DORotate(new Vector3(0, 0, 180), 0.25f).Play();
            navigation.DOAnchorPosX(0, 0.25f).Play();
            //开小地图
            foreach (var roomController in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
            {
                roomController.Value.SetNullCamera();
            }
        }
        else
        {
            displayImage.DORotate(Vector3.zero, 0.25f).Play();
            navigation.DOAnchorPosX(425, 0.25f).Play();
            //关小地图 房间切换回3DView
            foreach (var roomController in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
            {
                roomController.Value.Set3DCamera();
            }
        }
    }

    public void GoDecorate(bool go)
    {
        // Ignored while a line-draw state is active.
        if (LineDraw.State != DrawState.none)
        {
            return;
        }

        if (go)
        {
            display.gameObject.SetActive(true);

            goDecorate.gameObject.SetActive(false);
            godraw.gameObject.SetActive(true);
        }
        else
        {
            // Setting isOn to false raises onValueChanged if it was on, so DisplayMiniView closes
            // the panel and restores 3D cameras before the toggle is hidden.
            display.isOn = false;
            display.gameObject.SetActive(false);

            goDecorate.gameObject.SetActive(true);
            godraw.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 若在屏幕未Up之前移动5以外距离则返回值为false
    /// </summary>
    private bool HitIsValid
    {
        get
        {
            // The move test uses squared pixels: moving 2 right and 1 up gives 4 + 1 = 5, which is
            // not under 5, so the release is rejected. The && chain stops early, so hit is
            // refreshed only when the pointer stayed put and is over this UI; the ray reaches 200
            // units on layer layerToDM.
            return (Input.mousePosition - lastMouseDown).sqrMagnitude < 5f && UIUtility.IsHitUI(transform) &&
                   Physics.Raycast(CameraControl.Instance.NavViewCamera.ScreenPointToRay(Input.mousePosition), out hit,
                       200, 1 << GlobalValue.layerToDM);
        }
    }

    private void Update()
    {
        #region 鼠标事件相关

        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            if (group.gameObject.activeSelf)
            {
                mouseDownTime = Time.time;
                lastMouseDown = Input.mousePosition;
            }
        }

        //MouseUp
        if (Input.GetMouseButtonUp(1) && HitIsValid && GlobalValue.JZ &&
            hit.collider.transform.parent == GlobalValue.JZ.Find("Floor").transform)
        {
            var model = hit.collider.gameObject;
            if (model.name != "floor")
            {
                // The first six characters of the mesh name are dropped to get the room key; the
                // mesh named "floor" is skipped.
                var roomName = model.name.Remove(0, 6);
                if (Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id].ContainsKey(roomName))
                {
                    EnterRoom(roomName);
                }
            }
        }

        if (Input.GetMouseButtonUp(0) && HitIsValid && GlobalValue.JZ &&
            hit.collider.transform.parent == GlobalValue.JZ.Find("Floor").transform)
        {
            var model = hit.collider.gameObject;
            if (model.name != "floor")
            {
                var roomName = model.name.Remove(0, 6);
                if (Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id].ContainsKey(roomName))
                {
                    // && binds before ||. A press held over 0.5 s always enters the room; a short
                    // click enters only while roaming on a room that is not already selected, and
                    // otherwise just selects it.
                    if (Time.time - mouseDownTime > 0.5f ||
                        CameraControl.Instance.CurrentView == CameraView.RoamingView &&
                        DecorateMenuModel.curSelectRoomId != roomName)
                    {
                        EnterRoom(roomName);
                    }
                    else
                    {
                        Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][roomName].Select();
                    }
                }
            }
        }

        #endregion 鼠标事件相关

        // Placed after the mouse handling so that typing in a field suppresses only the shortcut.
        if (UIUtility.IsFocusOnInputField)
        {
            return;
        }

        //输入快捷键切换
        if (Input.GetKeyDown(KeyCode.O))
        {
            // godraw is visible after GoDecorate(true), so O goes to drawing; otherwise the draw
            // state is reset before returning to decorating.
            if (godraw.gameObject.activeSelf)
            {
                (Singleton<UIManager>.Instance.GetController(UIType.MiniView) as MiniController).GoDrawBtnClick();
            }
            else
            {
                (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).InitDrawState();
                (Singleton<UIManager>.Instance.GetController(UIType.MiniView) as MiniController).GoDecorateBtnClick();
            }
        }
    }

    public void EnterRoom(string roomName)
    {
        //进入房间
        if (DecorateMenuModel.curSelectRoomId != roomName)
        {
            Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][roomName].Select();
        }

        // Outside roaming only the view is switched. Inside it, Calcule's argument order means
        // gizmoPos gets the stepped-back standing point and entrancePos the room centre, both
        // passed to CorrectPosition.
        if (CameraControl.Instance.CurrentView != CameraView.RoamingView)
        {
            CameraControl.Instance.SwitchCameraView(CameraView.RoamingView);
        }
        else
        {
            Vector3 cameraTarget = Vector3.zero;
            Vector2 lookAngle = Vector2.zero;
            Vector3 gizmoPos = Vector3.zero;
            Vector3 entrancePos = Vector3.zero;

            MiniModel.Calcule(ref cameraTarget, ref gizmoPos, ref entrancePos, ref lookAngle);
            CameraControl.Instance.GetCameraBehaviour(CameraView.RoamingView).CorrectPosition(gizmoPos, entrancePos);
        }
    }


    public override void Show(System.Action callback = null)
    {
        state = UIState.Show;
    }

    /// <summary>
    /// 户型被选中-- 则解锁一些按钮
    /// </summary>
    /// <param name="select"></param>
    public void SelectHouseUIChange(bool select)
    {
        // rotate starts disabled in WhenAwake and is enabled only while a house plan is selected.
        if (select)
        {
            if (!rotate.interactable) rotate.interactable = true;
        }
        else
        {
            if (rotate.interactable) rotate.interactable = false;
        }
    }
}
