/*
 * Static handlers behind the decoration menu bar. They open plan views, undo, redo and clear
 * edits, save or copy the current plan, and enter VR. They also take screenshots and cube
 * panoramas, and adjust UI and room cameras when the camera view changes. Several handlers branch
 * on CameraControl.Instance.CurrentView: layout-view work goes straight to HousePlanHelper, while
 * other views are reached through EventDispatcher events. Save is the shared gate: DecorateList,
 * PlanInfo and the ordinary panorama path call it when HousePlanHelper.Plan.Changed, and they
 * continue only from its success callback. All state lives in singletons and static helpers such
 * as HousePlanHelper, MainModel, PersonalModel and UIManager; this class has no fields.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;

/// <summary>
/// 菜单栏行为控制
/// </summary>
public static class MenuBarBehaviour
{
    /// <summary>
    /// 布置清单
    /// </summary>
    public static void DecorateList()
    {
        // Unsaved changes are saved first so the list view shows the stored plan. If Save refuses
        // the plan, the submit fails or the name prompt is cancelled, the callback never passes
        // true and no view opens.
        if (HousePlanHelper.Plan.Changed)
        {
            Save(-1f, (success) =>
            {
                if (success)
                {
                    Singleton<UIManager>.Instance.ShowUI(UIType.DecorationListView, null, HousePlanHelper.PlanInfo);
                }
            });
        }
        else
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.DecorationListView, null, HousePlanHelper.PlanInfo);
        }
    }

    /// <summary>
    /// 布置主页
    /// </summary>
    public static void PlanInfo()
    {
        // Same save-then-show pattern as DecorateList, but it opens EditPlanView.
        if (HousePlanHelper.Plan.Changed)
        {
            Save(-1f, (success) =>
            {
                if (success)
                {
                    Singleton<UIManager>.Instance.ShowUI(UIType.EditPlanView, null, HousePlanHelper.PlanInfo);
                }
            });
        }
        else
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.EditPlanView, null, HousePlanHelper.PlanInfo);
        }
    }

    /// <summary>
    /// 撤销
    /// </summary>
    public static void UnDo()
    {
        // In the 2D layout view the undo history is held by HousePlanHelper.UndoRedo; every other
        // view handles undo itself through the Undo event.
        if (CameraControl.Instance.CurrentView == CameraView.LayoutView)
        {
            // The rollback flag stays true while the step is rolled back and the selection, wall
            // and vertex views are closed, and it is reset only at the end.
            HousePlanHelper.UndoRedo.rollback = true;
            HousePlanHelper.UndoRedo.StepRollback();
            // After rolling back, the room selection and the wall and vertex views are closed so
            // none of them stays open across the changed plan.
            ViewHelper.Close();
            DecorateMenuModel.curSelectRoomId = null;
            Singleton<WallManager>.Instance.CloseAB();
            Singleton<VertexManager>.Instance.CloseView();
            HousePlanHelper.UndoRedo.rollback = false;
        }
        else
        {
            EventDispatcher.TriggerEvent(MyEventType.Undo);
        }
    }

    /// <summary>
    /// 反撤销
    /// </summary>
    public static void ReDo()
    {
        // Unlike UnDo, the layout branch only steps forward; it neither sets the rollback flag nor
        // closes any views.
        if (CameraControl.Instance.CurrentView == CameraView.LayoutView)
        {
            HousePlanHelper.UndoRedo.StepForward();
        }
        else
        {
            EventDispatcher.TriggerEvent(MyEventType.Redo);
        }
    }

    /// <summary>
    /// 清理
    /// </summary>
    public static void Clean()
    {
        // Both branches ask for confirmation in a message box and act only from its confirm
        // callback, so cancelling changes nothing.
        if (CameraControl.Instance.CurrentView == CameraView.LayoutView)
        {
            MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Delete_All_Renovation, MessageInfoStr.Clear, null, MessageInfoStr.Cancel, () =>
            {
                EventDispatcher.TriggerEvent<bool>(MyEventType.Clear, true);
            });
        }
        else
        {
            // With no room selected (null or empty id) the prompt warns about clearing all
            // decoration; with a room selected it names only that room's decoration.
            string content = string.IsNullOrEmpty(DecorateMenuModel.curSelectRoomId) ? MessageInfoStr.Clear_All_Renovation : MessageInfoStr.Clear_Select_Renovation;
            MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, content, MessageInfoStr.Clear, null, MessageInfoStr.Cancel, () =>
            {
                // curSelectRoomId is read again when the user confirms, not when the prompt
                // opened, and it may be null or empty here.
                EventDispatcher.TriggerEvent<string>(MyEventType.ClearDecorate, DecorateMenuModel.curSelectRoomId);
            });
        }
    }

    /// <summary>
    /// 保存计划
    /// </summary>
    /// <param name="result">-1: 保存; 1: 另存为</param>
    /// <param name="_success">保存结果回调</param>
    public static void Save(float result = -1, Action<bool> _success = null)
    {
        // A plan with no rooms is refused with an error before anything is changed, and _success
        // is never called, so callers waiting on it do nothing.
        if (HousePlanHelper.Plan.Rooms.Count == 0)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.EmptyRoom_To_Save);
            return;
        }
        // Area and the layout summary are recomputed on the shared PlanInfo so they go out with
        // this submit.
        HousePlanHelper.PlanInfo.InnerArea = HousePlanHelper.InnerArea();

        //获得户型信息（几室几厅等）
        int[] sumAry = HousePlanHelper.GetHouseLayout();
        HousePlanHelper.PlanInfo.HouseLayout = string.Empty;

        // Each of the first four counts from GetHouseLayout is appended with its suffix only when
        // positive; for example {3,2,1,0} gives 3室2厅1卫, and all zeros leave an empty string.
        if (sumAry[0] > 0) HousePlanHelper.PlanInfo.HouseLayout += sumAry[0] + "室";
        if (sumAry[1] > 0) HousePlanHelper.PlanInfo.HouseLayout += sumAry[1] + "厅";
        if (sumAry[2] > 0) HousePlanHelper.PlanInfo.HouseLayout += sumAry[2] + "卫";
        if (sumAry[3] > 0) HousePlanHelper.PlanInfo.HouseLayout += sumAry[3] + "厨";


        // info refers to the same object as HousePlanHelper.PlanInfo, so the name and time set in
        // tempok change the shared plan info itself.
        HousePlanInfo info = HousePlanHelper.PlanInfo;
        // result -1 is a plain save, which asks for a name; any other value (PlanSaveAs passes 1)
        // submits without a prompt.
        bool isSave = result == -1;

        List<HousePlanInfo> list = Singleton<PersonalModel>.Instance.designList;
        HousePlanInfo designinfo = null;
        if (list != null && list.Count > 0)
        {
            // A plan already in the personal design list, matched on both Id and Name, skips the
            // name prompt and is not inserted into the list again after submit.
            designinfo = list.Find((p) =>
            {
                return p.Id == info.Id && p.Name == info.Name;
            });
            if (designinfo != null)
            {
                isSave = false;
            }
        }
        else
        {
            // A null or empty list only triggers a refresh; this call still goes on with
            // designinfo null, so the plan is treated as new.
            Singleton<PersonalModel>.Instance.UpdateDesignList();
        }

        UnityAction tempok = () =>
        {
            // Empty input keeps the current name and modify time; otherwise both are updated
            // before submitting.
            if (!string.IsNullOrEmpty(MessageBoxView.Instance.input.TextContent))
            {
                info.Name = MessageBoxView.Instance.input.TextContent;
                // ModifyTime is local time formatted as yyyyMMdd HH:mm:ss, a space between date
                // and time.
                info.ModifyTime = DateTime.Now.ToString("yyyyMMdd HH:mm:ss");

                //刷新计划构件里相应计划信息
                for (int i = 0; i < Singleton<MainModel>.Instance.planInfos.Count; i++)
                {
                    // Only the first main-view plan card with the same Id is renamed.
                    if (Singleton<MainModel>.Instance.planInfos[i].Id == HousePlanHelper.PlanInfo.Id)
                    {
                        (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).UpdatePlanName(i);
                        break;
                    }
                }
            }
            // Submission reports back through a callback; a plan not yet in designList is put at
            // its front only on success, and the caller's callback gets the same result.
            HousePlanHelper.Submit((success) =>
            {
                if (success && designinfo == null)
                {
                    Singleton<PersonalModel>.Instance.designList.Insert(0, info);
                }
                if (_success != null)
                {
                    _success(success);
                }
            });
        };

        if (isSave)
        {
            MessageBoxView.DisplayWithInput(MessageInfoStr.PlanName, HousePlanHelper.PlanInfo.Name, MessageInfoStr.Sure, MessageInfoStr.Cancel, string.Empty, tempok);
        }
        else
        {
            tempok();
        }
    }

    /// <summary>
    /// 计划另存为开始
    /// </summary>
    public static void PlanSaveAs()
    {
        // Runs only when the user confirms the dialog below. SaveAs reads the typed name from that
        // dialog's input.
        UnityAction uokAction = () =>
        {
            string newName = HousePlanHelper.PlanInfo.Name + LanguageHelper.Lang("副本");
            if (string.IsNullOrEmpty(newName))
            {
                HTTPEvents.ErrorHandle(-1, InfoStr.Empty_PlanName);
            }

            // SaveAs must run before Save so the submit carries the copy's new id and name; with
            // result 1 Save submits without another prompt.
            SaveAs();
            Save(1, null);
        };

        // The suggested name is the current plan name followed by the localized 副本 text.
        MessageBoxView.DisplayWithInput(MessageInfoStr.Plan_Save_As, HousePlanHelper.PlanInfo.Name + LanguageHelper.Lang("副本"), MessageInfoStr.Save,
            MessageInfoStr.Cancel, string.Empty, uokAction);
    }

    /// <summary>
    /// 计划另存为结束
    /// </summary>
    static void SaveAs()
    {
        // The copy gets a fresh GUID id; the old id is kept to find the plan's list slot and scene
        // object and for the manager and event calls.
        string newPlanId = Guid.NewGuid().ToString();
        string planId = HousePlanHelper.PlanInfo.Id;


        // The manager is told of the copy, with both ids, before the in-memory plan is swapped.
        ManagerHelper.PlanSaveAs(planId, newPlanId);

        HousePlan copyPlan = Helper.Clone(HousePlanHelper.Plan);
        copyPlan.Id = newPlanId;

        // The cloned info is marked Modified, named from the dialog input and given AccessLevel 1,
        // on top of the new id.
        HousePlanInfo copyInfo = Helper.Clone(HousePlanHelper.PlanInfo);
        copyInfo.Modified = true;
        copyInfo.Id = newPlanId;
        copyInfo.Name = MessageBoxView.Instance.input.TextContent;
        copyInfo.AccessLevel = 1;

        // Loading the clones makes the copy the current HousePlanHelper plan, with a new Material
        // built from the current skybox.
        HousePlanHelper.Load(copyInfo, copyPlan, new Material(HousePlanHelper.Skybox));

        // If no entry has the old id, planIndex stays 0 and the first slot is the one replaced.
        int planIndex = 0;
        for (int i = 0; i < Singleton<MainModel>.Instance.planInfos.Count; i++)
        {
            if (Singleton<MainModel>.Instance.planInfos[i].Id == planId)
            {
                planIndex = i;
                break;
            }
        }

        // The copy replaces the original at the same index in both planInfos and plans, so the two
        // lists stay aligned.
        Singleton<MainModel>.Instance.planInfos[planIndex] = copyInfo;

        Singleton<MainModel>.Instance.plans[planIndex] = copyPlan;

        (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).UpdatePlanName(planIndex);

        // The scene object named after the old id is renamed to the new id, so lookups by the
        // current plan id still find it.
        GlobalValue.PlanRoot.Find(planId).name = newPlanId;

        Singleton<DataController>.Instance.CurPlanId = newPlanId;

        HousePlanHelper.FillData();

        // Listeners get the old and new ids only after all local state has switched to the copy.
        EventDispatcher.TriggerEvent<string, string>(MyEventType.PlanSaveAs, planId, newPlanId);
    }

    /// <summary>
    /// VR
    /// </summary>
    public static void EnterVR()
    {
        // VR can only be entered from a 3D view; None, goods and layout views show an error
        // instead.
        if (CameraControl.Instance.CurrentView == CameraView.None
            || CameraControl.Instance.CurrentView == CameraView.GoodsView
            || CameraControl.Instance.CurrentView == CameraView.LayoutView)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Into_Renovation_View);
            return;
        }

        CameraControl.Instance.SwitchCameraView(CameraView.VRView);
    }

    /// <summary>
    /// 拍摄照片
    /// </summary>
    public static void CaptureCamera()
    {
        // Does nothing while a line drawing is in progress.
        if (LineDraw.State != DrawState.none)
        {
            return;
        }

        string roomId = string.Empty;
        // Outside roaming view these defaults are kept: an empty room id and the 俯视图 label.
        string roomName = "俯视图";


        // In roaming view the photo is tagged with the first room whose outline contains the
        // camera's x/z position; if none does, the defaults stay.
        if (CameraControl.Instance.CurrentView == CameraView.RoamingView)
        {
            Vector3 position = Camera.main.transform.position;

            List<RoomController> list = new List<RoomController>();
            foreach (var room in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
            {
                list.Add(room.Value);
            }

            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].PointInRoom(new Vector2(position.x, position.z)))
                {
                    roomId = list[i].Model.Id;
                    roomName = list[i].RoomName;
                    break;
                }
            }

        }

        EffectPicture effectPicture = new EffectPicture
        {
            RoomId = roomId,
            Name = roomName
        };

        // Highlighting is turned off for the shot and put back to its earlier state afterwards.
        // The grid is hidden here and shown again inside the private CaptureCamera.
        HighlightingEffect highlighting = Camera.main.GetComponent<HighlightingEffect>();

        bool isHighlightingEInitiallyEnabled = false;
        if (highlighting)
        {
            isHighlightingEInitiallyEnabled = highlighting.enabled;
            highlighting.enabled = false;
        }

        GlobalValue.ToggleGrid(false);

        // Holding 2 or 4 scales the 1920x1080 base size; if both are held 4 wins, so 4 gives
        // 7680x4320.
        int multiple = 1;
        if (Input.GetKey(KeyCode.Alpha2))
        {
            multiple = 2;
        }
        if (Input.GetKey(KeyCode.Alpha4))
        {
            multiple = 4;
        }

        // The screenshot is rendered synchronously while building the arguments, so it runs with
        // highlighting and grid still off.
        Singleton<UIManager>.Instance.ShowUI(UIType.CaptureEditorView, null, CaptureCamera(Camera.main, new Rect(0.0f, 0.0f, 1920 * multiple, 1080 * multiple)), effectPicture);

        if (highlighting)
        {
            highlighting.enabled = isHighlightingEInitiallyEnabled;
        }
    }

    /// <summary>
    /// 相机截图
    /// </summary>
    private static Texture2D CaptureCamera(Camera camera, Rect rect)
    {
        // Renders the camera once into a temporary render texture of the rect size and copies it
        // into a CPU-side RGB24 texture. The render texture is then released and destroyed, and
        // the caller owns the returned Texture2D.
        RenderTexture renderTexture = new RenderTexture((int)rect.width, (int)rect.height, 0);
        renderTexture.antiAliasing = 8;
        renderTexture.hideFlags = HideFlags.HideAndDontSave;

        camera.targetTexture = renderTexture;
        camera.Render();

        // ReadPixels reads from RenderTexture.active, so it must be set before reading and cleared
        // afterwards.
        RenderTexture.active = renderTexture;

        Texture2D texture2D = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        texture2D.hideFlags = HideFlags.HideAndDontSave;
        texture2D.ReadPixels(rect, 0, 0);
        texture2D.Apply();

        // Clearing targetTexture returns the camera to rendering on screen.
        camera.targetTexture = null;
        RenderTexture.active = null;

        renderTexture.Release();
        UnityEngine.Object.DestroyImmediate(renderTexture);

        // The grid is shown again here even for callers that never hid it, such as
        // ICapturePanorama.
        GlobalValue.ToggleGrid(true);

        return texture2D;
    }

    /// <summary>
    /// 全景拍摄
    /// </summary>
    public static void CapturePanorama()
    {
        // Panoramas can only be taken in roaming view.
        if (CameraControl.Instance.CurrentView != CameraView.RoamingView)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Plese_Into_Roam);
            return;
        }

        // Right Ctrl with 3, 6 or 9 writes equirectangular panoramas at that size as JPG files in
        // the parent of Application.dataPath. With no size key held, nothing is written and
        // nothing is saved or uploaded.
        if (Input.GetKey(KeyCode.RightControl))
        {
            Texture2D[] panoramaTextures;
            if (Input.GetKey(KeyCode.Alpha3))
            {
                panoramaTextures = TextureHelper.PanoramaCapture(PanoramaLayoutType.Equirectangular, PanoramaSizeType._3K);
            }
            else if (Input.GetKey(KeyCode.Alpha6))
            {
                panoramaTextures = TextureHelper.PanoramaCapture(PanoramaLayoutType.Equirectangular, PanoramaSizeType._6K);
            }
            else if (Input.GetKey(KeyCode.Alpha9))
            {
                panoramaTextures = TextureHelper.PanoramaCapture(PanoramaLayoutType.Equirectangular, PanoramaSizeType._12K);
            }
            else
            {
                panoramaTextures = new Texture2D[0];
            }

            foreach (var item in panoramaTextures)
            {
                File.WriteAllBytes(Application.dataPath + "/../" + item.name + ".jpg", item.EncodeToJPG());
                // Each texture is destroyed once its file is written.
                GameObject.Destroy(item);
            }

        }
        else if (HousePlanHelper.Plan.Changed)
        {
            // The ordinary path saves unsaved changes first and uploads only after a successful
            // save.
            Save(-1f, (success) =>
            {
                if (success)
                {
                    ICapturePanorama();
                }
            });
        }
        else
        {
            ICapturePanorama();
        }
    }

    /// <summary>
    /// Renders a cubemap from the main camera and encodes its six faces as JPG. It uploads them
    /// with a 1920x1080 screenshot, the room containing the camera and the camera pose, then shows
    /// the result when the server answers normally.
    /// </summary>
    static void ICapturePanorama()
    {
        // The room lookup matches CaptureCamera's, except that the name defaults to empty when the
        // camera is in no room.
        string roomId = string.Empty;
        string roomName = string.Empty;

        Vector3 position = Camera.main.transform.position;

        List<RoomController> list = new List<RoomController>();
        foreach (var room in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
        {
            list.Add(room.Value);
        }

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].PointInRoom(new Vector2(position.x, position.z)))
            {
                roomId = list[i].Model.Id;
                roomName = list[i].RoomName;
                break;
            }
        }

        // Face size is 1024 by default, 2048 with 2 held and 4096 with 8 held; 8 wins if both are
        // held.
        int superSize = 1024;
        if (Input.GetKey(KeyCode.Alpha2))
        {
            superSize = 2048;
        }
        if (Input.GetKey(KeyCode.Alpha8))
        {
            superSize = 4096;
        }

        Dictionary<string, string> filenames = new Dictionary<string, string>();
        filenames["NegativeX"] = "right";
        filenames["PositiveX"] = "left";
        filenames["NegativeY"] = "up";
        filenames["PositiveY"] = "down";
        filenames["NegativeZ"] = "front";
        filenames["PositiveZ"] = "back";

        // The shared post-processing profile asset is loaded so screen-space reflection can be
        // forced on for the cubemap render. Its earlier state is restored right after
        // RenderToCubemap.
        PostProcessingProfile postProcessingProfile = Resources.Load<PostProcessingProfile>("PostProcessingProfile");

        HighlightingEffect highlighting = Camera.main.GetComponent<HighlightingEffect>();

        HBAO hBAO = Camera.main.GetComponent<HBAO>();

        bool isHighlightingEInitiallyEnabled = false;
        bool screenSpaceReflectionInitiallyEnabled = postProcessingProfile.screenSpaceReflection.enabled;

        if (!screenSpaceReflectionInitiallyEnabled)
        {
            postProcessingProfile.screenSpaceReflection.enabled = true;
        }

        if (highlighting)
        {
            isHighlightingEInitiallyEnabled = highlighting.enabled;
            highlighting.enabled = false;
        }

        Cubemap cubemap = new Cubemap(superSize, TextureFormat.RGB24, false);
        cubemap.hideFlags = HideFlags.HideAndDontSave;

        Camera.main.RenderToCubemap(cubemap);

        postProcessingProfile.screenSpaceReflection.enabled = screenSpaceReflectionInitiallyEnabled;

        // Faces are copied pixel by pixel in CubemapFace order PositiveX, NegativeX, PositiveY,
        // NegativeY, PositiveZ, NegativeZ, which is the order passed to the upload. At 4096 this
        // is 16,777,216 SetPixel calls per face.
        byte[][] textures = new byte[6][];
        for (int i = 0; i < 6; i++)
        {
            Texture2D texture2D = new Texture2D(superSize, superSize, TextureFormat.RGB24, false);

            CubemapFace _2DMapFace = (CubemapFace)i;
            for (int j = 0; j < superSize; j++)
            {
                for (int k = 0; k < superSize; k++)
                {
                    texture2D.SetPixel(j, k, cubemap.GetPixel(_2DMapFace, j, k));
                }
            }
            textures[i] = texture2D.EncodeToJPG();
            // Each face texture is destroyed once encoded, and the cubemap after all six.
            UnityEngine.Object.DestroyImmediate(texture2D);
        }
        UnityEngine.Object.DestroyImmediate(cubemap);

        // The screenshot argument is rendered before the upload starts, with highlighting still
        // off, and its CaptureCamera call shows the grid again.
        APIHelper.DoWaiting();
        APIHelper.UploadPanoramaPicture(
            textures[0], textures[1], textures[2], textures[3], textures[4], textures[5],
            HousePlanHelper.Plan.Id,
            roomId,
            roomName,
            string.Empty,
            Camera.main.transform.position.ToString(),
            Camera.main.transform.eulerAngles.ToString(),
            CaptureCamera(Camera.main, new Rect(0.0f, 0.0f, 1920f, 1080f)).EncodeToJPG(90),
            0,
            0,
            -1,
            "3K",
            (result, status) =>
            {
                // PanoramaTipsView opens only on a normal HTTP status; other statuses show nothing
                // here.
                if (status == HTTPStatus.Normal)
                {
                    Singleton<UIManager>.Instance.ShowUI(UIType.PanoramaTipsView, null, result);
                }
            });

        // Highlighting is restored right after the upload is started, not when it completes.
        if (highlighting)
        {
            highlighting.enabled = isHighlightingEInitiallyEnabled;
        }
    }

    /// <summary>
    /// 切换视角的修改
    /// </summary>
    public static void OnEndSwitchCamera(CameraView lastView, CameraView currentView)
    {
        // Entering layout view clears face state on every wall surface and wall of the current
        // plan, switches each room to its 2D camera and shows the sun panel; any other view hides
        // that panel.
        if (currentView == CameraView.LayoutView)
        {
            foreach (var item in Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id])
            {
                item.Value.WallFaceClear();
            }

            foreach (var item in Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id])
            {
                item.Value.WallFaceClear();
            }

            foreach (var room in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
            {
                room.Value.Set2DCamera();
            }

            Singleton<DataController>.Instance.SelectView(true);
            (Singleton<UIManager>.Instance.GetController(UIType.SetSunView) as SetSunController).Display(true);
        }
        else
        {
            (Singleton<UIManager>.Instance.GetController(UIType.SetSunView) as SetSunController).Display(false);
        }

        // Entering VR moves UI input from the standalone module to the Vive controller module. It
        // also hides the UI camera, the loaded panels, the room name and the navigation camera,
        // and hangs the UI root under the right controller.
        if (currentView == CameraView.VRView)
        {
            Singleton<UIManager>.Instance.eventSystem.GetComponent<StandaloneInputModule>().enabled = false;

            ViveControllerInput viveControllerInput = Singleton<UIManager>.Instance.eventSystem.GetComponent<ViveControllerInput>();
            viveControllerInput.enabled = true;

            Singleton<UIManager>.Instance.uiCamera.enabled = false;
            Singleton<UIManager>.Instance.VRUIMask(false);

            Singleton<UIManager>.Instance.EnableAllLoadUI(false);

            Singleton<UIManager>.Instance.uiBack.Find("RoomName").gameObject.SetActive(false);
            GUIManager.Hide("NewUI/Prefabs/Control/DecorateControl");

            CameraControl.Instance.NavViewCamera.enabled = false;

            UIRootSetParent(viveControllerInput.ControllerManager.right.transform);
        }

        // Leaving VR runs the reverse setup; both branches run if last and current are both VR.
        if (lastView == CameraView.VRView)
        {
            LastVRView();
        }

        // View helper panels are closed after every switch.
        ViewHelper.Close();
    }

    /// <summary>
    /// Reverses the VR setup from OnEndSwitchCamera. It also resets the main view's VR state,
    /// closes the decorate sort panel and returns the canvas to the UI camera.
    /// </summary>
    static void LastVRView()
    {
        (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).VRViewSet(false);

        (Singleton<UIManager>.Instance.GetController(UIType.NewDecorateSortView) as NewDecorateSortController).CloseBtnClick();

        Singleton<UIManager>.Instance.eventSystem.GetComponent<StandaloneInputModule>().enabled = true;
        ViveControllerInput viveControllerInput = Singleton<UIManager>.Instance.eventSystem.GetComponent<ViveControllerInput>();
        viveControllerInput.enabled = false;

        Singleton<UIManager>.Instance.VRUIMask(false);

        Singleton<UIManager>.Instance.uiCamera.enabled = true;
        Singleton<UIManager>.Instance.uiRoot.GetComponent<Canvas>().worldCamera = Singleton<UIManager>.Instance.uiCamera;

        Singleton<UIManager>.Instance.EnableAllLoadUI(true);

        Singleton<UIManager>.Instance.uiBack.Find("RoomName").gameObject.SetActive(true);

        CameraControl.Instance.NavViewCamera.enabled = true;


        // Reparenting to null moves the UI root back to the scene root, with the same fixed local
        // values applied.
        UIRootSetParent(null);
    }

    /// <summary>
    /// Reparents the UI root with worldPositionStays false, so its local values are kept rather
    /// than its world pose. It then sets local position z 12.5, identity rotation and scale 0.01,
    /// whatever the parent.
    /// </summary>
    static void UIRootSetParent(Transform parent)
    {
        Singleton<UIManager>.Instance.uiRoot.SetParent(parent, false);
        Singleton<UIManager>.Instance.uiRoot.transform.localPosition = new Vector3(0, 0, 12.5f);
        Singleton<UIManager>.Instance.uiRoot.transform.localRotation = Quaternion.identity;
        Singleton<UIManager>.Instance.uiRoot.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
    }

    public static void OnSwitchCameraView(CameraView lastView, CameraView currentView)
    {
        // Every room's camera is cleared on each switch except the first one out of None.
        if (lastView != CameraView.None)
        {
            foreach (var room in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
            {
                room.Value.SetNullCamera();
            }
        }

        // Leaving goods, paving or record view refreshes the mini, tools and navigation panels
        // hidden on entry and turns the navigation camera back on.
        if (lastView == CameraView.GoodsView || lastView == CameraView.PavingView || lastView == CameraView.RecordView)
        {
            Singleton<UIManager>.Instance.Refresh(UIType.MiniView);
            Singleton<UIManager>.Instance.Refresh(UIType.ToolsView);
            Singleton<UIManager>.Instance.Refresh(UIType.CameraNavView);
            CameraControl.Instance.NavViewCamera.enabled = true;

            (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).ShowCloseBtn(true);
        }

        // Entering goods, paving or record view closes the decorate sort panel, hides the panels
        // and close button, and destroys the replace-goods view.
        if (currentView == CameraView.GoodsView || currentView == CameraView.PavingView || currentView == CameraView.RecordView)
        {
            (Singleton<UIManager>.Instance.GetController(UIType.NewDecorateSortView) as NewDecorateSortController).CloseBtnClick();
            (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).ShowCloseBtn(false);

            Singleton<UIManager>.Instance.HideUI(UIType.MiniView);
            Singleton<UIManager>.Instance.HideUI(UIType.ToolsView);
            Singleton<UIManager>.Instance.HideUI(UIType.CameraNavView);
            Singleton<UIManager>.Instance.DestroyUI(UIType.ReplaceGoodsView);
            CameraControl.Instance.NavViewCamera.enabled = false;
        }

        // The picture adjust panel stays only in bird, roaming, top and bottom views.
        if (currentView != CameraView.BirdView && currentView != CameraView.RoamingView && currentView != CameraView.TopView && currentView != CameraView.BottomView)
        {
            Singleton<UIManager>.Instance.HideUI(UIType.PictureAdjustView);
        }
    }

    /// <summary>
    /// 控制墙体是否可见
    /// </summary>
    /// <param name="result">0.0,表示参考对象完全显示，1.0f表示参考对象不显示</param>
    static void VisibleAction(float result)
    {
        if (result == 0.0f)
        {

        }
        else if (result == 1.0f)
        {

        }
    }
}
