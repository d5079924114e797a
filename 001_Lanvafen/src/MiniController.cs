/*
 * Switches the house plan between a 2D drawing mode and a 3D decorating mode, and routes the mini
 * view's buttons to a MiniModel. SetView creates the model and subscribes button clicks, the
 * SelectRoom event and the camera-switch event, and DestroyView removes the model and event
 * handlers. PassValue enters decorating with true and drawing with false. GoDecorate stops when
 * isHasPlan fails; otherwise ChangeToDecorate rebuilds walls, doorways, rooms, paving and
 * decorations, the camera is fitted from MiniModel.Calcule, and Load3DData is raised 0.6 s later.
 * GoDraw clears decoration bindings through ChangeToDraw and returns to the layout camera. Much of
 * the state lives in singletons keyed by the current plan id.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class MiniController : UIController
{
    /// <summary>
    /// DestroyView removes the model's methods by reference, so it must still be the instance that
    /// SetView subscribed.
    /// </summary>
    private MiniModel model;
    public MiniController() : base(UIType.MiniView, UILayer.Back, UIDepth.Forward)
    {
        resident = true;
    }

    public override void PassValue(params object[] args)
    {
        if (args != null && args.Length > 0)
        {
            // A first argument that is not a bool throws InvalidCastException at this cast.
            bool front = (bool)args[0];
            if (front)
            {
                GoDecorate();
            }
            else
            {
                GoDraw();
            }
        }
    }

    protected override void SetView()
    {
        if (view != null)
        {
            model = new MiniModel();
            (view as MiniView).godraw.onClick.AddListener(GoDrawBtnClick);
            (view as MiniView).goDecorate.onClick.AddListener(GoDecorateBtnClick);
            (view as MiniView).paste.onClick.AddListener(model.PasteDecorate);
            (view as MiniView).copy.onClick.AddListener(model.CopyDecorate);
            (view as MiniView).onekey.onClick.AddListener(model.OneKeyDecorate);
            (view as MiniView).rotate.onClick.AddListener(model.RotateDecorate);
            (view as MiniView).clear.onClick.AddListener(model.ClearDecorate);

            // The handler receives the previous and the current room id.
            EventDispatcher.AddListener<string, string>(MyEventType.SelectRoom, SelectHouse);
            CameraControl.Instance.OnStartSwitchCamera += OnSwitchCameraView;
        }
    }

    /// <summary>
    /// This does not call GoDraw; it passes menu index 3 to MainController.
    /// </summary>
    public void GoDrawBtnClick()
    {
        (UIManager.Instance.GetController(UIType.MainView) as MainController).GetDecorateMenu(3);
    }

    public void GoDecorateBtnClick()
    {
        GoDecorate();
        // GoDecorate returns early on the same failed check, and the menu is reset only when the
        // check passes.
        if (isHasPlan())
        {
            (UIManager.Instance.GetController(UIType.MainView) as MainController).ForceResetDecorateMenu();
        }
    }
    /// <summary>
    /// 进入装修时，方案中是否有空间，有空间则根据相关条件限制提示物体过多或放置在空白处
    /// </summary>
    /// <returns></returns>
    public bool isHasPlan()
    {
        // Each failure is reported through HTTPEvents.ErrorHandle with code -1. A plan with no
        // rooms fails, and so does a plan where PolygonInPolygon reports a room inside another
        // room.
        if (HousePlanHelper.Plan.Rooms.Count == 0)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.EmptyRoom_To_Decorate);
            return false;
        }
        if (Singleton<DataGenerator>.Instance.PolygonInPolygon())
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.EmptyRoom_To_RoomInRoom);
            return false;
        }
        return true;
    }

    //当迷你装修是开启时，处理相机切换时，这里只处理相机焦距改变的问题
    void OnSwitchCameraView(CameraView lastView, CameraView currentView)
    {
        // Example: going from roaming to VR gives the VR behaviour the roaming view's parameters,
        // and the next branch does the reverse.
        if (currentView == CameraView.VRView && lastView == CameraView.RoamingView)//VR跟步行互转
        {
            CameraParameter cp = CameraControl.Instance.GetCameraParameter(CameraView.RoamingView);
            CameraControl.Instance.GetCameraBehaviour(currentView).Parameter = cp;
        }
        else if (currentView == CameraView.RoamingView && lastView == CameraView.VRView)
        {
            CameraParameter cp = CameraControl.Instance.GetCameraParameter(CameraView.VRView);
            CameraControl.Instance.GetCameraBehaviour(currentView).Parameter = cp;

        }
        //步行相机切换调整位置面积偏小的时候相对于室内偏移一定距离以看清楚室内
        else if (currentView == CameraView.RoamingView && lastView != CameraView.PavingView && lastView != CameraView.GoodsView)
        {
            Vector3 pivot = Vector3.zero;
            Vector2 size = Vector2.zero;
            Vector3 yaw = Vector3.zero;
            Vector3 pitch = Vector3.zero;
            MiniModel.Calcule(ref pivot, ref yaw, ref pitch, ref size);
            CameraControl.Instance.GetCameraBehaviour(currentView).CorrectPosition(yaw, pitch);
        }

    }
    /// <summary>
    /// 将迷你装修的操作按钮移除它等于按钮也被移除了
    /// </summary>
    /// <param name="callback"></param>
    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as MiniView).paste.onClick.RemoveListener(model.PasteDecorate);
            (view as MiniView).copy.onClick.RemoveListener(model.CopyDecorate);
            (view as MiniView).onekey.onClick.RemoveListener(model.OneKeyDecorate);
            (view as MiniView).rotate.onClick.RemoveListener(model.RotateDecorate);
            (view as MiniView).clear.onClick.RemoveListener(model.ClearDecorate);
            EventDispatcher.RemoveListener<string, string>(MyEventType.SelectRoom, SelectHouse);
            CameraControl.Instance.OnStartSwitchCamera -= OnSwitchCameraView;
            // Only reached when a view exists, so the callback is not invoked when there is no
            // view.
            base.DestroyView(callback);
        }
    }
    /// <summary>
    /// 选房间位置变化
    /// </summary>
    /// <param name="last"></param>
    /// <param name="current"></param>
    private void SelectHouse(string last, string current)
    {
        DecorateMenuModel.curSelectRoomId = current;
        // An empty current id means no room is selected, which gives false.
        bool hasChange = current == string.Empty ? false : true;
        (view as MiniView).SelectHouseUIChange(hasChange);
    }

    public void GoDraw()
    {
        // Passing false keeps ChangeToDraw from calling SelectView(true).
        ChangeToDraw(false);
        (UIManager.Instance.GetController(UIType.MainView) as MainController).SelectOneMenu();
        (UIManager.Instance.GetController(UIType.SetSunView) as SetSunController).Display(true);
        (UIManager.Instance.GetController(UIType.ToolsView) as ToolsController).is3DView = false;
        UIManager.Instance.ShowUI(UIType.DrawView);
        UIManager.Instance.HideUI(UIType.CameraNavView);
        CameraControl.Instance.SwitchCameraView(CameraView.LayoutView);
        // An empty id clears the room selection.
        RoomController.SelectCheck(string.Empty);
        GlobalValue._2DParent.GetComponent<LineDraw>().enabled = true;
        (view as MiniView).GoDecorate(false);
        UIManager.Instance.HideUI(UIType.NewDecorateSortView);
        UIManager.Instance.DestroyUI(UIType.ReplaceGoodsView);
    }

    public void GoDecorate()
    {
        //判断是否有方案
        if (!isHasPlan())
        {
            return;
        }
        // ChangeToDecorate runs before the camera fit, so Calcule works on the rebuilt geometry.
        ViewHelper.Close();
        ChangeToDecorate();
        (UIManager.Instance.GetController(UIType.SetSunView) as SetSunController).Display(false);
        (UIManager.Instance.GetController(UIType.ToolsView) as ToolsController).is3DView = true;
        Vector3 pivot = Vector3.zero;
        Vector3 yaw = Vector3.zero;
        Vector3 pitch = Vector3.zero;
        Vector2 size = Vector2.zero;
        // Calcule fills all four values by ref, and all of them go to CorrectCamera before the
        // switch to the bird view.
        MiniModel.Calcule(ref pivot, ref yaw, ref pitch, ref size);
        CameraControl.Instance.CorrectCamera(pivot, yaw, pitch, size);
        UIManager.Instance.ShowUI(UIType.CameraNavView);
        CameraControl.Instance.SwitchCameraView(CameraView.BirdView);
        UIManager.Instance.HideUI(UIType.DrawView);
        GlobalValue._2DParent.GetComponent<LineDraw>().enabled = false;
        (view as MiniView).GoDecorate(true);
        GlobalValue.BgPlane.GetComponent<MeshRenderer>().enabled = false;
        Singleton<RoomManager>.Instance.RenderEnable(false);
        //由于加载其他Mono资源需要时间，导致卡顿，此后采用先通过动画收起操作界面，延时加载其他资源更好的提高用户体验
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(YieldLoad());
    }

    IEnumerator YieldLoad()
    {
        // Nothing stops this coroutine, so Load3DData fires 0.6 s later even if the mode is
        // switched back in the meantime.
        yield return new WaitForSeconds(0.6f);
        EventDispatcher.TriggerEvent(MyEventType.Load3DData);

    }
    /// <summary>
    /// 进入装修时，切换视图外立面，室内等生成模式及各材质
    /// </summary>
    public void ChangeToDecorate()
    {
        Singleton<DataController>.Instance.UpdateWallSurfacesData();
        Singleton<DataController>.Instance.CheckAloneWall();
        Singleton<StructuralPartManager>.Instance.GoDecorate();
        // These dictionaries are read by the current plan id, so entries for that id must already
        // exist.
        foreach (KeyValuePair<string, WallSurfacesController> wallSurfaceDic in Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id])
        {
            wallSurfaceDic.Value.WallFaceReset();
        }
        if (!HousePlanHelper.OldWall)
        {
            foreach (KeyValuePair<string, WallController> wall in Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id])
            {
                wall.Value.WallFaceReset();
            }
            // Checks each unordered pair of outer walls once; with three walls this gives (0,1),
            // (0,2) and (1,2), and all pairs are checked before any wall face is built.
            for (int ii = 0, iMax = DataController.outWall.Count; ii < iMax - 1; ii++)
            {
                for (int jj = ii + 1; jj < iMax; jj++)
                {
                    Singleton<DataController>.Instance.CheckOutWall(ii, jj);
                }
            }
            for (int ii = 0, iMax = DataController.outWall.Count; ii < iMax; ii++)
            {
                DataController.outWall[ii].CreateWallFace();
                // After the faces are built, each outer wall gets a fresh array of four zero
                // vectors.
                DataController.outWall[ii].outWallArray = new Vector3[4];
            }

        }

        Doorway door;
        // Walking from the end keeps the remaining indices valid if DeleteDoorway removes the
        // entry from Doorways.
        for (int ii = HousePlanHelper.Plan.Doorways.Count - 1; ii >= 0; ii--)
        {
            door = HousePlanHelper.Plan.Doorways[ii];
            // A doorway without a wall id is deleted. Every other doorway is attached to its wall
            // and given a 3D instance.
            if (string.IsNullOrEmpty(door.WallId))
            {
                Singleton<DoorwayManager>.Instance.DeleteDoorway(door);
                continue;
            }
            Singleton<DoorwayManager>.Instance.DoorwayDepend(door);
            Singleton<DoorwayManager>.Instance.Instantiate3DDoorway(door);
        }

        foreach (KeyValuePair<string, RoomController> roomDic in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
        {
            roomDic.Value.HideSideFace();
            roomDic.Value.ChangeFloorShader(true);
        }

        //生成铺装区域的3d物件
        Singleton<PavingAreaManager>.Instance.PavingUpdate();

        //读取方案时，把不存在的物品清除
        for (int ii = Singleton<DefaultDecorateManager>.Instance.DefalutDecorates[HousePlanHelper.PlanInfo.Id].Count - 1; ii >= 0; ii--)
        {
            Goods good = Singleton<DefaultDecorateManager>.Instance.DefalutDecorates[HousePlanHelper.PlanInfo.Id][ii];
            // Counts matches of AttachId against wall face ids, room ids and doorway ids, so a
            // decoration attached to any one of these survives.
            int attachCount = 0;
            for (int jj = 0; jj < HousePlanHelper.Plan.Walls.Count; jj++)
            {
                if (good.AttachId == HousePlanHelper.Plan.Walls[jj].WallFaceId)
                    attachCount++;
            }
            for (int jj = 0; jj < HousePlanHelper.Plan.Rooms.Count; jj++)
            {
                if (good.AttachId == HousePlanHelper.Plan.Rooms[jj].Id)
                    attachCount++;
            }
            for (int jj = 0; jj < HousePlanHelper.Plan.Doorways.Count; jj++)
            {
                if (good.AttachId == HousePlanHelper.Plan.Doorways[jj].Id)
                    attachCount++;
            }
            // Example: a decoration whose AttachId matches nothing, or whose Path is empty, is
            // removed. The loop runs backward, so RemoveAt does not skip entries.
            if (attachCount == 0 || string.IsNullOrEmpty(good.Path))
            {
                Singleton<DefaultDecorateManager>.Instance.DefalutDecorates[HousePlanHelper.PlanInfo.Id].RemoveAt(ii);
            }
        }
        Singleton<DataGenerator>.Instance.loadBool = false;
        Singleton<OperationHandler>.Instance.HandleParam();
        // Clearing the history keeps undo from stepping back across the mode switch.
        HousePlanHelper.UndoRedo.Clear();

        Singleton<DoorwayManager>.Instance.deleteToCreate.Clear();
        // Replaced with an empty list, so the outer-wall loops above only see walls collected
        // before this call.
        DataController.outWall = new List<WallController>();

        //装修界面防墙穿墙
        Singleton<DataController>.Instance.SelectView(false);
    }
    /// <summary>
    /// 进入设计界面，切换视图外立面，室内等不同生成模式的材质，清除物品绑定
    /// </summary>
    public void ChangeToDraw(bool atonce)
    {
        // Entering draw mode drops the current plan's decoration list and handler entries, and
        // ChangeToDecorate rebuilds from what remains.
        Singleton<DefaultDecorateManager>.Instance.DefalutDecorates[HousePlanHelper.PlanInfo.Id].Clear();
        Singleton<OperationHandler>.Instance.HandleDic[HousePlanHelper.PlanInfo.Id].Clear();

        Singleton<StructuralPartManager>.Instance.GoDraw();

        // GoDraw passes false, so only other callers can trigger SelectView(true) here.
        if (atonce)
        {
            Singleton<DataController>.Instance.SelectView(true);
        }

        foreach (KeyValuePair<string, RoomController> roomDic in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
        {
            roomDic.Value.ChangeFloorShader(false);
        }
    }
}
