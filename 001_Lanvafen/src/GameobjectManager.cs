/*
 * MonoBehaviour placed on the object the user has picked, published through static fields
 * (Instance, Curpickedobj, Furniture) that other code reads. Start resolves the item component to
 * edit, adds highlighting and sets up the coordinate gizmo. One frame later OnSelect loads the
 * DecorateControl menu and subscribes to its events. Menu and gizmo events pass through
 * OnSwitchBehaviour or OnTransBehaviour into SwitchBehaviour, which sets an item parameter, adds
 * an undoable command or runs a menu action. Commands are added during a gesture and pushed a
 * frame after mouse release; the nested CopyProcess and DrawData classes handle copy mode and
 * distance rulers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using WELDAREX.Extand;
using GoodsItem = Lanvafen.MelvoVio.Models.GoodsItem;

public partial class GameobjectManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start to the latest picked component; CopyProcess and DrawData reach the picked
    /// object through it.
    /// </summary>
    public static GameobjectManager Instance = null;

    /// <summary>
    /// Item under edit, chosen by GetFurniture; a door or window without a door child gets a bare
    /// new BaseItemComponent.
    /// </summary>
    public static BaseItemComponent Furniture;

    public static GameObject Curpickedobj;
    public static bool Ispicking; //是否带着物件
    public static bool Forbit;

    /// <summary>
    /// True once a command has been added in the current gesture; PushCommand clears it, and while
    /// it is false BehaviourRespond marks the item's next command as new.
    /// </summary>
    public static bool Newcommanded; //是否已经操作

    public static bool IsVR;

    public static bool manualpicked;
    public static Vector3 Vrpos;
    /// <summary>
    /// Last command handed to the command manager; PushCommand pushes it and sets it to null.
    /// </summary>
    private ICommand curcommand;

    /// <summary>
    /// When false, Update skips the per-frame behaviours such as highlighting.
    /// </summary>
    public bool hlenble = true;
    private List<IBehavious> ObjBehavices = new List<IBehavious>();

    private ObjBehaviour objbehaviour;
    private GameobjectHighLightBehavious objhighlight;

    private DecorateControlView MenuControler;
    private DrawData drawdata;
    /// <summary>
    /// Same path loads the menu in GetControler and closes it in OnDestroy.
    /// </summary>
    private string DecorateControlPath = "NewUI/Prefabs/Control/DecorateControl";

    /// <summary>
    /// Runs Func with the global highlight switched off, then switches it on; Func's return value
    /// is discarded.
    /// </summary>
    public static void SwitchHightLight(bool v, Func<object> Func)
    {
        Common.SwitchHightLight(false);
        Func();
        Common.SwitchHightLight(true);
    }

    public static void Hide()
    {
        // Destroying the component ends the pick; Unity then runs OnDisable and OnDestroy for it.
        if (Curpickedobj != null && Curpickedobj.GetComponent<GameobjectManager>() != null)
            Destroy(Curpickedobj.GetComponent<GameobjectManager>());
    }

    private void Start()
    {
        // The order matters: GetFurniture must set Furniture before InitCoordinate and DrawDataPro
        // read it.
        Instance = this;
        Ispicking = true;
        Curpickedobj = gameObject;

        DoorwayProc();
        HightlightProc();

        GetFurniture();
        //coordinate
        InitCoordinate();

        // Operation scheme 1 shows the rulers at once; otherwise they wait for the M key.
        if (Global.OperationScheme == 1)
            DrawDataPro();

        // Menu setup is deferred to a coroutine that starts a frame later.
        StartCoroutine(OnSelect());
    }

    private void Update()
    {
        // Forbit suspends behaviours, command execution and mouse handling, while the keyboard
        // shortcuts below still run.
        if (!Forbit)
        {
            //选择物件,不同行为
            foreach (var behavious in ObjBehavices)
                if (hlenble)
                    behavious.ExecuteBehavious();

            //执行操作
            ExecuteCommand();

            // On mouse release the item's parameters are saved (not after a Remove) and the
            // command push is deferred one frame by OnPushCommand.
            if (InputPag.Instance.InputClickUp(0))
                if (Furniture && Furniture.decitem != null &&
                    !(Furniture is IItemTest))
                {
                    if (objbehaviour != ObjBehaviour.Remove)
                        Furniture.SaveParam();
                    StartCoroutine(OnPushCommand());
                }

            if (InputPag.Instance.InputClick(0))
                if (Global.OperationScheme == 1)
                {
                }

            // When InputStation reports button 0 and copy mode is off, TransBehaviour is run.
            if (InputPag.Instance.InputStation(0))
                if (!CopyProcess.IsCopyModel)
                    TransBehaviour();
        }

        // The Delete key bypasses the Forbit gate and pushes a Remove command at once, unless an
        // input field has focus.
        if (Input.GetKeyDown(KeyCode.Delete) && !UIUtility.IsFocusOnInputField)
        {
            objbehaviour = ObjBehaviour.Remove;
            SwitchBehaviour("Remove");
            PushCommand();
        }

        // GetKey is true on every frame both keys are held, so DeleteAItem is called on each of
        // those frames.
        if (Input.GetKey(KeyCode.RightControl) && Input.GetKey(KeyCode.Delete))
        {
            Debug.Log("delete right");
            DataManager.DeleteAItem(Furniture.decitem.itemid);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
            InputManager.Instance.PickObjectClear();

        // M toggles the rulers through DrawDataPro; Space cycles the gizmo mode.
        if (Input.GetKeyDown(KeyCode.M))
            DrawDataPro();
        if (Input.GetKeyDown(KeyCode.Space))
            CoordManager.ChangeSelector();
        //复制
        CopyProcess.CopyUpdate();

        // Gizmo update runs last each frame, outside the Forbit gate.
        CoordManager.Update();
    }

    private void OnDestroy()
    {
        if (objhighlight != null)
            objhighlight.Destroy();

        GUIManager.Close(DecorateControlPath);
    }

    public void OnDisable()
    {
        // Undoes OnSelect: deselects the room and removes every menu and gizmo subscription, then
        // resets the gizmo, rulers and copy mode and clears Curpickedobj.
        OwnRoomSelected(false);

        if (MenuControler)
        {
            MenuControler.OnObjectBehaviour -= OnSwitchBehaviour;
            MenuControler.OnScaleBehaviour -= OnSwitchBehaviour;
            MenuControler.OnTransBehaviour -= OnSwitchBehaviour;
            MenuControler.OnLightingBehaviour -= OnSwitchBehaviour;
            MenuControler.OnChangeStyleBehaviour -= OnSwitchBehaviour;
            MenuControler.OnChangeAddOnsStyleBehaviour -= OnSwitchBehaviour;
        }
        CoordinateXYZ.OnTransBehaviour -= OnTransBehaviour;
        CoordManager.OnDisable();

        if (drawdata != null)
            drawdata.Destroy();

        Furniture.OnDisable();
        CopyProcess.DisableCopy();
        Curpickedobj = null;
    }

    /// <summary>
    /// Unity calls this after the camera renders, so the ruler lines are drawn here.
    /// </summary>
    private void OnRenderObject()
    {
        if (drawdata != null)
            drawdata.OnRender();
    }

    private void InitCoordinate()
    {
        // && binds before ||, so the gizmo is set up for a decitem that is ITransable, or for any
        // GroupsItem.
        if (Furniture.decitem != null && Furniture.decitem is ITransable || Furniture is GroupsItem)
            CoordManager.InitCoordinate();
    }

    public void ExecuteCommand()
    {
        if (Furniture)
            Common.CurPlan.commandmanager.ExeBehavious();
    }

    private IEnumerator OnSelect()
    {
        // Waits one frame before selecting the room and loading the menu.
        yield return null;
        OwnRoomSelected(true);

        if (Furniture != null && Furniture.decitem != null)
        {
            Furniture.ItemInit();

            MenuControler = GetControler();
            while (MenuControler == null)
                yield return new WaitForEndOfFrame();

            // Subscriptions are made only once a controller is held; OnDisable removes this same
            // set.
            CoordinateXYZ.OnTransBehaviour += OnTransBehaviour;
            MenuControler.OnObjectBehaviour += OnSwitchBehaviour;
            MenuControler.OnTransBehaviour += OnSwitchBehaviour;
            MenuControler.OnScaleBehaviour += OnSwitchBehaviour;
            MenuControler.OnLightingBehaviour += OnSwitchBehaviour;
            MenuControler.OnChangeStyleBehaviour += OnSwitchBehaviour;
            MenuControler.OnChangeAddOnsStyleBehaviour += OnSwitchBehaviour;
        }
    }

    private void OnSwitchBehaviour<T>(Behaviour behaviour, T param)
    {
        var n = (int)behaviour;
        // Menu Behaviour values are single bits mapped to ObjBehaviour indexes: 0 stays 0,
        // otherwise log2(n) + 1, e.g. 1 gives 1, 4 gives 3, 8 gives 4.
        objbehaviour = (ObjBehaviour)(n == 0 ? 0 : Mathf.Log(n, 2) + 1);

        SwitchBehaviour(param);
    }

    /// <summary>
    /// Editing behaviours go through BehaviourRespond to create an undoable command; Light and More
    /// only set a parameter; menu actions call MouseDownMenu with a fixed code.
    /// </summary>
    private void SwitchBehaviour<T>(T param)
    {
        switch (objbehaviour)
        {
            case ObjBehaviour.Remove:
            case ObjBehaviour.Rotate:
            case ObjBehaviour.Face:
            case ObjBehaviour.Mirror:
            case ObjBehaviour.Switch:
            case ObjBehaviour.Scale:
            case ObjBehaviour.Trans:
            case ObjBehaviour.ChangeStyle:
            case ObjBehaviour.ChangeAddOnsStyle:
                BehaviourRespond(param);
                break;
            case ObjBehaviour.Light:
                Furniture.SetParam(objbehaviour, param);
                break;
            case ObjBehaviour.More:
                Furniture.SetParam(objbehaviour, param);
                break;
            //菜单触发

            case ObjBehaviour.Closeup:
                MouseDownMenu(2);
                break;
            case ObjBehaviour.Buy:
                MouseDownMenu(3);
                break;
            case ObjBehaviour.Replace:
                MouseDownMenu(4);
                break;
            case ObjBehaviour.Copy:
                MouseDownMenu(5);
                break;
            case ObjBehaviour.Paving:
                MouseDownMenu(6);
                break;
            case ObjBehaviour.Group:
            case ObjBehaviour.UnGroup:
                MouseDownMenu(7);
                break;
            case ObjBehaviour.None:
                break;
        }
    }

    /// <summary>
    /// Codes: 1 removes, 2 opens the goods view, 4 requests a replace list, 5 enters copy mode, 6
    /// opens paving, 7 creates a group; 3 does nothing.
    /// </summary>
    public void MouseDownMenu(int fun)
    {
        switch (fun)
        {
            case 1:
                Furniture.Remove();
                break;
            case 2:
                //ShowGoodsView
                if (Furniture.decitem != null)
                {
                    var IsBool = false;
                    // IsBool is true only for a DoorItem whose IsBoom returns true, and is passed
                    // on to the goods view.
                    if (Furniture is DoorItem && (Furniture as DoorItem).IsBoom())
                    {
                        IsBool = true;
                    }
                    // On the Sectionalized layer the picked object itself is shown; otherwise the
                    // item's own game object.
                    MaterialControl.EnterGoodsView(gameObject.layer == (int)DecorateLayerType.Sectionalized ? gameObject : Furniture.gameObject,
                        Furniture.decitem.itemid, Furniture.decitem.Decodata,IsBool);
                }

                break;
            case 3:
                break;
            case 4:
                EventDispatcher.TriggerEvent(MyEventType.ReplaceList, Furniture.goodid);
                break;
            case 5:
                CopyProcess.PreCopy();
                break;
            case 6:
                MaterialControl.EnterPavingView(gameObject.layer == (int)DecorateLayerType.Sectionalized ? gameObject : Furniture.gameObject,
                    Furniture.decitem.Decodata.id);
                break;
            case 7:
                // Grouping runs only when the picked object is on the SetItem layer, where
                // Furniture is cast to FurnitureItem.
                if (gameObject.layer == (int)DecorateLayerType.SetItem)
                    (Furniture as FurnitureItem).CreateGroup();
                break;
        }
    }

    /// <summary>
    /// Only the first change of a gesture marks the command as new; each call then sets the
    /// parameter, adds the item's command for this behaviour and flags a pending push.
    /// </summary>
    private void BehaviourRespond<T>(T param)
    {
        if (!Newcommanded)
            Furniture.isnewcommand = true;
        Furniture.SetParam(objbehaviour, param);
        AddCommand(Furniture.GetCommand(objbehaviour));
        Newcommanded = true;
    }

    private void AddCommand(ICommand command)
    {
        // A null command is ignored, so curcommand keeps the previous one.
        if (command != null)
        {
            curcommand = command;
            ISingleton<PlansManager>.Instance.curplan.commandmanager.AddCommand(command);
        }
    }

    private IEnumerator OnPushCommand()
    {
        // Pushing a frame later means a command added later in the release frame, such as by
        // TransBehaviour, is the one pushed.
        yield return null;
        if (Newcommanded)
            PushCommand();
    }

    private void PushCommand()
    {
        // Only Command instances are pushed; every call resets the gesture flag, the current
        // command and the behaviour to None.
        if (curcommand != null && curcommand is Command)
            Common.CurPlan.commandmanager.OnPush(curcommand as Command);
        curcommand = null;
        Newcommanded = false;
        objbehaviour = ObjBehaviour.None;
    }

    #region 标尺

    private void DrawDataPro()
    {
        // Rulers apply only to ITransenable items whose decitem is not a GroupItem.
        if (Furniture is ITransenable && !(Furniture.decitem is GroupItem))
        {
            // A new DrawData is built when none exists or its DisText root is gone; DrawEnable
            // then toggles, so each call flips the rulers on or off.
            if (drawdata == null || !drawdata.distext)
            {
                drawdata = new DrawData();
                drawdata.Init();
            }

            drawdata.DrawEnable();
        }
    }

    #endregion

    #region 功能

    private void GetFurniture()
    {
        // Doors and windows edit their door child when it exists.
        if (gameObject.layer == (int)DecorateLayerType.Window || gameObject.layer == (int)DecorateLayerType.Door)
        {
            if (transform.Find("door"))
                GetFurniture(transform.Find("door").gameObject);
            else
                GetFurniture(null);
        }
        else
        {
            GetFurniture(gameObject);
        }
    }

    //用父类去接囊括了对套件和硬装的处理,避免不必要的操作
    private void GetFurniture(GameObject go)
    {
        if (go)
        {
            var furid = string.Empty;

            // An object with no parent gets no structural part id; others ask HousePlanHelper.
            if (go.transform.parent == null)
                furid = null;
            else
                furid = HousePlanHelper.GetStructuralPartId(go);

            // Sectionalized pieces and structural parts resolve to the item found by id under the
            // house object; with no id, the parent's name is used.
            if (go.layer == (int)DecorateLayerType.Sectionalized || furid != null)
            {
                if (furid == null)
                    furid = go.transform.parent.name;
                Furniture = GameObject.Find(HouseType.House).FindInChildren(furid).GetComponent<BaseItemComponent>();
            }
            else if (go.name == GlobalValue.BK && go.layer == 12)
            {
                // 墙面的材质物品记在同名墙上
                Furniture = GameObject.Find(HouseType.House).transform.Find("Walls/" + go.transform.parent.name).GetComponent<BaseItemComponent>();
            }
            else
            {
                Furniture = go.GetComponent<BaseItemComponent>();
            }
        }
        else
        {
            Furniture = new BaseItemComponent();
        }
    }

    #endregion

    /// <summary>
    /// Aligns or distributes the children of a SetItem group. TriggerLightEvent with code 5 also
    /// runs for other layers, but not after AlignPram returns a zero axis.
    /// </summary>
    internal void OnAlignment(AlignType type)
    {
        if (gameObject.layer == (int)DecorateLayerType.SetItem)
        {
            var alignaxis = Vector3.one;
            var aligndata = AlignPram(type, gameObject.transform, ref alignaxis);

            if (alignaxis == Vector3.zero)
                return;

            for (var i = 0; i < gameObject.transform.childCount; i++)
            {
                var child = gameObject.transform.GetChild(i);
                // Distribute: child i gets the first child's coordinate plus i steps on that axis
                // and keeps its other horizontal coordinate and its height, e.g. x from 0 to 6
                // over 4 children gives step 2 and x = 0, 2, 4, 6.
                if (alignaxis == Vector3.right || alignaxis == Vector3.forward)
                {
                    var data = aligndata.Mul(alignaxis * i);
                    var position = gameObject.transform.GetChild(0).position;
                    data += position.Mul(alignaxis);
                    // The axis not being distributed: right gives (0,0,1), forward gives (1,0,0).
                    var axis = ExVector.Abs(alignaxis - new Vector3(1, 0, 1));
                    data += child.position.Mul(axis);
                    data.y = child.position.y;
                    child.position = data;
                }
                else
                {
                    // Align: the mask zeroes the aligned coordinate and aligndata supplies it,
                    // e.g. AlignLeft with min x 1 moves (3,0,5) to (1,0,5).
                    child.position = child.position.Mul(alignaxis);
                    child.position += aligndata;
                }
            }
        }
        DataManager.TriggerLightEvent(Furniture.decitem.itemid, 5);
    }

    /// <summary>
    /// Alignment data for OnAlignment, taken from the children's positions. Left, center and right
    /// work on x, top, middle and bottom on z: alignaxis keeps the other components and the result
    /// holds the aligned coordinate. Distributing sets alignaxis to right or forward and returns the
    /// step from the first child to the last divided by the gaps. Fewer than two children give a
    /// zero alignaxis.
    /// </summary>
    private static Vector3 AlignPram(AlignType type, Transform parent, ref Vector3 alignaxis)
    {
        var count = parent.childCount;
        if (count < 2)
        {
            alignaxis = Vector3.zero;
            return Vector3.zero;
        }
        // min and max track x and z only; their y is set to 0.
        var min = parent.GetChild(0).position;
        var max = min;
        for (var i = 1; i < count; i++)
        {
            var position = parent.GetChild(i).position;
            min = new Vector3(Mathf.Min(min.x, position.x), 0, Mathf.Min(min.z, position.z));
            max = new Vector3(Mathf.Max(max.x, position.x), 0, Mathf.Max(max.z, position.z));
        }
        // step uses the first and last child in hierarchy order, not min and max, so the child
        // order sets the spacing.
        var step = (parent.GetChild(count - 1).position - parent.GetChild(0).position) / (count - 1);
        switch (type)
        {
            case AlignType.AlignLeft:
                alignaxis = new Vector3(0, 1, 1);
                return new Vector3(min.x, 0, 0);
            case AlignType.AlignCenter:
                alignaxis = new Vector3(0, 1, 1);
                return new Vector3((min.x + max.x) * 0.5f, 0, 0);
            case AlignType.AlignRight:
                alignaxis = new Vector3(0, 1, 1);
                return new Vector3(max.x, 0, 0);
            case AlignType.AlignTop:
                alignaxis = new Vector3(1, 1, 0);
                return new Vector3(0, 0, max.z);
            case AlignType.AlignMiddle:
                alignaxis = new Vector3(1, 1, 0);
                return new Vector3(0, 0, (min.z + max.z) * 0.5f);
            case AlignType.AlignBottom:
                alignaxis = new Vector3(1, 1, 0);
                return new Vector3(0, 0, min.z);
            case AlignType.DistributeHorizontally:
                alignaxis = Vector3.right;
                return step;
            case AlignType.DistributeVertically:
                alignaxis = Vector3.forward;
                return step;
        }
        // Unlisted align types give a zero axis, which makes OnAlignment return early.
        alignaxis = Vector3.zero;
        return Vector3.zero;
    }

    #region 家具,房间选中

    /// <summary>
    /// objhighlight is created by HightlightProc in Start and must exist first.
    /// </summary>
    public void SwitchHightLight(bool enable)
    {
        if (enable)
        {
            objhighlight.EnableHightLight();
        }
        else
        {
            objhighlight.UnableHightLight();
        }
    }

    #region 平移调整

    /// <summary>
    /// dir also acts as a code: Vector3.one selects Rotate, Vector3.one * 2 selects Scale, zero
    /// keeps the stored move direction, and any other value becomes the new translate direction.
    /// The command is executed at once.
    /// </summary>
    private void OnTransBehaviour(object param, Vector3 dir)
    {
        if (dir == Vector3.one)
            objbehaviour = ObjBehaviour.Rotate;
        else if (dir == Vector3.one * 2)
            objbehaviour = ObjBehaviour.Scale;
        else
        {
            if (dir != Vector3.zero)
                (Furniture as ITransenable).Objout.dir = dir;
            objbehaviour = ObjBehaviour.Trans;
        }
        SwitchBehaviour(param);
        ExecuteCommand();
    }

    #region 房间联动

    private void OwnRoomSelected(bool selected)
    {
        // Rooms are looked up by plan name, then by the item's room name; a missing item, decitem
        // or plan returns early.
        if (Furniture == null || Furniture.decitem == null || Furniture.decitem.decorateplan == null)
            return;
        var pname = Furniture.decitem.decorateplan.planname;
        if (Singleton<RoomManager>.Instance.rooms.ContainsKey(pname))
            Singleton<RoomManager>.Instance.rooms[pname][Furniture.decitem.itemroomname].Select(selected);
    }

    #endregion

    #endregion

    #endregion

    private DecorateControlView GetControler()
    {
        // Items without decitem and test items get no control menu.
        if (Furniture.decitem == null || Furniture is IItemTest)
            return null;
        return GUIManager.Load(DecorateControlPath, Furniture.Obparam) as DecorateControlView;
    }

    #region 操作调整

    private void TransBehaviour()
    {
        // Returns without action when there is no item, the pointer is over UI or the picker hit
        // nothing.
        if (Furniture == null || Furniture.decitem == null || InputManager.Instance.IsOverUI() || PickerManager.HitObj == null)
            return;
        // Scheme 0 moves the item only with no gizmo axis selected and the gizmo in move mode;
        // scheme 1 relies on CoordinateAxis.isscheme2oper.
        if (Global.OperationScheme == 0)
        {
            if (!CoordinateXYZ.XYZIsselected && CoordinateAxis.Selectedor == SelectType.move &&
                Furniture is ITransenable)
            {
                OnTransBehaviour("trans", Vector3.zero);
                CoordManager.UpdataCoordinate();
            }
        }
        else if (Global.OperationScheme == 1)
        {
            if (CoordinateAxis.isscheme2oper && Furniture.decitem is ITransable)
            {
                OnTransBehaviour("trans", Vector3.zero);
                CoordManager.UpdataCoordinate();
            }
        }
    }

    #endregion

    #region 高亮

    private void HightlightProc()
    {
        // Added to ObjBehavices so Update runs it each frame while hlenble is true.
        objhighlight = new GameobjectHighLightBehavious(transform);
        ObjBehavices.Add(objhighlight);
    }

    /// <summary>
    /// Out-of-range items get a red highlight and a message; others use the global highlight
    /// colour. Always returns false.
    /// </summary>
    public bool RangeDetection(bool isoutrange)
    {
        if (isoutrange)
        {
            objhighlight.UpdataParam(Color.red, Color.red * 0.7f, 2);
            DataManager.ShowInfo("该家具超出房间范围,请通过平移,旋转,缩放进行调整!");
        }
        else
        {
            objhighlight.UpdataParam(Global.HighLightColor, Global.HighLightColor * 0.7f, 2);
        }
        return false;
    }

    #endregion

    #region 门洞

    private void DoorwayProc()
    {
        // ~deslayer inverts the bits, so the mask passed excludes the layers set in deslayer.
        if (name.Contains("doorbox") && transform.childCount == 0)
        {
            var deslayer = 272640516;
            InputManager.Instance.ReInputProc(~deslayer);
        }
    }

    #endregion

    #region 坐标调整

    public void UpdataObj()
    {
        CoordManager.UpdataCoordinate();
    }

    #endregion

    #region 复制

    internal class CopyProcess
    {
        /// <summary>
        /// Static copy state shared across picks; PreCopy sets it, and DisableCopy or a right click
        /// clears it.
        /// </summary>
        public static bool IsCopyModel = false;
        /// <summary>
        /// Items created while copying a group; NewGroup waits until it has one entry per child.
        /// </summary>
        private static List<DecorateItem> grouplist = new List<DecorateItem>();

        /// <summary>
        ///     是否复制
        /// </summary>
        public static void CopyUpdate()
        {
            // Ctrl+C enters copy mode; in copy mode a left click places copies and a right click
            // leaves it.
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                if (Input.GetKeyDown(KeyCode.C))
                    PreCopy();

            if (Input.GetMouseButtonDown(0))
            {
                // Cleared on each left click, so a group copy starts empty.
                grouplist.Clear();
                if (IsCopyModel)
                {
                    // A SetItem group copies each child item found by name in the plan, then
                    // NewGroup builds the group record; other items copy only themselves.
                    if (Curpickedobj.layer == (int)DecorateLayerType.SetItem)
                    {
                        foreach (Transform itr in Furniture.decitem.itemgameobj.transform)
                            CopyItem(Furniture.decitem.decorateplan.FindAItem(itr.name));

                        Instance.StartCoroutine(NewGroup());
                    }
                    else
                    {
                        CopyItem(Furniture.decitem);
                    }
                }
            }

            if (Input.GetMouseButtonDown(1))
            {
                if (IsCopyModel)
                    DisableCopy();
            }
        }

        private static IEnumerator NewGroup()
        {
            // Waits a frame at a time until grouplist has as many entries as the picked object has
            // children.
            while (grouplist.Count != Curpickedobj.transform.childCount)
                yield return null;

            var namelist = new List<string>();
            foreach (var item in grouplist)
                namelist.Add(item.itemid);

            // The group takes a new id, the room and plan of the first copy, the pick hit point as
            // position, and the original's scale and angle.
            var gitem = new GroupItem
            {
                itemid = Common.SetID(),
                itemroomname = grouplist[0].itemroomname,
                itempos = PickerManager.Hitpoint,
                itemscale = Furniture.decitem.itemscale,
                itemangle = Furniture.decitem.itemangle,
                grouplist = namelist,
                decorateplan = grouplist[0].decorateplan
            };
            gitem.InitItem(null, Vector3.zero, false, Vector3.zero);
        }

        private static void CopyItem(DecorateItem decitem)
        {
            var goods = CopyGoods(decitem);
            var flag = string.Empty;
            if (goods != null)
            {
                // Group members are created at their local position through CreateCopy; single
                // items are dropped along the mouse ray through DragPicked.
                if (Curpickedobj.layer == (int)DecorateLayerType.SetItem)
                    flag = CopyItem1(goods, decitem.itemgameobj.transform.localPosition);
                else
                    flag = CopyItem(goods);
            }


            // Copy mode ends when placement returns "error".
            if (goods == null || flag == "error")
                DisableCopy();
        }

        private static GoodsItem CopyGoods(DecorateItem decitem)
        {
            // int.Parse throws if itemgoodsid is not an integer string.
            var goods = new GoodsItem
            {
                Id = int.Parse(decitem.itemgoodsid),
                Layer = GetLayer(decitem.itemlayer),
                ResType = decitem.itemobjtype,
                Bundle = decitem.itempath,
                Size = decitem.itemsize,
                ModelConfig = decitem.modelconfig,
                StyleId = decitem.Decodata.styleid,
                Parts = new List<GoodsItem>()
            };

            return goods;
        }

        public static void PreCopy()
        {
            IsCopyModel = true;
            // The vector is the cursor hotspot, the texture point taken as the click position.
            Cursor.SetCursor(Resources.Load<Texture2D>("Textures/cursor_copy"), new Vector2(0, 128), CursorMode.Auto);
        }

        /// <summary>
        /// Maps a Unity layer to a short code for the goods item; HardAdd and unlisted layers give
        /// an empty string.
        /// </summary>
        private static string GetLayer(int layer)
        {
            var result = string.Empty;

            switch (layer)
            {
                case 10:
                case (int)DecorateLayerType.WallRing:
                    result = "DM";
                    break;
                case (int)DecorateLayerType.Door:
                    result = "MD";
                    break;
                case (int)DecorateLayerType.Sectionalized:
                case (int)DecorateLayerType.Wall:
                case (int)DecorateLayerType.BreakableWall:
                    result = "QM";
                    break;
                case (int)DecorateLayerType.Window:
                    result = "CK";
                    break;
                case (int)DecorateLayerType.Ceiling:
                    result = "DD";
                    break;
                case (int)DecorateLayerType.Baseboard:
                    result = "TJ";
                    break;
                case (int)DecorateLayerType.Cornice:
                    result = "DJ";
                    break;
                case (int)DecorateLayerType.FlagPole:
                    result = "YT";
                    break;
                case (int)DecorateLayerType.SetItem:
                    result = "CT";
                    break;
                case (int)DecorateLayerType.HardAdd:
                    result = string.Empty;
                    break;
            }
            return result;
        }

        internal static void ShiftCopy()
        {
            if (IsCopyModel)
                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                {
                    // With Shift held, the hit point is snapped to the dominant horizontal axis
                    // from the picked object: offset (3,0,1) keeps x and takes z from the object;
                    // ties keep x.
                    var axis = Common.CurPlan.decoratemanager.curhitpoint - Curpickedobj.transform.position;
                    axis = ExVector.Abs(axis);
                                
                    if (axis.x >= axis.z)
                        Common.CurPlan.decoratemanager.curhitpoint.z = Curpickedobj.transform.position.z;
                    else if (axis.x < axis.z)
                        Common.CurPlan.decoratemanager.curhitpoint.x = Curpickedobj.transform.position.x;
                }
        }
        
        private static string CopyItem(GoodsItem goods)
        {
            var flag = string.Empty;
            var ray = Camera.main.ScreenPointToRay(InputPag.Instance.InputPosition());
            flag = Common.CurPlan.decoratemanager.DragPicked(goods, ray);

            return flag;
        }
        private static string CopyItem1(GoodsItem goods, Vector3 pos)
        {
            grouplist.Add(Common.CurPlan.decoratemanager.CreateCopy(goods, string.Empty,pos));
            return string.Empty;
        }

        public static void DisableCopy()
        {
            IsCopyModel = false;
            // Null texture restores the default cursor.
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
    }

    #endregion

    #region VR按钮触发

    /// <summary>
    /// Stores the VR position in static fields, then runs the same move path as mouse input.
    /// </summary>
    public void VRBehaviour(Vector3 pos)
    {
        IsVR = true;
        Vrpos = pos;
        TransBehaviour();
    }

    #endregion

    #region 标尺

    /// <summary>
    /// Ruler overlay: six text boards, one per axis direction, show the distance from the item's
    /// bounds face to the nearest hit in that direction, with lines drawn from OnRenderObject.
    /// </summary>
    internal class DrawData
    {
        public struct DisData
        {
            public GameObject board;
            public GameObject sprite;
            public Vector3 stard;
            public Vector3 end;
            public Vector3 m1;
            public Vector3 m2;
            public string text;
            public Vector3 dir;
            public Color color;
        }

        private DrawLine db;
        /// <summary>
        /// Components are 0..255 and divided by 255; datas.Count / 2 picks one colour per axis
        /// pair, so right/left, up/down and forward/back match.
        /// </summary>
        private Color[] linescolor =
        {
            new Color(255, 20, 0, 255) / 255,
            new Color(105, 185, 45, 255) / 255,
            new Color(20, 180, 200, 255) / 255
        };

        private bool drawdataenble;
        public List<DisData> datas = new List<DisData>();

        /// <summary>
        /// Root of all boards; DrawDataPro rebuilds the ruler when it is gone.
        /// </summary>
        public GameObject distext;
        private Color texcolor = new Color(230, 20, 0, 255) / 255;

        public void Init()
        {
            datas.Clear();
            distext = new GameObject("DisText");

            distext.transform.parent = GameObject.Find("Main").transform;

            db = distext.AddComponent<DrawLine>();

            InitDrawData(Vector3.right, "right");
            InitDrawData(Vector3.left, "left");
            InitDrawData(Vector3.up, "up");
            InitDrawData(Vector3.down, "down");
            InitDrawData(Vector3.forward, "forward");
            InitDrawData(Vector3.back, "back");
        }

        private void InitDrawData(Vector3 dir, string name)
        {
            var dd = new DisData
            {
                dir = dir,
                board = new GameObject(name),
                sprite = new GameObject("sprite"),
                color = linescolor[datas.Count / 2]
            };
            dd.board.transform.parent = distext.transform;
            dd.board.AddComponent<TextMesh>();
            dd.sprite.transform.parent = dd.board.transform;
            dd.sprite.transform.localScale = new Vector3(40, 10, 1);
            dd.sprite.AddComponent<SpriteRenderer>();
            // Sorting order -1 draws the background sprite behind the text.
            dd.sprite.GetComponent<SpriteRenderer>().sortingOrder = -1;
            dd.sprite.GetComponent<SpriteRenderer>().sprite =
                Resources.Load<Sprite>("Textures/menu_bg");
            datas.Add(dd);
        }

        private void OnDrawData(ref DisData dd)
        {
            var axis = dd.dir;
            var bounds = new Bounds();
            // Bounds come from the MeshRenderer, else the BoxCollider, of Instance; with neither
            // they stay zero-sized at the origin.
            if (Instance.GetComponent<MeshRenderer>())
            bounds = Instance.GetComponent<MeshRenderer>().bounds;
            else if (Instance.GetComponent<BoxCollider>())
            {
                bounds = Instance.GetComponent<BoxCollider>().bounds;
            }
            
            dd.stard = bounds.center;
            // Start point sits just inside the face in direction dir: centre (0,1,0), size
            // (2,2,2), dir up gives (0,1.998,0).
            dd.stard += (axis.Mul(bounds.size) * 0.499f);
            
            PickerManager.RayHit(-272630277, dd.stard, axis);

            // A miss hides the board and sets text "0", which OnRender uses to skip the lines.
            if (PickerManager.HitObj == null)
            {
                dd.text = "0";
                dd.board.GetComponent<TextMesh>().text = "0";
                dd.board.SetActive(false);
                return;
            }

            dd.end = PickerManager.Hitpoint;
            var temp = (dd.stard + dd.end) * 0.5f;
            // m1 and m2 sit 0.15 either side of the midpoint, leaving a gap for the label between
            // the two line halves.
            dd.m1 = temp + axis * -0.15f;
            dd.m2 = temp + axis * 0.15f;

            var magnitude = Vector3.Distance(dd.stard, dd.end);
            dd.text = DataManager.DigitalFormat(magnitude);
            
            OnDrawData(dd, new Vector3(0, -90, 0));
        }

        private void OnDrawData(DisData dd, Vector3 angle)
        {
            dd.board.SetActive(true);
            var board = dd.board;
            // The board sits at the midpoint at scale 0.01 and faces away from the camera in the
            // horizontal plane, so the text reads toward the camera.
            board.transform.position = (dd.stard + dd.end) / 2f;
            board.transform.localScale = Vector3.one * 0.01f;

            var v1 = Camera.main.transform.position;
            v1.y = board.transform.position.y;
            board.transform.forward = board.transform.position - v1;
            var text = board.GetComponent<TextMesh>();
            text.anchor = TextAnchor.MiddleCenter;
            text.alignment = TextAlignment.Center;
            text.fontSize = 80;
            text.color = texcolor;
            text.text = dd.text;
        }

        public void OnRender()
        {
            if (drawdataenble)
                foreach (var dd in datas)
                {
                    // Each entry is copied, updated by reference and drawn; the copy is not
                    // written back, so positions are recomputed on every render.
                    var ud = dd;
                    OnDrawData(ref ud);
                    if (ud.text != "0")
                    {
                        db.linecolor = ud.color;
                        db.OnDrawLine(ud.stard, ud.m1);
                        db.OnDrawLine(ud.end, ud.m2);
                    }
                }
        }

        public void Destroy()
        {
            // The boards are children of distext, so destroying it removes them as well.
            UnityEngine.Object.Destroy(distext.GetComponent<DrawLine>());
            UnityEngine.Object.Destroy(distext);
        }

        internal void DrawEnable()
        {
            // Drawing and board visibility are toggled together.
            if (drawdataenble)
            {
                drawdataenble = false;
                foreach (var i in datas)
                    i.board.SetActive(false);
            }
            else
            {
                drawdataenble = true;
                foreach (var i in datas)
                    i.board.SetActive(true);
            }
        }
    }

    #endregion
}
