/*
 * Turns mouse and touch input into object selection, camera control and grouping for the scene.
 * Each frame, Update refreshes the Ctrl flag and stops early when PreUpdate says input must be
 * ignored. Otherwise it polls several detectors and maps each one to an InputState.
 * SwitchInputState resets the pick layer mask, looks up the state's handler in InputActions,
 * raycasts through PickerManager and runs the handler, which reads PickerManager.HitObj. A press
 * decides between moving the selection and moving the camera, and a release selects or clears
 * through PickedObjProgress. A Ctrl-release builds a group through PickobjPro, whose static
 * groupobj and groupitem persist between calls.
 */
using System;
using UnityEngine;
using WELDAREX.Extand;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class InputManager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Start; PickobjPro writes Instance.curobj while grouping, so grouping depends on
    /// Start having run.
    /// </summary>
    public static InputManager Instance;

    /// <summary>
    /// Holds the last state detected in Update; when several detectors fire in one frame, the last
    /// branch wins, and that is the state HitProgress later re-dispatches.
    /// </summary>
    InputState inputstate = InputState.None;

    /// <summary>
    /// The selected object, which carries the GameobjectManager component while selected;
    /// HitInfo_Click compares it with the fresh ray hit.
    /// </summary>
    public GameObject curobj;
    /// <summary>
    /// Refreshed by HotKeyPro at the very start of Update, before PreUpdate, so it stays current
    /// even on frames where input is skipped.
    /// </summary>
    public static bool IsCtrl;

    private InputBehavice clickbhv;
    private InputBehavice click2bhv;

    private RaycastHit hitInfo;

    List<InputAct> InputActions;

    Transform dragob;

    bool drag;

    /// <summary>
    /// Set by HitInfo_Hold and consumed by PickedObjProgress: a release that follows a hold only
    /// clears the flag and skips selection.
    /// </summary>
    bool hold;
    public bool Hold
    {
        get { return hold; }
        set { hold = value; }
    }

    internal InputState Inputstate
    {
        get
        {
            return inputstate;
        }

        set
        {
            inputstate = value;
        }
    }
    public static List<Rect> GuiRange = new List<Rect>();

    float curtime;

    /// <summary>
    /// Gives InputClickEvent an empty delegate so invoking it does nothing, then creates the click
    /// behaviours that Update polls and builds the state-to-handler table.
    /// </summary>
    void Start()
    {
        Instance = this;
        CallBackEvent.InputClickEvent = delegate ()
        {
        };

        click2bhv = new InputClick2Behavice();
        clickbhv = new InputClickBehavice();

        InputActionInit();
    }
    public static bool isplaying = true;
    /// <summary>
    /// Each detector below dispatches on its own, so one frame can trigger several raycasts and
    /// handlers, in the order written.
    /// </summary>
    void Update()
    {
        HotKeyPro();

        if (PreUpdate())
        {
            return;
        }

        // Only records the Station state; nothing is dispatched for it.
        if (InputPag.Instance.InputStation(0))
        {
            inputstate = InputState.Station;
        }


        if (clickbhv.ExecuteBehavious<bool>())
        {
            inputstate = InputState.Click;
            SwitchInputState(inputstate);
        }

        // InputActions has no entry for Click2, DoubleClick, RightClick or ClickUpRight, so for
        // these dispatch only re-runs PickerManager.LayerInit and records the state.
        if (click2bhv.ExecuteBehavious<bool>())
        {
            inputstate = InputState.Click2;
            SwitchInputState(inputstate);
        }



        if (InputPag.Instance.InputDoubleClick())
        {
            inputstate = InputState.DoubleClick;
            SwitchInputState(inputstate);
        }
        if (InputPag.Instance.InputHold(0))
        {
            inputstate = InputState.Hold;
            SwitchInputState(inputstate);
        }
        if (Input.GetMouseButtonDown(1))
        {
            inputstate = InputState.RightClick;
            SwitchInputState(inputstate);
        }

        if (InputPag.Instance.InputClickUp(0))
        {
            inputstate = InputState.ClickUpLeft;
            SwitchInputState(inputstate);
        }

        if (InputPag.Instance.InputClickUp(1))
        {
            inputstate = InputState.ClickUpRight;
            SwitchInputState(inputstate);
        }

    }

    private void HotKeyPro()
    {
        if (Input.GetKey("left ctrl") || Input.GetKey("right ctrl"))
        {
            IsCtrl = true;
        }
        else
        {
            IsCtrl = false;
        }
    }
    public bool testupdate;
    /// <summary>
    /// Returns true when this frame's input must be ignored; testupdate mirrors the result.
    /// </summary>
    bool PreUpdate()
    {

        if (CameraControl.Instance == null)
        {
            Debug.Log("cameracontrol is null");
            testupdate = true;
            return true;

        }

        // In these view states, in VR camera view, on the model library tab, or while a copy is in
        // progress, no picking happens.
        if (Main.CurState == ViewState.VLayoutView
            || Main.CurState == ViewState.VFirInterface
            || Main.CurState == ViewState.VCloseUpView
            || Main.CurState == ViewState.VRecordView
            || CameraControl.Instance.CurrentView == CameraView.VRView
            || TabpageManager.currentTabpage == Tabpage.ModelLibrary
            || GameobjectManager.CopyProcess.IsCopyModel)
        {
            testupdate = true;
            return true;
        }

        // Uses MJInput.AlreadyHitUI rather than OverUI's own EventSystem raycast.
        if (IsOverUI())
        {
            testupdate = true;
            return true;
        }
        testupdate = false;

        return false;
    }

    void InputActionInit()
    {
        // Only these three states have handlers; Find returns a default InputAct with a null
        // action for every other state.
        InputActions = new List<InputAct>() {
            new InputAct(InputState.Click,HitInfo_Click),
            new InputAct(InputState.Hold,HitInfo_Hold),
            new InputAct(InputState.ClickUpLeft,HitInfo_Up)
        };
    }

    /// <summary>
    /// Raycasts all EventSystem raycasters at the mouse position and treats any hit as being over
    /// UI.
    /// </summary>
    private bool OverUI()
    {
        PointerEventData _eventdata = new PointerEventData(EventSystem.current);
        _eventdata.position = Input.mousePosition;
        List<RaycastResult> result = new List<RaycastResult>();
        EventSystem.current.RaycastAll(_eventdata, result);
        return result.Count > 0;
    }

    /// <summary>
    /// A struct, so a failed List.Find yields default(InputAct), whose null action InputProcess
    /// skips.
    /// </summary>
    struct InputAct
    {
        public InputState state;
        public Action action;

        public InputAct(InputState state, Action action)
        {
            this.state = state;
            this.action = action;
        }
    }

    /// <summary>
    /// LayerInit runs first so the ray uses the mask for the current view state; in view states
    /// LayerInit does not handle, the previous mask (for example one set by ReInputProc) stays in
    /// force.
    /// </summary>
    void SwitchInputState(InputState state)
    {

        PickerManager.LayerInit();
        InputProcess(
            InputActions.Find(item => item.state == state).action
            );
    }

    /// <summary>
    /// Raycasts only when a handler exists, which refreshes PickerManager.HitObj just before the
    /// handler reads it.
    /// </summary>
    void InputProcess(Action Action)
    {
        if (Action != null)
        {
            PickerManager.RayHit();
            Action();
        }
    }

    /// <summary>
    /// Pressing again on the selected object hands control to the object (camera off, Forbit false)
    /// for layers below 10 or above 14, and for layer 14 unless the name contains "ceiling_". For
    /// example, a hit on layer 22 equal to curobj disables the camera, while layer 10, or a layer
    /// 14 object named "ceiling_a", falls through to camera control.
    /// </summary>
    void HitInfo_Click()
    {
        curtime = Time.time;
        if (PickerManager.HitObj && curobj == PickerManager.HitObj)
        {
            if (PickerManager.HitObj.layer < 10
                    || PickerManager.HitObj.layer > 14
                    || (PickerManager.HitObj.layer == 14 && !PickerManager.HitObj.name.Contains("ceiling_")))
            {
                EnableCameraControl(false);
                GameobjectManager.Forbit = false;
                return;
            }
        }
        EnableCameraControl(true);
        GameobjectManager.Forbit = true;

    }

    /// <summary>
    /// Selection runs only for hits that IsItem accepts, and only while CoordinateXYZ.XYZIsselected
    /// is false.
    /// </summary>
    void HitInfo_Click2()
    {
        if (IsItem() && !CoordinateXYZ.XYZIsselected)
        {
            PickedObjProgress();
        }
    }

    void HitInfo_Hold()
    {
        hold = true;
    }

    /// <summary>
    /// After selection, Forbit is forced false even if PickObjectClear just set it true through
    /// EnableCamera, and camera control ends enabled.
    /// </summary>
    void HitInfo_Up()
    {
        HitInfo_Click2();
        GameobjectManager.Forbit = false;
        EnableCameraControl(true);
    }

    /// <summary>
    /// Branches on the hit: a new non-floor object replaces the selection, or is grouped when Ctrl
    /// is held. Hitting the current object, nothing, or the floor clears the selection unless Ctrl
    /// is held.
    /// </summary>
    void PickedObjProgress()
    {

        if (hold)
        {
            hold = false;
            return;
        }
        GameobjectManager.Forbit = false;
        if (PickerManager.HitObj != null && curobj != PickerManager.HitObj && PickerManager.HitObj.name != "floor")
        {
            if (Input.GetKey("left ctrl") || Input.GetKey("right ctrl"))
            {
                // The coroutine waits one frame before grouping.
                StartCoroutine(PickobjPro.CreateGroup1(PickerManager.HitObj));
            }
            else
            {
                PickObjectClear();
                curobj = PickerManager.HitObj;
                // The GameobjectManager goes on the result of GetParentWithLayer(22), not on the
                // raw hit.
                curobj = curobj.GetParentWithLayer(22);
                curobj.AddComponent<GameobjectManager>();
            }
        }
        else if (curobj == PickerManager.HitObj || PickerManager.HitObj == null || PickerManager.HitObj.name == "floor")
        {
            if (!Input.GetKey("left ctrl") && !Input.GetKey("right ctrl"))
            {
                PickObjectClear();
            }
        }
    }

    void EnableCameraControl(bool enable)
    {
        CameraControl.Instance.EnableBehaviour = enable;
    }

    void _PickedObjProgress()
    {
        if (PickerManager.HitObj == null)
        {
            return;
        }
        PickObjectClear();
    }
    /// <summary>
    /// Keeps the group being built in static fields; they persist across selections until
    /// PickedClear nulls groupobj or PickedGroup replaces both.
    /// </summary>
    internal class PickobjPro
    {
        public static GameObject groupobj;      //如果有组，就是方形的外面的那个物体                

        static GroupItem groupitem;

        public static IEnumerator CreateGroup1(GameObject pickobj)
        {
            yield return null;
            CreateGroup(pickobj);
        }

        /// <summary>
        /// Resolves the item id through Common.CurPlan.decoratemanager and groups that item's game
        /// object.
        /// </summary>
        public static void CreateGroup(string itemid, int type)
        {
            GameObject _hitobj = Common.CurPlan.decoratemanager.FindAItem(itemid).itemgameobj;

            CreateGroup(_hitobj);
        }

        /// <summary>
        /// Reads PickerManager.HitObj in GroupTypeCulling, so a hit must already be set.
        /// </summary>
        public static void CreateGroup( GameObject pickobj)
        {
            // When grouping is refused, an existing group container keeps or regains its
            // GameobjectManager, and nothing else changes.
            if (GroupTypeCulling())
            {
                if (groupobj && !groupobj.GetComponent<GameobjectManager>())
                {
                    groupobj.AddComponent<GameobjectManager>();
                }
                return;
            }

            // The container is created lazily, under the picked object's parent, as a layer-22
            // trigger collider whose FurnitureItem supplies the GroupItem kept in groupitem.
            if (!groupobj)
            {
                groupobj = new GameObject(Common.SetID()) { layer = 22 };
                groupobj.transform.parent = pickobj.transform.parent;
                groupobj.AddComponent<BoxCollider>().isTrigger = true;
                groupobj.AddComponent<FurnitureItem>().PreCreateGroup(pickobj);

                groupitem = groupobj.GetComponent<FurnitureItem>().decitem as GroupItem;
            }
            // Snapshot of the current members, which PushGroup edits in place.
            List<Transform> childs = new List<Transform>();
            for (int i = 0; i < groupobj.transform.childCount; i++)
            {
                childs.Add(groupobj.transform.GetChild(i));
            }

            // The previously picked object goes first, then the new one; PushGroup adds an object
            // from outside the group and removes one already inside it, so Ctrl-clicking a member
            // toggles it out.
            PushGroup(childs, GameobjectManager.Curpickedobj);
            PushGroup(childs, pickobj);

            if (childs.Count == 0)
            {
                return;
            }

            GroupPosBound(childs);

            LightsGroup(childs);

            // Removing and re-adding gives the rebuilt group a fresh GameobjectManager.
            groupobj.ExDestroyComponent<GameobjectManager>();
            groupobj.AddComponent<GameobjectManager>();
            Instance.curobj = groupobj;

        }

        /// <summary>
        /// Joins the names of the members that are lights, each followed by "_"; for example lights
        /// "a" and "b" give "a_b_", which is sent with 6 to TriggerLightEvent, and the group is
        /// marked as a light group.
        /// </summary>
        static void LightsGroup(List<Transform> childs)
        {
            string _name = string.Empty;

            foreach (var item in childs)
            {
                if (DataManager.IsLightOfMul(item.name))
                {
                    _name += item.name + "_";
                }
            }

            if (_name != string.Empty)
            {
                DataManager.TriggerLightEvent(_name, 6);
                (groupobj.GetComponent<BaseItemComponent>().decitem as GroupItem).islightgroup = true;
            }
        }

        /// <summary>
        /// Strips GameobjectManager from go and resolves its layer-22 ancestor. An outside ancestor
        /// is added to childs and grouplist by name. If the ancestor is the container itself, the
        /// direct child holding go is moved back to the container's parent and dropped from both
        /// lists.
        /// </summary>
        static void PushGroup(List<Transform> childs, GameObject go)
        {
            if (go)
            {
                go.ExDestroyComponent<GameobjectManager>();
                GameObject _go = go.GetParentWithLayer(22);

                if (_go != groupobj && !childs.Contains(_go.transform))
                {
                    childs.Add(_go.transform);

                    groupitem.grouplist.Add(_go.name);
                }
                else if (_go == groupobj)
                {
                    foreach (var item in groupobj.transform)
                    {
                        var tform = (Transform)item;
                        if (go == tform.gameObject || go.transform.IsChildOf(tform))
                        {
                            tform.parent = groupobj.transform.parent;
                            childs.Remove(tform);

                            groupitem.grouplist.Remove(tform.name);
                        }
                    }
                }
            }

        }
        //计算组物体形状和重心位置
        static void GroupPosBound(List<Transform> childs)
        {
            // Positions are read before DetachChildren; the container is moved to their
            // Common.GetCenter1 point, and the children are re-parented, which keeps their world
            // positions.
            Vector3[] idarray = new Vector3[childs.Count];

            for (int i = 0; i < idarray.Length; i++)
            {
                idarray[i] = childs[i].position;
            }

            groupobj.transform.DetachChildren();

            groupobj.transform.position = Common.GetCenter1(idarray);

            foreach (var item in childs)
            {
                item.parent = groupobj.transform;
            }

            Bounds _bound = GetGroupSize(childs);
            // The collider center is converted into the container's local space, while the size is
            // assigned as computed from world bounds.
            groupobj.GetComponent<BoxCollider>().center = groupobj.transform.InverseTransformPoint(_bound.center);
            groupobj.GetComponent<BoxCollider>().size = _bound.size;

        }

        /// <summary>
        /// Each child must have a Collider; it contributes its bounds' max and min corners. For
        /// example, center (0,0,0) and size (2,2,2) add (1,1,1) and (-1,-1,-1), and
        /// Common.GetCenter1 and GetSize1 then run over all the corners.
        /// </summary>
        public static Bounds GetGroupSize(List<Transform> childs)
        {
            List<Vector3> idarray = new List<Vector3>();
            foreach (Transform item in childs)
            {
                Vector3 idarray2 = item.GetComponent<Collider>().bounds.center;
                Vector3 _size = item.GetComponent<Collider>().bounds.size;

                Vector3 ids1 = idarray2 + _size * 0.5f;
                Vector3 ids2 = idarray2 - _size * 0.5f;

                idarray.Add(ids1);
                idarray.Add(ids2);
            }

            return new Bounds() { center = Common.GetCenter1(idarray.ToArray()), size = Common.GetSize1(idarray.ToArray()) };
        }

        /// <summary>
        /// A container tagged "Group", or an inactive one, only loses its GameobjectManager; any
        /// other is dissolved, its children moved to its parent and the object destroyed; groupobj
        /// is nulled in every case.
        /// </summary>
        public static void PickedClear(GameObject go)
        {
            groupobj = go;
            groupobj.ExDestroyComponent<GameobjectManager>();
            if (groupobj.tag != "Group" && groupobj.activeInHierarchy)
            {
                groupobj.ChangeChildrenParent(groupobj.transform.parent);
                UnityEngine.Object.Destroy(groupobj);
            }

            groupobj = null;
        }

        /// <summary>
        /// True means grouping is refused: the hit lacks a BaseItemComponent or has itemobjtype
        /// below 10, the current pick is a non-group with a type below 10, or the item types
        /// differ. If there is no group and the previous pick differs in type, a still-managed pick
        /// stays current and refuses, while an unmanaged one is forgotten and grouping proceeds.
        /// </summary>
        static bool GroupTypeCulling()
        {
            BaseItemComponent _hitcom = PickerManager.HitObj.GetComponent<BaseItemComponent>();

            if (_hitcom == null || _hitcom.decitem.itemobjtype < 10 || (GameobjectManager.Instance != null && GameobjectManager.Curpickedobj.layer != 22 && GameobjectManager.Furniture.decitem.itemobjtype < 10))
                return true;

            if (groupobj)
            {
                if (groupobj.GetComponent<BaseItemComponent>().decitem.itemtype != _hitcom.decitem.itemtype)
                    return true;
            }
            else if (GameobjectManager.Curpickedobj && _hitcom.decitem.itemtype != GameobjectManager.Curpickedobj.GetComponent<BaseItemComponent>().decitem.itemtype)
            {
                if (GameobjectManager.Curpickedobj.GetComponent<GameobjectManager>())
                {
                    Instance.curobj = GameobjectManager.Curpickedobj;
                    return true;
                }
                else
                {
                    GameobjectManager.Curpickedobj = null;
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Lets outside code adopt an existing group; passing null clears both fields.
        /// </summary>
        internal static void PickedGroup(GameObject curobj)
        {
            groupobj = curobj;
            groupitem = curobj ? curobj.GetComponent<BaseItemComponent>().decitem as GroupItem : null;
        }
    }

    /// <summary>
    /// The group is dissolved only when left Ctrl is not held; afterwards EnableCamera turns camera
    /// control on and sets Forbit to true.
    /// </summary>
    public void PickObjectClear()
    {
        if (InputManager.PickobjPro.groupobj != null && !Input.GetKey("left ctrl"))
        {
            InputManager.PickobjPro.PickedClear(InputManager.PickobjPro.groupobj);
        }
        if (curobj != null)
        {
            curobj.ExDestroyComponent<GameobjectManager>();
            curobj = null;
        }

        EnableCamera(false);
    }

    /// <summary>
    /// Selects without a raycast; hold is reset so a pending hold does not swallow the selection.
    /// </summary>
    public void PickObject(GameObject hitob)
    {
        PickerManager.HitObj = hitob;
        hold = false;
        PickedObjProgress();
    }

    /// <summary>
    /// The mask set here stays in effect until LayerInit reassigns it for a view state it handles.
    /// </summary>
    public void ReInputProc(int layermask)
    {
        PickerManager.LayerMask = layermask;
        InputProcess(HitInfo_Up);
    }

    /// <summary>
    /// Codes 1, 2 and 3 run click, release and hold against the current HitObj without a new
    /// raycast; other codes do nothing.
    /// </summary>
    public void VRHitPicked(int clickstate)
    {

        if (clickstate == 1)
        {
            HitInfo_Click();
        }
        else if (clickstate == 2)
        {
            HitInfo_Up();
        }
        else if(clickstate == 3)
        {
            HitInfo_Hold();
        }
    }

    /// <summary>
    /// Waits for the end of the frame, then re-dispatches the last recorded state with a new
    /// raycast.
    /// </summary>
    IEnumerator HitProgress()
    {
        yield return new WaitForEndOfFrame();
        SwitchInputState(inputstate);
    }
    /// <summary>
    /// Turns camera control on and sets GameobjectManager.Forbit to true.
    /// </summary>
    public void EnableCamera(bool forbit)
    {
        EnableCameraControl(true);
        GameobjectManager.Forbit = true;
    }

    public bool IsOverUI()
    {
        return MJInput.AlreadyHitUI;
    }

    /// <summary>
    /// A null hit counts as an item so that clicking empty space reaches PickedObjProgress and
    /// clears the selection; otherwise only layers 8 and 10 to 14 qualify.
    /// </summary>
    bool IsItem()
    {
        if (PickerManager.HitObj == null)
        {
            return true;
        }
        if (PickerManager.HitObj.layer == 8             //dra_item
            || PickerManager.HitObj.layer == 10         //jiaju
            || PickerManager.HitObj.layer == 11         //tv
            || PickerManager.HitObj.layer == 12         //ceiling
            || PickerManager.HitObj.layer == 13         //dra_wall
            || PickerManager.HitObj.layer == 14         //维护棚
            )
        {
            return true;
        }
        return false;
    }
    void InputTest()
    {
        if (Input.GetMouseButtonDown(0) && PickerManager.HitObj)
        {
            Debug.Log(Main.CurState + ",,,," + PickerManager.HitObj.name);
        }
    }
}
