/*
 * Keeps a list of home plans and sends UI events to the one in use. PlansManager holds HomePlan
 * objects looked up by planid, plus curplan, which most handlers act on. UIInit subscribes the
 * handlers to EventDispatcher and OnReturn unsubscribes them, so the two are called as a pair.
 * Each HomePlan builds a HouseType, RoomsManager, DecorateManager and CommandManager in that
 * order. It builds its 3D house once through coroutines, then replays queued OperationHandler
 * changes one by one. A hidden plan stays in the scene, shifted 1000 units along z. Shared enums
 * and delegates follow.
 */
using Lanvafen.MelvoVio.Models;
using Room = XM.Room;
using UnityEngine;
using Group = Lanvafen.MelvoVio.Models.Group;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plans are stored in a list and found by linear search on planid; when ids repeat, the first
/// match wins. Most handlers dereference curplan directly, so they expect a plan to have been
/// selected through OnSelectPlan first.
/// </summary>
internal class PlansManager : ISingleton<PlansManager>
{
    private List<HomePlan> homeplans = new List<HomePlan>();
    /// <summary>
    /// Set by OnCreatePlan just before AddPlan, which reads it as the id for the new plan.
    /// </summary>
    public string oncreadedplanid;
    /// <summary>
    /// The plan most event handlers act on; it is null until a plan is selected and again after
    /// that plan is removed.
    /// </summary>
    public HomePlan curplan;

    public PlansManager() { }

    /// <summary>
    /// Takes its id from oncreadedplanid, so that field must be set first. Constructing a HomePlan
    /// also builds its house and registers its lights.
    /// </summary>
    public void AddPlan()
    {
        homeplans.Add(new HomePlan(oncreadedplanid));
    }

    /// <summary>
    /// Each subscription here has a matching RemoveListener in OnReturn with the same generic
    /// arguments. The generic arguments also choose which OnReplaceDecorateItem overload is bound:
    /// one GoodsItem, or planid, old item id and GoodsItem.
    /// </summary>
    public void UIInit()
    {
        EventDispatcher.AddListener<GoodsItem, Ray>(MyEventType.InstantiateModel, OnUIGragToInstance);
        EventDispatcher.AddListener<GoodsItem>(MyEventType.ReplaceGoodItem, OnReplaceDecorateItem);
        EventDispatcher.AddListener<string, string, GoodsItem>(MyEventType.EditReplaceGoodItem, OnReplaceDecorateItem);
        EventDispatcher.AddListener<string, string, GoodsItem>(MyEventType.ModifiedMaterial, OnReplaceDecorateItem);
        EventDispatcher.AddListener<string, float, Vector2>(MyEventType.LoadDecorate, OneKeyDecorate);
        EventDispatcher.AddListener<string, string>(MyEventType.SelectRoom, ChoiceRoom);
        EventDispatcher.AddListener<string, string>(MyEventType.PlanSaveAs, PlanSaveAs);
        EventDispatcher.AddListener(MyEventType.Load3DData, ConstructHouse);
        EventDispatcher.AddListener<string, string>(MyEventType.CreateRoom, CreateRoom);
        EventDispatcher.AddListener<string>(MyEventType.DeleteRoom, DeleteRoom);
        EventDispatcher.AddListener<string>(MyEventType.CreatePlan, OnCreatePlan);
        EventDispatcher.AddListener<string>(MyEventType.SelectPlan, OnSelectPlan);
        EventDispatcher.AddListener<string>(MyEventType.DeletePlan, OnRemovePlan);
        EventDispatcher.AddListener<string>(MyEventType.ClearDecorate, RemoveDecorates);
        EventDispatcher.AddListener<bool>(MyEventType.Clear, DeleteHome);
        EventDispatcher.AddListener(MyEventType.RotateDecorate, OnRotatePlan);
        EventDispatcher.AddListener(MyEventType.Undo, OnUndo);
        EventDispatcher.AddListener(MyEventType.Redo, OnRedo);
        EventDispatcher.AddListener<string, string, string>(MyEventType.DooywayMove, OnUpdateDoorWay);
        EventDispatcher.AddListener<Vector2>(MyEventType.UpdateSun, SetSun);
        EventDispatcher.AddListener<int>(MyEventType.CreateLighting, CreateLight);
        EventDispatcher.AddListener<string>(MyEventType.SelectLighting, SelectLight);
        EventDispatcher.AddListener<string, int>(MyEventType.MulSelectLightings, MulSelectLights);
        EventDispatcher.AddListener<string, bool>(MyEventType.SwitchLighting, SwitchLight);
        EventDispatcher.AddListener<AlignType>(MyEventType.AlignType, OnAlignment);
        EventDispatcher.AddListener<bool>(MyEventType.ActivePlanDesign, SwitchTable);
        EventDispatcher.AddListener<int>(MyEventType.SwitchDayNight, SwitchDayNight);
        EventDispatcher.AddListener(MyEventType.ChangeAmbientColor, SetAmbientcolor);
        EventDispatcher.AddListener(MyEventType.ChangeSunColor, SetSuncolor);
        EventDispatcher.AddListener(MyEventType.ChangeSunIntensity, SetSunIntensity);
        EventDispatcher.AddListener(MyEventType.ChangeEnvironmentSetting, SetTime);
        EventDispatcher.AddListener<string>(MyEventType.ExplodedView, AniBoom);
        EventDispatcher.AddListener(MyEventType.ChangeAngleView, CoordViewField);
        EventDispatcher.AddListener<string,int>(MyEventType.Delete2DItem, Delete2DItem);
    }

    /// <summary>
    /// Removes the handlers added in UIInit. Each call must repeat the generic argument list used
    /// at subscription, or the delegate will not match.
    /// </summary>
    public void OnReturn()
    {
        EventDispatcher.RemoveListener<GoodsItem, Ray>(MyEventType.InstantiateModel, OnUIGragToInstance);
        EventDispatcher.RemoveListener<GoodsItem>(MyEventType.ReplaceGoodItem, OnReplaceDecorateItem);
        EventDispatcher.RemoveListener<string, string, GoodsItem>(MyEventType.EditReplaceGoodItem, OnReplaceDecorateItem);
        EventDispatcher.RemoveListener<string, string, GoodsItem>(MyEventType.ModifiedMaterial, OnReplaceDecorateItem);
        EventDispatcher.RemoveListener<string, float, Vector2>(MyEventType.LoadDecorate, OneKeyDecorate);
        EventDispatcher.RemoveListener<string, string>(MyEventType.SelectRoom, ChoiceRoom);
        EventDispatcher.RemoveListener<string, string>(MyEventType.PlanSaveAs, PlanSaveAs);
        EventDispatcher.RemoveListener(MyEventType.Load3DData, ConstructHouse);
        EventDispatcher.RemoveListener<string, string>(MyEventType.CreateRoom, CreateRoom);
        EventDispatcher.RemoveListener<string>(MyEventType.DeleteRoom, DeleteRoom);
        EventDispatcher.RemoveListener<string>(MyEventType.CreatePlan, OnCreatePlan);
        EventDispatcher.RemoveListener<string>(MyEventType.SelectPlan, OnSelectPlan);
        EventDispatcher.RemoveListener<string>(MyEventType.DeletePlan, OnRemovePlan);
        EventDispatcher.RemoveListener<string>(MyEventType.ClearDecorate, RemoveDecorates);
        EventDispatcher.RemoveListener<Vector2>(MyEventType.UpdateSun, SetSun);
        EventDispatcher.RemoveListener<bool>(MyEventType.Clear, DeleteHome);
        EventDispatcher.RemoveListener(MyEventType.RotateDecorate, OnRotatePlan);
        EventDispatcher.RemoveListener(MyEventType.Undo, OnUndo);
        EventDispatcher.RemoveListener(MyEventType.Redo, OnRedo);
        EventDispatcher.RemoveListener<string, string, string>(MyEventType.DooywayMove, OnUpdateDoorWay);
        EventDispatcher.RemoveListener<Vector2>(MyEventType.UpdateSun, SetSun);
        EventDispatcher.RemoveListener<int>(MyEventType.CreateLighting, CreateLight);
        EventDispatcher.RemoveListener<string>(MyEventType.SelectLighting, SelectLight);
        EventDispatcher.RemoveListener<string, int>(MyEventType.MulSelectLightings, MulSelectLights);
        EventDispatcher.RemoveListener<string, bool>(MyEventType.SwitchLighting, SwitchLight);
        EventDispatcher.RemoveListener<AlignType>(MyEventType.AlignType, OnAlignment);
        EventDispatcher.RemoveListener<bool>(MyEventType.ActivePlanDesign, SwitchTable);
        EventDispatcher.RemoveListener<int>(MyEventType.SwitchDayNight, SwitchDayNight);
        EventDispatcher.RemoveListener(MyEventType.ChangeAmbientColor, SetAmbientcolor);
        EventDispatcher.RemoveListener(MyEventType.ChangeSunColor, SetSuncolor);
        EventDispatcher.RemoveListener(MyEventType.ChangeSunIntensity, SetSunIntensity);
        EventDispatcher.RemoveListener(MyEventType.ChangeEnvironmentSetting, SetTime);
        EventDispatcher.RemoveListener<string>(MyEventType.ExplodedView, AniBoom);
        EventDispatcher.RemoveListener(MyEventType.ChangeAngleView, CoordViewField);
        EventDispatcher.RemoveListener<string, int>(MyEventType.Delete2DItem, Delete2DItem);
    }

    /// <summary>
    /// False when no plan is selected, so callers can pass any id without a null check on curplan.
    /// </summary>
    public bool IsCurPlan(string planid)
    {
        if (curplan != null && curplan.planid == planid)
        {
            return true;
        }
        return false;
    }

    public bool PlanIsExist(string id)
    {
        foreach (HomePlan plan in homeplans)
        {
            if (plan.planid == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The plan is renamed before the second lookup, so FindPlan(newid) returns the same object
    /// that was just renamed. Its house and rooms are then saved under the new id, and the
    /// LightManager moves the plan's lights from oldid to newid.
    /// </summary>
    void PlanSaveAs(string oldid, string newid)
    {
        Debug.Log("saveas: " + newid);
        FindPlan(oldid).planid = newid;
        FindPlan(newid).PlanSaveAs();
        ISingleton<LightManager>.Instance.LightSaveAs(oldid, newid);
    }
    /// <summary>
    /// A duplicate id is ignored, so the plan list never holds two plans with one id. The deferred
    /// check marks the current plan's decorate manager to read its config, but only when a plan is
    /// selected and DataManager.CurPlan has at least one room.
    /// </summary>
    void OnCreatePlan(string planid)
    {
        Debug.Log("create: " + planid);
        if (!PlanIsExist(planid))
        {
            oncreadedplanid = planid;
            AddPlan();
            Common.Coroutine(() => 
            {
                if (curplan != null && DataManager.CurPlan.Rooms.Count != 0)
                {
                    curplan.decoratemanager.isreadconfig = true;
                }
            } );

            }
    }

    /// <summary>
    /// Selecting the plan already current does nothing. Otherwise the previous plan is hidden, if
    /// it is still in the list, before the new one is shown. CreateHome then builds the new house
    /// only when it has not been built yet.
    /// </summary>
    void OnSelectPlan(string planid)
    {
        Debug.Log("select: " + planid);
        if (curplan == null || curplan.planid != planid)
        {
            if (curplan != null && PlanIsExist(curplan.planid))
            {
                HidePlan(curplan.planid);
            }
            curplan = FindPlan(planid);
            curplan.ShowPlan();
            curplan.CreateHome();
        }
    }

    /// <summary>
    /// An unknown id skips removal. Once the last plan is gone, the view returns to VFirInterface.
    /// </summary>
    void OnRemovePlan(string planid)
    {
        if (FindPlan(planid) != null)
        {
            RemoveHome(planid);
        }
        if (homeplans.Count == 0)
        {
            Main.CurState = ViewState.VFirInterface;
        }
    }

    public void OnRotatePlan()
    {
        curplan.RotatePlan();
    }

    /// <summary>
    /// Runs the build as a coroutine, so the Load3DData event returns at once.
    /// </summary>
    void ConstructHouse()
    {
        Common.Coroutine(StartConstructHouse());

    }

    /// <summary>
    /// Waits one frame, then switches to the overlook view and builds or updates the current house.
    /// Fill lights end up switched off.
    /// </summary>
    IEnumerator StartConstructHouse()
    {
        yield return null;
        Debug.Log("CreateHome");
        Main.CurState = ViewState.VOverlook;
        GoToHome();
        ISingleton<LightManager>.Instance.SwitchFilllights(false);
    }

    /// <summary>
    /// Hands over to the current plan, which either builds its house or applies pending edits.
    /// </summary>
    public void GoToHome()
    {
        if (IsCurPlan(curplan.planid))
        {
            curplan.GoToHome();

        }
    }

    /// <summary>
    /// Tears down in a fixed order: rooms, then the house, then the list entry. curplan is cleared
    /// only if it was this plan. The plan's lights and the asset bundles grouped under its id are
    /// released last.
    /// </summary>
    public void RemoveHome(string planid)
    {
        Debug.Log("closeplan: " + planid);

        HomePlan plan = FindPlan(planid);
        plan.roomsmanager.RemoveRooms();
        plan.housetype.RemoveHouse();
        homeplans.Remove(plan);
        if (IsCurPlan(planid))
        {
            curplan = null;
        }
        ISingleton<LightManager>.Instance.RemovePlanLight(planid);
        AssetBundleManager.DestroyByGroup(planid);
    }

    /// <summary>
    /// Only acts when removeall is true. It clears the current plan's rooms and house but keeps the
    /// plan in the list and keeps it as curplan.
    /// </summary>
    public void DeleteHome(bool removeall)
    {
        if (removeall)
        {
            curplan.roomsmanager.RemoveRooms();
            curplan.housetype.ClearHouse();
        }
    }

    public void RemoveDecorates(string roomid)
    {
        curplan.RemoveDecorates(roomid);
    }

    public void ChoiceRoom(string lassid, string curid)
    {
        curplan.roomsmanager.ChoiceRoom(lassid, curid);
    }

    public void CreateRoom(string planid, string roomid)
    {
        FindPlan(planid).CreateRoom(roomid);
    }

    public void DeleteRoom(string roomid)
    {
        curplan.DeleteRoom(roomid);
    }

    public void OneKeyDecorate(string roomid, float version, Vector2 roomsize)
    {
        Debug.Log("a key");
        curplan.OneKeyDecorate(roomid, version, roomsize);
    }

    /// <summary>
    /// Passes a dragged catalogue item and its pick ray to the current plan's decorate manager,
    /// which places the model.
    /// </summary>
    public void OnUIGragToInstance(GoodsItem arg1, Ray arg2)
    {
        curplan.decoratemanager.DragPicked(arg1, arg2);
    }

    public void DragSide(string roomid, Vector2 center, Vector2 size)
    {
        curplan.decoratemanager.DragSide(roomid, center, size);
    }

    /// <summary>
    /// Replaces the selected decoration with obj. The empty old id tells ReplaceDecorateItem that
    /// no specific item is named.
    /// </summary>
    void OnReplaceDecorateItem(GoodsItem obj)
    {
        Debug.Log(obj.Name);
        curplan.decoratemanager.ReplaceDecorateItem(obj, string.Empty);

    }
    /// <summary>
    /// Returns quietly when the plan or the old item is not found in that plan. Otherwise the
    /// replacement runs through the current plan's decorate manager.
    /// </summary>
    void OnReplaceDecorateItem(string planid, string oldid, GoodsItem obj)
    {
        HomePlan plan = FindPlan(planid);
        if (plan == null)
        {
            return;
        }
        if (plan.decoratemanager.FindAItem(oldid) == null)
        {
            return;
        }
        curplan.decoratemanager.ReplaceDecorateItem(obj, oldid);

    }

    private void SwitchDayNight(int time)
    {
        curplan.EnterTimeManager(time);
    }

    void SetSun(Vector2 pos)
    {
        ISingleton<LightManager>.Instance.SetSunDir(pos);
    }

    /// <summary>
    /// Asks the current plan's decorate manager for a virtual light of the given type.
    /// </summary>
    void CreateLight(int type)
    {
        var plantype = curplan.decoratemanager.VirtualLight(type);
    }
    
    /// <summary>
    /// After the light is selected, GameobjectManager.Forbit is set to false.
    /// </summary>
    void SelectLight(string id)
    {
        ISingleton<LightManager>.Instance.SelectLight(curplan.planid, id);
        GameobjectManager.Forbit = false;
    }

    /// <summary>
    /// Type 0 with an empty id clears the pick selection. Every other call selects the light with
    /// that id in the current plan.
    /// </summary>
    void MulSelectLights(string id, int type)
    {
        if (type == 0 && id==string.Empty)
        {
            InputManager.Instance.PickObjectClear();
            return;
        }
        ISingleton<LightManager>.Instance.SelectLight(curplan.planid, id);
    }

    /// <summary>
    /// Looks up the light in the current plan and casts it to LightItem before switching it on or
    /// off.
    /// </summary>
    void SwitchLight(string id, bool enable)
    {
        (ISingleton<LightManager>.Instance.FindALight(curplan.planid, id) as LightItem).EnableLight(enable);
    }

    /// <summary>
    /// Skipped when no GameobjectManager instance exists; Unity's object test treats a destroyed
    /// instance as false.
    /// </summary>
    void OnAlignment(AlignType type)
    {
        if (GameobjectManager.Instance)
        {
            GameobjectManager.Instance.OnAlignment(type);
        }
    }

    /// <summary>
    /// Shows or hides the current plan's house. Nothing happens when no plan is selected.
    /// </summary>
    void SwitchTable(bool enable)
    {
        if (curplan == null)
        {
            return;
        }
        if (enable)
        {
            curplan.ShowPlan();
        }
        else
        {
            curplan.HidePlan();
        }
    }

    void AniBoom(string id)
    {
        curplan.AniBoom(id);
    }

    void SetTime()
    {
        curplan.EnterTimeManager();
    }

    void SetSunIntensity()
    {
        curplan.SetSunIntensity();
    }

    void SetSuncolor()
    {
        curplan.SetSuncolor();
    }

    void SetAmbientcolor()
    {
        curplan.SetAmbientcolor();
    }

    void OnRedo()
    {
        Debug.Log("redo");
        curplan.OnRedo();
    }

    void OnUndo()
    {
        Debug.Log("undo");
        curplan.OnUndo();
    }

    /// <summary>
    /// Hides curplan, whichever id is passed. It is only called from OnSelectPlan, before curplan
    /// is replaced.
    /// </summary>
    private void HidePlan(string planid)
    {
        if (curplan != null)
        {
            Debug.Log("hide: " + curplan.planid);
            curplan.HidePlan();
        }
    }
    /// <summary>
    /// Returns null for an unknown id; several callers dereference the result directly.
    /// </summary>
    public HomePlan FindPlan(string id)
    {
        foreach (HomePlan plan in homeplans)
        {
            if (plan.planid == id)
            {
                return plan;
            }
        }
        return null;
    }

    private void OnUpdateDoorWay(string arg1, string arg2, string arg3)
    {
        curplan.OnUpdateDoorWay(arg1, arg2, arg3);
    }

    /// <summary>
    /// Only acts while a GameobjectManager instance exists.
    /// </summary>
    void CoordViewField()
    {
        if (GameobjectManager.Instance)
        {
            CoordManager.SetCoordinateCamera(0);
        }
    }

    /// <summary>
    /// Type 0 deletes a doorway: the id gets the "doorbox_" prefix before lookup, so 12 becomes
    /// "doorbox_12". Type 1 deletes a face decoration: the child named id under the house's Faces
    /// object is removed from its decorate plan, then destroyed. Any other type does nothing.
    /// </summary>
    void Delete2DItem(string id,int type)
    {
        switch (type)
        {
            case 0:
                id = "doorbox_" + id;
                if (curplan.decoratemanager.FindADoorWay(id) != null)
                {
                    curplan.decoratemanager.FindADoorWay(id).DeleteDoor();

                }
                break;
            case 1:
                Transform trans = GameObject.Find(HouseType.House+"/Faces/").transform.Find(id);
                DecorateItem item = trans.GetComponent<BaseItemComponent>().decitem;
                item.decorateplan.RemoveAItem(item);
                GameObject.Destroy(trans.gameObject);
                break;
            default:
                break;
        }
        


    }
}

/// <summary>
/// One house design. It holds the house geometry, its rooms, their decorations and an undo/redo
/// history. isdecorated records whether the 3D house has been built, which switches GoToHome from a
/// full build to incremental updates.
/// </summary>
public class HomePlan
{
    public string planid;
    public HouseType housetype;
    public DecorateManager decoratemanager;
    public CommandManager commandmanager;
    public RoomsManager roomsmanager;
    bool isdecorated;

    /// <summary>
    /// Hour of day for lighting; EnterTimeManager overwrites it from
    /// HousePlanHelper.Environment.Time.
    /// </summary>
    float plantime = 9;
    public HomePlan()
    {

    }
    /// <summary>
    /// The managers are built in dependency order: RoomsManager takes the house, and
    /// DecorateManager takes both. Global.OperationScheme is reset to 0 for every new plan. The Sun
    /// light is found through the current HouseType.House path.
    /// </summary>
    public HomePlan(string _planid)
    {
        Debug.Log(_planid);
        planid = _planid;
        isdecorated = false;
        Global.OperationScheme = 0;
        housetype = new HouseType();

        housetype.InitHouse(planid);
        roomsmanager = new RoomsManager(housetype);
        decoratemanager = new DecorateManager(housetype, roomsmanager);
        commandmanager = new CommandManager();
        ISingleton<LightManager>.Instance.InitPlanLight(planid, GameObject.Find(HouseType.House + "/Lights/Sun"));

    }


    /// <summary>
    /// When the house is built and OperationHandler has queued changes, each change is applied to
    /// the matching house part instead of rebuilding. Without a build, or with an empty queue, it
    /// falls through to CreateHome, which itself does nothing once built.
    /// </summary>
    public void GoToHome()
    {
        if (isdecorated && Singleton<OperationHandler>.Instance.HandleList.Count > 0)
        {
            foreach (OperationHandler.Param param in Singleton<OperationHandler>.Instance.HandleList)
            {
                object obj = param.model;
                switch (param.houseStruce)
                {
                    case OperationHandler.HouseStruct.None:
                        break;
                    // A created or modified room rebuilds the house shell, then the room. Its
                    // decorations are then refreshed in a coroutine; a deleted room is simply
                    // removed.
                    case OperationHandler.HouseStruct.Room:
                        Debug.Log(param.operation);
                        string roomid = (obj as Lanvafen.MelvoVio.Models.Room).Id;
                        switch (param.operation)
                        {
                            case OperationHandler.Operation.None:
                                break;
                            case OperationHandler.Operation.Create:
                            case OperationHandler.Operation.Modify:
                                Debug.Log("room change:" + roomid);
                                HouseTypeConstruct();
                                roomsmanager.UpdateRoom(roomid);
                                Common.Coroutine(decoratemanager.UpdateRoomDecorate(roomid));
                                break;
                            case OperationHandler.Operation.Delete:
                                Debug.Log("room delete:" + roomid);
                                roomsmanager.DeleteRoom(roomid);
                                break;
                        }
                        break;
                    // Only modified walls are applied; create and delete entries are skipped.
                    case OperationHandler.HouseStruct.Wall:
                        switch (param.operation)
                        {
                            case OperationHandler.Operation.None:
                                break;
                            case OperationHandler.Operation.Create:
                                break;
                            case OperationHandler.Operation.Modify:
                                Debug.Log("wall change:" + (obj as Wall).Id);
                                housetype.ChangeWall(obj as Wall);
                                break;
                            case OperationHandler.Operation.Delete:
                                break;
                        }
                        break;
                    case OperationHandler.HouseStruct.Doorway:
                        string wallid = (obj as Doorway).WallId;
                        switch (param.operation)
                        {
                            case OperationHandler.Operation.None:
                                break;
                            case OperationHandler.Operation.Create:
                                Debug.Log("Doorway create:" + wallid);
                                housetype.CreateDoorWay(obj as Doorway);
                                break;
                            case OperationHandler.Operation.Modify:
                                Debug.Log("Doorway change:" + wallid);
                                housetype.ChangeDoorWay(obj as Doorway);
                                break;
                            case OperationHandler.Operation.Delete:
                                Debug.Log("Doorway delete:" + wallid);
                                housetype.DeleteDoorWay(obj as Doorway);
                                break;
                        }
                        break;
                    // A structural part changes the surface it is attached to. Creation calls
                    // DefauleSurface with its default last argument, deletion passes 1, and
                    // modification only logs.
                    case OperationHandler.HouseStruct.Structural:
                        string attachid = (obj as StructuralPart).AttachId;
                        switch (param.operation)
                        {
                            case OperationHandler.Operation.None:
                                break;
                            case OperationHandler.Operation.Create:
                                roomsmanager.FindRoom(attachid).decorateplan.DefauleSurface(attachid, (obj as StructuralPart).Id);
                                break;
                            case OperationHandler.Operation.Modify:
                                Debug.Log("Surface change:" + attachid);
                                break;
                            case OperationHandler.Operation.Delete:
                                roomsmanager.FindRoom(attachid).decorateplan.DefauleSurface(attachid, (obj as StructuralPart).Id, 1);
                                break;
                        }
                        break;
                }
            }
        }
        else
        {
            CreateHome();
        }
    }

    /// <summary>
    /// Builds at most once per plan, since isdecorated is never reset here. It does not build while
    /// the DrawView UI is open.
    /// </summary>
    public void CreateHome()
    {
        if (!isdecorated && Singleton<UIManager>.Instance.currentUI != UIType.DrawView)
        {
            Debug.Log("Construct");

            Common.Coroutine(IECreateHome());
        }


    }
    /// <summary>
    /// isdecorated is set after a one-frame wait, before the shell and rooms are built. Decoration
    /// is started in another coroutine, one frame later.
    /// </summary>
    IEnumerator IECreateHome()
    {
        yield return null;
        isdecorated = true;
        HouseTypeConstruct();
        roomsmanager.CreateRooms();
        Common.Coroutine(IEHousetypeDecorate());
    }

    /// <summary>
    /// DecoratePlan.changplan is false during the build and true afterwards. The shell is only
    /// built when DataManager reports at least one wall.
    /// </summary>
    void HouseTypeConstruct()
    {
        DecoratePlan.changplan = false;
        if (DataManager.GetWallCount() != 0)
        {
            housetype.HouseTypeConstruct(planid);
        }
        DecoratePlan.changplan = true;
    }

    public void CreateRoom(string roomid)
    {
        roomsmanager.CreateRoom(roomid);
    }

    /// <summary>
    /// Reverses the 1000-unit z shift that HidePlan applies. It points the static HouseType.House
    /// path at this plan, so later GameObject.Find calls resolve into this house. Time-of-day and
    /// view-dependent lighting are then reapplied.
    /// </summary>
    internal void ShowPlan()
    {
        housetype.HouseObj.transform.position += new Vector3(0, 0, -1000);
        HouseType.House = "Homes/" + planid;
        plantime = DataManager.GetPlanTime();

        ISingleton<LightManager>.Instance.SwichPlanLighs(planid, false);
        EnterTimeManager(plantime);
        SwitchRenderState(Main.CurState);
    }

    /// <summary>
    /// Only acts when the house object exists. It moves the house 1000 units along z, leaving it in
    /// the scene.
    /// </summary>
    internal void HidePlan()
    {
        if (housetype.HouseObj)
        {
            GameobjectManager.Hide();
            housetype.HouseObj.transform.position += new Vector3(0, 0, 1000);
            ISingleton<LightManager>.Instance.SwichPlanLighs(planid, false);
        }
    }

    internal void RotatePlan()
    {
        DecorateRotate(string.Empty);
    }
    internal void PlanSaveAs()
    {
        housetype.SaveAs(planid);
        roomsmanager.SaveAs(planid);

    }

    /// <summary>
    /// The house shell and the room are rebuilt before decorating, so the decorate manager works on
    /// current geometry.
    /// </summary>
    internal void OneKeyDecorate(string roomid, float version, Vector2 roomsize)
    {
        Debug.Log(roomid);
        HouseTypeConstruct();
        roomsmanager.UpdateRoom(roomid);
        decoratemanager.OneKeyDecorate(roomid, version, roomsize);
    }

    /// <summary>
    /// Ignored until the house has been built.
    /// </summary>
    internal void OnUpdateDoorWay(string doorid, string wallid, string roomid)
    {
        if (!isdecorated)
        {
            return;
        }
        housetype.OnUpdateDoorWay(doorid, wallid, roomid);
    }

    /// <summary>
    /// After redo, and after undo below, GameobjectManager refreshes its objects, when one exists,
    /// to show the changed state.
    /// </summary>
    internal void OnRedo()
    {
        commandmanager.OnRedo();
        if (GameobjectManager.Instance)
        {
            GameobjectManager.Instance.UpdataObj();
        }

    }

    internal void OnUndo()
    {
        commandmanager.OnUndo();
        if (GameobjectManager.Instance)
        {
            GameobjectManager.Instance.UpdataObj();
        }

    }

    /// <summary>
    /// plantime is read from the environment settings. Up to 18 is day: sun on, sun intensity,
    /// colour and height set, fill lights on. Exactly 21 is night: sun and fill lights off. Values
    /// in between, such as 19 or 20, only change the ambient colour and skybox.
    /// </summary>
    internal void EnterTimeManager(float time = 0)
    {
        plantime = HousePlanHelper.Environment.Time;
        SetAmbientcolor();
        SetSkyMaterial();
        if (plantime <= 18)
        {
            ISingleton<LightManager>.Instance.EnableSun(true);
            SetSunIntensity();
            SetSuncolor();
            SetSunHight();
            ISingleton<LightManager>.Instance.SwitchFilllights(true);
            roomsmanager.probesmanager.RefreshProbe(string.Empty);
        }
        else if (plantime == 21)
        {
            ISingleton<LightManager>.Instance.EnableSun(false);
            ISingleton<LightManager>.Instance.SwitchFilllights(false);
            roomsmanager.probesmanager.RefreshProbe(string.Empty);

        }
    }

    /// <summary>
    /// Ambient and sun intensity are set first for every state. The view then sets sun, shadow and
    /// fill lights, plus the 2D tool grid's height: y -1 in layout and overlook, y 1000 in
    /// first-person view. At plantime 21 the sun is switched on and then off again in overlook and
    /// first-person views.
    /// </summary>
    internal void SwitchRenderState(ViewState viewstate)
    {
        Debug.Log("renderstate: " + viewstate);
        SetAmbientcolor();
        SetSunIntensity();
        switch (viewstate)
        {
            case ViewState.VLayoutView:
                InputManager.Instance.PickObjectClear();
                ISingleton<LightManager>.Instance.SwitchSun(false, viewstate);
                ISingleton<LightManager>.Instance.SwitchFilllights(false);
                GameObject.Find("2D/ToolGrid").transform.position = new Vector3(0, -1, 0);
                break;
            case ViewState.VOverlook:
                ISingleton<LightManager>.Instance.SwitchSun(true, viewstate);
                ISingleton<LightManager>.Instance.EnableShadow(false);
                ISingleton<LightManager>.Instance.SwitchFilllights(false);
                if (plantime == 21)
                {
                    ISingleton<LightManager>.Instance.SwitchSun(false, viewstate);
                }
                GameObject.Find("2D/ToolGrid").transform.position = new Vector3(0, -1, 0);
                roomsmanager.probesmanager.RefreshProbe(string.Empty);
                break;
            case ViewState.VFspView:
                ISingleton<LightManager>.Instance.SwitchSun(true, viewstate);
                ISingleton<LightManager>.Instance.EnableShadow(true);
                if (plantime == 21)
                {
                    ISingleton<LightManager>.Instance.SwitchSun(false, viewstate);
                    ISingleton<LightManager>.Instance.SwitchFilllights(false);
                }
                GameObject.Find("2D/ToolGrid").transform.position = new Vector3(0, 1000, 0);

                roomsmanager.probesmanager.RefreshProbe(string.Empty);
                break;
        }
    }

    public IEnumerator IEHousetypeDecorate()
    {
        yield return null;
        Common.Coroutine(decoratemanager.IEStartDecorate());

    }


    /// <summary>
    /// changplan is held false during the rotation, as in HouseTypeConstruct. The current room is
    /// rotated; the roomname argument does not choose the room.
    /// </summary>
    public void DecorateRotate(string roomname)
    {
        DecoratePlan.changplan = false;
        decoratemanager.RotateRoomDecorate(roomsmanager.curroom);
        DecoratePlan.changplan = true;

    }


    public void AKeyDecoInit(string id)
    {
        Room room = roomsmanager.FindRoom(id);

    }

    public void RemoveDecorates(string roomid)
    {
        decoratemanager.ClearDecorates(roomid);
    }

    /// <summary>
    /// An unknown room id is ignored.
    /// </summary>
    internal void DeleteRoom(string roomid)
    {
        Room room = roomsmanager.FindRoom(roomid);
        if (room == null)
        {
            return;
        }

        roomsmanager.DeleteRoom(room);
    }

    void SetSkyMaterial()
    {
        RenderSettings.skybox = HousePlanHelper.Environment.SkyboxMaterial;
    }

    /// <summary>
    /// The view state is passed along, so the same environment intensity can give different sun
    /// brightness per view.
    /// </summary>
    internal void SetSunIntensity()
    {
        ISingleton<LightManager>.Instance.SetSunLightness(Main.CurState, HousePlanHelper.Environment.SunIntensity);
    }

    internal void SetSuncolor()
    {
        Color color = HousePlanHelper.Environment.SunColor;

        ISingleton<LightManager>.Instance.SetSunColor(color);

    }

    /// <summary>
    /// Indexes five heights by three-hour steps from 6. plantime 9 gives (int)3 / 3 = 1, so 45;
    /// 10.5 gives (int)4.5 / 3 = 1, so 45; 18 gives 4, so 160. Valid for plantime from 6 up to 18,
    /// the limit EnterTimeManager already enforces.
    /// </summary>
    void SetSunHight()
    {
        int[] heights = new int[] { 25, 45, 75, 135, 160 };
        float height = heights[(int)(plantime - 6) / 3];
        ISingleton<LightManager>.Instance.SetSunHight(height);
    }

    /// <summary>
    /// Reflection probes are refreshed after the ambient colour changes, so reflections use the new
    /// colour.
    /// </summary>
    internal void SetAmbientcolor()
    {
        Color ambientColor = new Color();
        ambientColor = HousePlanHelper.Environment.AmbientColor;
        LightManager.SetAmbient(ambientColor);
        roomsmanager.probesmanager.RefreshProbe(string.Empty);
    }

    /// <summary>
    /// Finds the decoration by id and calls Boom on its DoorItem component; the item's object must
    /// carry that component.
    /// </summary>
    internal void AniBoom(string id)
    {
        decoratemanager.FindAItem(id).itemgameobj.GetComponent<DoorItem>().Boom();

    }
}

/// <summary>
/// Generic void callbacks taking one or two arguments.
/// </summary>
public delegate void AParam<T>(T t);
public delegate void AParam<U, V>(U u, V v);

/// <summary>
/// Drawing modes for the 2D plan: none, drawing a line, rectangle or circle, or dragging a point,
/// line or rectangle.
/// </summary>
public enum DrawAreaState
{
    none,
    drawline,
    drawrect,
    drawcircle,
    dragpoint,
    dragline,
    dragrect
}
public enum AlignType
{
    AlignLeft,
    AlignCenter,
    AlignRight,
    AlignTop,            //上对齐
    AlignMiddle,        //垂直剧中
    AlignBottom,        //下对齐
    DistributeHorizontally,     //水平等间距
    DistributeVertically        //垂直等间距
}
public enum BlendMode
{
    Opaque,
    Cutout,
    Fade,//所有透明
    Transparent//透明发光
}

public enum AccessLevel
{
    None,
    General,    //订阅用户
    Designer,   //设计师
    Enterprise  //商家
}

/// <summary>
/// Each value is a distinct power of two, so actions combine with bitwise OR: Remove | Rotate is 3,
/// and (flags &amp; Copy) != 0 tests for Copy.
/// </summary>
[Flags]
public enum Behaviour
{
    None = 0,       // | 0x00000
    Remove = 1,     // | 0x00001
    Rotate = 2,     // | 0x00002
    Face = 4,       // | 0x00004
    Mirroring = 8,  // | 0x00008
    Replace = 16,   // | 0x00010
    Copy = 32,      // | 0x00020
    Switch = 64,    // | 0x00040
    Panoramic = 128,// | 0x00080
    Buy = 256,      // | 0x00100
    More = 512,     // | 0x00200
    Scale = 1024,   // | 0x00400
    Light = 2048,   // | 0x00800
    Trans = 4096,   // | 0x01000
    Paving = 8192,  // | 0x02000
    Group = 16384,  // | 0x04000
    UnGroup = 32768,// | 0x08000
    ChangeStyle = 65536,    // | 0x10000
    AddOns = 131072,        // | 0x20000
    ChangeAddOnsStyle = 262144,// | 0x40000
    Cancel = 524288,        // | 0x80000
    Favorite = 1048576      // | 0x100000
}

/// <summary>
/// Kinds of object that a Behaviour set can apply to.
/// </summary>
public enum BehaviourTarget
{
    None,
    Object,
    DoorWindow,
    Texture,
    Light,
    Skirting,
    DrawHouse,
    Decerate,
    Group,
    MultipleChoice
}

/// <summary>
/// Camera modes. GoodsView is noted as the model editor, with ModelEditorView listed separately.
/// </summary>
public enum CameraView
{
    None,
    LayoutView,
    BirdView,
    RoamingView,
    TopView,
    BottomView,
    FrontView,
    BackView,
    LeftView,
    RightView,
    GoodsView,//model editor
    PavingView,
    VRView,
    ModelEditorView,
    SampleRoomView,
    SampleRoomVRView,
    RecordView
}

public enum Direction
{
    Honrizontal,
    Vertical
}

public enum AssistPlaneType
{
    Floor,
    Wall,
    Celling
}

/// <summary>
/// Cube faces by direction; None means no face is attached.
/// </summary>
public enum AttachFace
{
    None,
    Forward,
    Back,
    Left,
    Right,
    Up,
    Down
}

/// <summary>
/// Axis choice; None means no axis and Any allows every axis.
/// </summary>
public enum Axis
{
    None,
    X,
    Y,
    Z,
    Any
}

/// <summary>
/// Checkbox states; NotAll is the partly checked state.
/// </summary>
public enum ConstraintState
{
    UnCheck,
    Check,
    NotAll
}

/// <summary>
/// No-argument callback for camera actions.
/// </summary>
public delegate void CameraExcute();

public enum AreaState
{
    floor,
    ceiling,
    wall,
}

/// <summary>
/// Explicit values fall into two runs, 0 to 3 and 10 to 13, so code that stores or compares the
/// numbers relies on these exact values.
/// </summary>
public enum DoorwayType
{
    单开门 = 0,
    双开门 = 1,
    移门 = 2,
    门洞 = 3,
    普通窗 = 10,
    落地窗 = 11,
    飘窗 = 12,
    窗洞 = 13
}
