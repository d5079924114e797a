/*
 * Applies user edits to a placed movable object. SetParam takes a typed value for each operation,
 * hands it to the matching move, rotate or scale helper, and remembers which operation came last.
 * ExeBehaviour then applies only that helper to the transform, so SetParam must run before each
 * ExeBehaviour. On the first change after isnewcommand is set, an undoable command is created with
 * the pre-change value from CurrentParam. For user edits, ExeBehaviour then writes the post-change
 * value back as the redo value. Style and light changes take effect directly inside SetParam.
 */
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// 可移动物品(家具、墙饰、吊饰、组合等)上的组件：平移、旋转、缩放、镜像都经过SetParam存下参数，
/// 由命令执行ExeBehaviour时作用到物体上；第一次改动时生成可撤销的命令
/// </summary>
public class FurnitureItem : BaseItemComponent, ITransenable
{
    private GameobjectTransBehavious objtrans;
    private GameobjectRotateBehavious objrotate;
    private GameobjectScaleBehavious objscale;
    /// <summary>
    /// keepinside and objout stay null until their properties are first read.
    /// </summary>
    private GameobjectKeepInsideBehavious keepinside;
    private GameobjectKeepoutBehavious objout;

    /// <summary>
    /// 最近一次设置参数的操作，ExeBehaviour只执行它
    /// </summary>
    private ObjBehaviour lastbehaviour = ObjBehaviour.None;

    /// <summary>
    /// 参数来自用户的操作(不是撤销、重做)，执行后命令记下新的参数
    /// </summary>
    private bool recording;

    /// <summary>
    /// The move, rotate and scale helpers are bound to this transform once. The keep-inside and
    /// keep-out helpers are created lazily instead.
    /// </summary>
    private void Awake()
    {
        objtrans = new GameobjectTransBehavious(transform);
        objrotate = new GameobjectRotateBehavious(transform);
        objscale = new GameobjectScaleBehavious(transform);
    }

    /// <summary>
    /// 保持在所在房间的墙内(要求物体有碰撞体)，每次取用时按房间当前的内墙线
    /// </summary>
    public GameobjectKeepInsideBehavious objinside
    {
        get
        {
            if (keepinside == null)
            {
                keepinside = new GameobjectKeepInsideBehavious(transform);
                keepinside.dir = Vector3.up;
            }
            // Re-initialised on every read, not only on creation, so the boundary always reflects
            // the room's current inner wall lines.
            keepinside.encircle.Init(decitem.decorateplan.room.InSides);
            return keepinside;
        }
    }

    /// <summary>
    /// 碰撞类，第一次用到时生成
    /// </summary>
    public GameobjectKeepoutBehavious Objout
    {
        get
        {
            if (objout == null)
            {
                objout = new GameobjectKeepoutBehavious(transform);
            }
            return objout;
        }
    }

    /// <summary>
    /// 选中时：给控制面板填参数(0屏幕位置，1角度，2缩放，3尺寸，4灯光)
    /// </summary>
    public override void ItemInit()
    {
        // The rotate and scale helpers are seeded from the transform as it is now, so their state
        // matches the object before any edit.
        objrotate.curangle = GetEulerAngles(Axis);
        objrotate.Axis = Axis;
        objscale.scale = Scale;
        // Slot 0 is the object's position projected into the main camera's screen space.
        Obparam[0] = Camera.main.WorldToScreenPoint(transform.position);
        Obparam[1] = objrotate.curangle;
        Obparam[2] = Scale;
        Obparam[3] = Size;
        // Slot 4 is null for items that have no light.
        Obparam[4] = decitem.itemlight == null ? null : decitem.itemlight.lighting;
    }

    /// <summary>
    /// 平移：string为方式("coords_x"等沿坐标轴，其余为拖动)，Vector3为撤销、重做的位置；
    /// 旋转：绕Axis的角度；缩放、镜像：缩放值；换风格：风格id；灯光：灯光面板改过的Lighting
    /// </summary>
    public override void SetParam<T>(ObjBehaviour objbehaviour, T result)
    {
        // recording is decided before isnewcommand is cleared. It is true when a fresh command
        // starts here or the manager reports a new command. When neither holds, ExeBehaviour
        // leaves the command's redo value untouched.
        recording = isnewcommand || GameobjectManager.Newcommanded;
        if (isnewcommand)
        {
            isnewcommand = false;
            // The command is created before the new value is applied. This way CurrentParam still
            // returns the pre-change position, angle or scale as the undo value.
            curcommand = CommandManager.CommandFactory(objbehaviour, decitem, roomid, decitem.itemid, CurrentParam(objbehaviour), null);
            if (objbehaviour == ObjBehaviour.Trans && result is string)
            {
                // Only a string-driven move that starts a new command passes true to the translate
                // helper. Later calls within the same command skip it and only set the mode below.
                objtrans.ChangeObjParam<bool>(true);
            }
        }
        // Only the latest operation is remembered. ChangeStyle and Light have no case in
        // ExeBehaviour, so they take effect here in SetParam.
        lastbehaviour = objbehaviour;
        // Boxed once so each case can test the runtime type. Each case casts to the type its
        // caller sends, and a mismatched type throws InvalidCastException.
        object value = result;
        switch (objbehaviour)
        {
            case ObjBehaviour.Trans:
                // A Vector3 is an absolute position sent by undo or redo. Any other value must be
                // a string naming the move mode.
                if (value is Vector3)
                {
                    objtrans.ChangeObjParam<string, Vector3>("unredo", (Vector3)value);
                }
                else if (((string)value).Contains("coords"))
                {
                    objtrans.ChangeObjParam<string>((string)value);
                }
                else if (Global.OperationScheme == 1)
                {
                    // Under operation scheme 1, free dragging uses the "scheme2" mode.
                    objtrans.ChangeObjParam<string>("scheme2");
                }
                else
                {
                    // Otherwise free dragging passes false to the translate helper.
                    objtrans.ChangeObjParam<bool>(false);
                }
                break;
            case ObjBehaviour.Rotate:
                objrotate.ChangeObjParam<float>((float)value);
                break;
            case ObjBehaviour.Scale:
                SetScale((Vector3)value);
                break;
            // Mirror is stored as a scale, so CurrentParam and ExeBehaviour treat it exactly like
            // Scale.
            case ObjBehaviour.Mirror:
                // 菜单发来的不是缩放值时沿x翻转
                SetScale(value is Vector3 ? (Vector3)value : Scale.Mul(new Vector3(-1, 1, 1)));
                break;
            case ObjBehaviour.ChangeStyle:
                // The style id is written to both the item and its saved data before restyling,
                // because the restyle call reads the saved data.
                decitem.styleid = (string)value;
                decitem.Decodata.styleid = decitem.styleid;
                MaterialControl.ChangeModelStyle(HousePlanHelper.Plan.Id, gameObject, decitem.Decodata);
                break;
            case ObjBehaviour.Light:
                decitem.itemlight.LightBehavious(value);
                break;
        }
    }

    /// <summary>
    /// Keeps the helper, the item's saved scale and this component's Scale in step. CurrentParam
    /// and the next ItemInit then read the new value.
    /// </summary>
    private void SetScale(Vector3 scale)
    {
        objscale.ChangeObjParam<Vector3>(scale);
        decitem.itemscale = scale;
        Scale = scale;
    }

    /// <summary>
    /// 操作前后的参数，作为命令的撤销、重做参数
    /// </summary>
    private object CurrentParam(ObjBehaviour objbehaviour)
    {
        // Style, light and None have no transform value, so null is returned for them.
        switch (objbehaviour)
        {
            case ObjBehaviour.Trans:
                return transform.position;
            case ObjBehaviour.Rotate:
                return objrotate.curangle;
            case ObjBehaviour.Scale:
            case ObjBehaviour.Mirror:
                return Scale;
        }
        return null;
    }

    public override void ExeBehaviour()
    {
        // Runs only the helper for the operation last set by SetParam. With None, ChangeStyle or
        // Light, nothing moves.
        switch (lastbehaviour)
        {
            case ObjBehaviour.Trans:
                objtrans.ExecuteBehavious();
                break;
            case ObjBehaviour.Rotate:
                objrotate.ExecuteBehavious();
                break;
            case ObjBehaviour.Scale:
            case ObjBehaviour.Mirror:
                objscale.ExecuteBehavious();
                break;
        }
        // 用户操作时命令记下最新的参数作为重做参数
        if (recording && curcommand is Command)
        {
            (curcommand as Command).redoparam = CurrentParam(lastbehaviour);
        }
    }

    public override void Remove()
    {
        decitem.decorateplan.DeleteAItem(decitem);
    }

    /// <summary>
    /// 绕自身的轴立即旋转
    /// </summary>
    public void RotateProc(Vector3 axis, float angle)
    {
        // Applies at once, bypassing SetParam, so no command is created and isnewcommand is left
        // as it was.
        transform.Rotate(axis, angle, Space.Self);
    }

    /// <summary>
    /// 复制：进入复制模式，之后每次点击放置一件
    /// </summary>
    public void FurnitureCopy()
    {
        GameobjectManager.CopyProcess.PreCopy();
    }

    /// <summary>
    /// 多选时的临时组：物体本身是组的外框，装饰物数据取第一件的房间和方案
    /// </summary>
    public void PreCreateGroup(GameObject pickobj)
    {
        // Climbs from the picked object to its ancestor on the SetItem layer and reads that item's
        // data. The group copies its room name, type and plan.
        DecorateItem first = pickobj.GetParentWithLayer((int)DecorateLayerType.SetItem).GetComponent<BaseItemComponent>().decitem;
        GroupItem group = new GroupItem
        {
            itemid = gameObject.name,
            itemroomname = first.itemroomname,
            itemtype = first.itemtype,
            itemscale = Vector3.one,
            decorateplan = first.decorateplan,
            itemgameobj = gameObject
        };
        SetParam(Vector3.zero, group);
    }

    /// <summary>
    /// 成组与解组：临时组加入方案成为组合，已在方案中的组合解散，组员回到房间下
    /// </summary>
    public void CreateGroup()
    {
        DecoratePlan plan = decitem.decorateplan;
        // A group not yet in the plan is the temporary multi-select group. It is added as a
        // combination, and the picker drops its reference to it.
        if (plan.FindAItem(decitem.itemid) == null)
        {
            // Requires a BoxCollider on this object; its size becomes the group's stored size.
            decitem.itemsize = GetComponent<BoxCollider>().size;
            decitem.itempos = transform.position;
            plan.AddItem(decitem, true);
            InputManager.PickobjPro.groupobj = null;
            return;
        }
        // Children are moved to this object's parent from last to first, because reparenting a
        // child shifts the indices of those after it.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            transform.GetChild(i).parent = transform.parent;
        }
        // The group data is detached before the frame object is destroyed. Unity's Destroy takes
        // effect at the end of the frame.
        decitem.DetachGroup();
        Destroy(gameObject);
    }
}
