/*
 * Singleton holding the open plans in three parallel lists (info, plan data, skybox) that must
 * keep the same length and order, plus selectIndex, which is -1 when no plan is selected. AddPlan
 * appends whatever HousePlanHelper currently holds. DeletePlan removes one entry, releases its
 * textures, notifies listeners and adjusts selectIndex. SelectPlan stores the outgoing plan's
 * camera, loads the target into HousePlanHelper if it is not already current, places the camera,
 * and activates only the selected plan's root.
 */
using UnityEngine;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;

public class MainModel : Singleton<MainModel> {
    public const int PlanCount = 3;
    public List<HousePlanInfo> planInfos;
    public int selectIndex;
    public List<HousePlan> plans;
    public List<Material> skyboxs;

    protected override void Init() {
        selectIndex = -1;
        planInfos = new List<HousePlanInfo>();
        plans = new List<HousePlan>();
        skyboxs = new List<Material>();
    }

    /// <summary>
    /// The result depends only on the count; reaching the limit also shows an error. If a room is
    /// selected, Select is called on it in the current plan; both dictionary keys must exist.
    /// </summary>
    public bool CheckCapacity() {
        if (planInfos.Count>= PlanCount) {
            HTTPEvents.ErrorHandle(-1, string.Format(InfoStr.Create_Num_Plan, PlanCount));
        }

        if (!string.IsNullOrEmpty(DecorateMenuModel.curSelectRoomId)) {
            Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][DecorateMenuModel.curSelectRoomId].Select();
        }

        return planInfos.Count < PlanCount;
    }

    /// <summary>
    /// Reads HousePlanHelper's plan and skybox at call time, so the helper must already hold the
    /// new plan.
    /// </summary>
    public void AddPlan(HousePlanInfo plan) {
        Singleton<MainModel>.Instance.planInfos.Add(plan);
        plans.Add(HousePlanHelper.Plan);
        skyboxs.Add(HousePlanHelper.Skybox);
    }

    /// <summary>
    /// Clears the background texture and the deleted picture, then removes the entry from all three
    /// lists. selectIndex is reset to -1 when selectLastPlan is true or the selected plan was
    /// deleted. Otherwise it shifts down when an earlier plan goes, e.g. selected 2, delete 0 gives
    /// 1. A -1 with another plan deleted becomes 0.
    /// </summary>
    public void DeletePlan(int index, bool selectLastPlan) {
        string planId = Singleton<MainModel>.Instance.planInfos[index].Id;
        string picture = Singleton<MainModel>.Instance.planInfos[index].Picture;
        MeshRenderer meshRenderer = GlobalValue.BgPlane.GetComponent<MeshRenderer>();
        GameObject.Destroy(meshRenderer.material.mainTexture);
        meshRenderer.enabled = false;
        Singleton<RawImageManager>.Instance.DestroyTex(picture);
        EventDispatcher.TriggerEvent<string>(MyEventType.DeletePlan, planId);
        ManagerHelper.RemovePlan(planId);

        Singleton<MainModel>.Instance.planInfos.RemoveAt(index);
        Singleton<DataController>.Instance.CurPlanId = string.Empty;
        plans.RemoveAt(index);
        skyboxs.RemoveAt(index);
        if (index == selectIndex) {
            DecorateMenuModel.curSelectRoomId = string.Empty;
        }

        if (selectLastPlan || index == selectIndex) {
            selectIndex = -1;
        } else {
            if (index < selectIndex) {
                selectIndex -= 1;
            }
            if (selectIndex < 0) {
                selectIndex = 0;
            }
        }
    }

    /// <summary>
    /// Out-of-range indexes fall back to 0, which still needs at least one plan. The outgoing
    /// plan's camera is cached by plan id before switching.
    /// </summary>
    public void SelectPlan(int index) {
        if (index < 0 || index >= planInfos.Count) {
            index = 0;
        }

        if (selectIndex != -1) {
            if (!string.IsNullOrEmpty(DecorateMenuModel.curSelectRoomId)) {
                Singleton<RoomManager>.Instance.rooms[planInfos[selectIndex].Id][DecorateMenuModel.curSelectRoomId].Select();
            }
            ManagerHelper.CameraParameters[planInfos[selectIndex].Id] = CameraControl.Instance.CameraParameters;
        }

        Vector3 position = Vector3.zero;
        Vector2 rect = Vector2.zero;
        Vector3 objectRect = Vector3.zero;
        Vector3 scale = Vector3.zero;

        // Reselecting the already loaded plan only recomputes the camera. Another plan is loaded
        // and its cached camera restored, which needs an entry under its id. Outside layout view,
        // a roaming camera still at its initial position gets a full correction, and any other
        // gets only the nav-view fix.
        if (HousePlanHelper.PlanInfo.Id == planInfos[index].Id) {
            MiniModel.Calcule(ref position, ref objectRect, ref scale, ref rect);
            CameraControl.Instance.CorrectCamera(position, objectRect, scale, rect);
        }
        else {
            HousePlanHelper.Load(planInfos[index], plans[index], skyboxs[index]);
            CameraControl.Instance.CameraParameters = ManagerHelper.CameraParameters[HousePlanHelper.PlanInfo.Id];
            if (CameraControl.Instance.CurrentView != CameraView.LayoutView) {
                MiniModel.Calcule(ref position, ref objectRect, ref scale, ref rect);
                if (CameraControl.Instance.GetCameraParameter(CameraView.RoamingView).Position == new Vector3(GlobalValue.initVec2.x, 0, GlobalValue.initVec2.y)) {
                    CameraControl.Instance.CorrectCamera(position, objectRect, scale, rect);
                }
                else {
                    CameraControl.Instance.CorrectNavView(position, rect);
                }

                
            }
        }

        selectIndex = index;

        Singleton<DataController>.Instance.CheckInit(HousePlanHelper.Plan.Id);
        Singleton<DataGenerator>.Instance.UpdateAllVertexList();
        MeshRenderer meshRenderer = GlobalValue.BgPlane.GetComponent<MeshRenderer>();
        meshRenderer.enabled = false;
        meshRenderer.material.mainTexture = null;
        Singleton<RoomManager>.Instance.RenderEnable(false);
        // Only the selected root sits at the origin and is active. Every other root is parked at x
        // = -20000 + i * 1000, e.g. -19000 for i = 1, and deactivated.
        for (int i = 0; i < planInfos.Count; i++) {
            Transform planRoot = null;
            planRoot = GlobalValue.PlanRoot.Find(planInfos[i].Id);
            if (planRoot) {
                if (selectIndex == i) {
                    planRoot.position = Vector3.zero;
                    planRoot.gameObject.SetActive(true);
                    EventDispatcher.TriggerEvent<string>(MyEventType.SelectPlan, planInfos[index].Id);
                    MiniController miniView = UIManager.Instance.GetController(UIType.MiniView) as MiniController;
                    if (CameraControl.Instance.CurrentView != CameraView.LayoutView) {
                        miniView.ChangeToDecorate();
                    }
                    else {
                        (UIManager.Instance.GetController(UIType.SetSunView) as SetSunController).Display(true);
                        miniView.ChangeToDraw(true);
                    }
                } else {
                    planRoot.position = new Vector3(-20000 + i * 1000, 0, 0);
                    planRoot.gameObject.SetActive(false);
                }
            }
        }
        UIManager.Instance.Refresh(UIType.ToolsView);
    }
}
