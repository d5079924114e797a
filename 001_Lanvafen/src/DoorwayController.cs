/*
 * Controls one door or window on a floor plan. It keeps a Doorway model in step with a scene
 * object whose "0/children" plate, "1/width" bar and box collider are rescaled and retextured as
 * the model changes. A position along a wall is stored as Model.Weight, a fraction from the wall's
 * StartData to its EndData. CalWeight projects a point onto the wall and clamps it, and the length
 * and move methods rebuild Model.Position and the transform from that fraction. OnDock and
 * OnUnDock attach the doorway to a WallController and detach it, and several methods rewrite the
 * shared weightMin, weightMax and limit fields. A drag runs ParpaerMove, then UpdatePosition each
 * frame, then MoveEndAction; Select takes a JSON snapshot that Close compares against to record an
 * undoable modification.
 */
using Lanvafen.MelvoVio.Models;
using MJLitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements ISelect so the selection system can call Select and UnSelect on it. SelectCheck
/// reaches the other instances through DoorwayManager.doorways for the current plan.
/// </summary>
public class DoorwayController : ISelect
{
    public Doorway Model;
    public GameObject Obj;
    protected Transform m_Transform;
    protected Transform children;
    protected Transform width;
    protected BoxCollider myCollider;

    /// <summary>
    /// Collider size taken once in the constructor. SetCollider scales this base rather than the
    /// current size, so repeated length changes don't compound.
    /// </summary>
    protected Vector3 colliderSize;
    /// <summary>
    /// Last computed point on the dock wall, or the stored position when undocked, in plan
    /// coordinates. SetDockPosition(float) lifts it to a given height.
    /// </summary>
    protected Vector2 dockVector;
    protected bool isDock;
    protected WallController dockWall;

    /// <summary>
    /// Factor between a model length and the prefab scale. It is set to 2 in the constructor, so a
    /// length of 0.9 gives a scale of 1.8.
    /// </summary>
    protected float prefabScale;
    protected float angle;
    protected float wall_angle;
    /// <summary>
    /// Allowed range for Model.Weight on the dock wall. It is recomputed by CalWeight, OnDock,
    /// SetWidgetLength and SetFitLength, and is 0..1 when there is no dock wall.
    /// </summary>
    protected float weightMin, weightMax;
    protected float heightMin, heightMax;
    private Ray ray;
    /// <summary>
    /// Shared scratch value. The weight methods use it as a weight margin, while SetWidgetHeight
    /// uses it as a height ceiling.
    /// </summary>
    private float limit;
    /// <summary>
    /// float.MinValue marks that FitDoorwayLength has not yet remembered a length; SetWidgetLength
    /// puts this marker back.
    /// </summary>
    private float originalLength = float.MinValue;

    private static Dictionary<string, Texture> icons;
    static DoorwayController()
    {
        // Every texture in the resources folder is keyed by its asset name. Lookups later build
        // keys from a prefix (c_N, w_N, c_L or w_L) plus the type number, so each such name must
        // exist or the lookup throws. Two textures with the same name would make Add throw.
        var textures = Resources.LoadAll<Texture>("Line/Textures/doorway");
        icons = new Dictionary<string, Texture>();
        for (int i = 0; i < textures.Length; i++)
        {
            icons.Add(textures[i].name, textures[i]);
        }
    }

    // Use this for initialization
    public DoorwayController(Doorway model, GameObject Obj)
    {
        Model = model;
        this.Obj = Obj;
        m_Transform = Obj.transform;
        // The prefab must have children named "0" and "1", holding "children" and "width".
        // Transform.Find returns null otherwise, and the chained Find then throws.
        children = m_Transform.Find("0").Find("children");
        width = m_Transform.Find("1").Find("width");
        myCollider = m_Transform.GetComponent<BoxCollider>();
        myCollider.center = Vector3.zero;
        // The collider starts as wide as the plate and half its height, with almost no depth.
        myCollider.size = new Vector3(children.localScale.x, children.localScale.y * 0.5f, 0.0001f);
        colliderSize = myCollider.size;

        isDock = false;
        dockWall = null;
        prefabScale = 2f;

        // Init runs before lastDockId is read, so a WallId remapped through deleteToCreate is the
        // one remembered.
        Init();

        lastDockId = Model.WallId;
        roomId = string.Empty;
        // Starts with the unselected texture set.
        TypeChangeResetTex((int)model.Type, false);
    }

    public Vector2 DockVector
    {
        get
        {
            return dockVector;
        }
    }

    /// <summary>
    /// Wall the doorway sat on after the last accepted move. MoveEndAction uses null here to choose
    /// between deleting the doorway and rolling back.
    /// </summary>
    private string lastDockId;
    /// <summary>
    /// Room found for the doorway. It stays empty until OnDock or MoveEndAction looks it up.
    /// </summary>
    private string roomId;

    //每帧回调.
    public void OnCollisionStay(Collision other)
    {
        // Docks only while undocked, and only against colliders whose transform is a direct child
        // of the walls parent.
        if (isDock || other.collider.transform.parent != Singleton<DataController>.Instance.WallsParent) return;

        OnDock(other.collider.transform);
    }

    #region 变更门家属

    /// <summary>
    /// Applies the model to the scene object: textures, default size, wall lookup, placement,
    /// length and rotation. Modity runs it again after the model is replaced.
    /// </summary>
    protected virtual void Init()
    {
        switch (Model.Type)
        {
            case (int)DoorwayType.单开门:
            case (int)DoorwayType.双开门:
            case (int)DoorwayType.飘窗:
                // Only these three types show the plate, so only they need a c_ texture. The
                // remaining types hide the plate.
                children.GetComponent<Renderer>().material.mainTexture = icons["c_N" + Model.Type.ToString()];
                width.GetComponent<Renderer>().material.mainTexture = icons["w_N" + Model.Type.ToString()];
                break;
            case (int)DoorwayType.移门:
            case (int)DoorwayType.门洞:
            case (int)DoorwayType.普通窗:
            case (int)DoorwayType.落地窗:
            case (int)DoorwayType.窗洞:
                children.parent.gameObject.SetActive(false);
                width.GetComponent<Renderer>().material.mainTexture = icons["w_N" + Model.Type.ToString()];
                break;
        }

        // A missing or zero size gets a default. Types below 10 become 0.9 × 2.2 × 0.24; all
        // others become 1.8 × 1.5 × 0.24 with a Distance of 0.9.
        if (Model.Size == null || Model.Size == Vector3.zero)
        {
            if (Model.Type < 10)
            {
                Model.Size = new IVector3(0.9f, 2.2f, 0.24f);
            }
            else
            {
                Model.Size = new IVector3(1.8f, 1.5f, 0.24f);
                Model.Distance = 0.9f;
            }
        }

        // A WallId that is no longer in the table is followed through deleteToCreate to its
        // replacement. If no replacement is recorded, Init stops here and skips placement, length
        // and rotation.
        if (!string.IsNullOrEmpty(Model.WallId))
        {
            if (!Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].ContainsKey(Model.WallId))
            {
                if (Singleton<DoorwayManager>.Instance.deleteToCreate.ContainsKey(Model.WallId))
                {
                    Model.WallId = Singleton<DoorwayManager>.Instance.deleteToCreate[Model.WallId];
                }
                else
                {
                    return;
                }
            }
            dockWall = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][Model.WallId];
        }

        // Weight 0 means the doorway is not on a wall, so it goes to its stored position at floor
        // height. Otherwise it docks to its wall and is placed from the stored weight.
        if (Model.Weight == 0f)
        {
            Obj.transform.position = new Vector3(Model.Position.X, HousePlanHelper.FloorHeight, Model.Position.Y);
            dockVector = new Vector2(Model.Position.X, Model.Position.Y);
        }
        else
        {
            OnDock(Singleton<DataController>.Instance.WallsParent.Find(Model.WallId));
            CalaWantedPos();
        }

        // Projects dockVector back onto the dock wall to recompute and clamp the weight. With no
        // dock wall, it only resets the range to 0..1.
        CalWeight(dockVector);

        // May shift the weight again if the stored length does not fit the wall.
        SetWidgetLength(Model.Size.X);

        switch (Model.Type)
        {
            case (int)DoorwayType.单开门:
            case (int)DoorwayType.双开门:
            case (int)DoorwayType.飘窗:
                // AngleRotate counts half turns, so odd values face the other way. The wall angle
                // is added on top.
                angle = Model.AngleRotate * 180f;
                m_Transform.localRotation = Quaternion.Euler(90f, 0f, angle + wall_angle);
                break;
        }

        // Mirroring is restored by forcing a negative x scale. Abs ensures that rerunning Init
        // does not flip it back.
        if (Model.Mirror && Model.Type == 0)
        {
            children.localScale = new Vector3(-Mathf.Abs(children.localScale.x), children.localScale.y, children.localScale.z);
        }
    }

    #endregion 变更门家属

    #region 门家属交互

    /// <summary>
    /// 这个是移动门家属的方法.
    /// </summary>
    public void UpdatePosition()
    {
        // Called during a drag. An undocked doorway follows the mouse at floor height; a docked
        // one slides along its wall or breaks away in SetDockPosition.
        if (!isDock)
        {
            SetPosition(Camera.main.ScreenToWorldPoint(Input.mousePosition), HousePlanHelper.FloorHeight);
        }
        else if (dockWall != null)
        {
            SetDockPosition(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }
    }

    /// <summary>
    /// 拖拉设定厚度.
    /// </summary>
    /// <param name="value">Value.</param>
    public virtual void SetWidgetWidth(float value)
    {
        Vector3 scale = width.parent.localScale;
        // The bar's y scale is ten times the thickness, matching the WallWidth * 10 used in
        // LengthChangeResetScale; a thickness of 0.24 gives 2.4.
        width.parent.localScale = new Vector3(scale.x, value / 0.1f, scale.z);

        Model.Size = new IVector3(Model.Size.X, Model.Size.Y, value);
    }

    /// <summary>
    /// Refits to the wall using the length remembered at the first call. A doorway shrunk by a
    /// short wall can therefore grow back when called again. SetFitLength keeps the memory; only
    /// SetWidgetLength clears it.
    /// </summary>
    public void FitDoorwayLength()
    {
        if (originalLength == float.MinValue)
        {
            originalLength = Model.Size.X;
        }

        SetFitLength(originalLength);
    }

    /// <summary>
    /// 设置门窗适配墙长.
    /// </summary>
    /// <param name="value">Value.</param>
    public virtual void SetWidgetLength(float value)
    {
        // Any explicit length discards the length remembered by FitDoorwayLength.
        originalLength = float.MinValue;

        //有挂靠墙体的变化要加检测.
        if (dockWall != null && isDock)
        {
            //如果不是驱动读取、且不能合法修改.
            if (dockWall.doorways.Count > 1 && !Singleton<DataGenerator>.Instance.loadBool && !LimitWidgetLength(value))
            {
                HTTPEvents.ErrorHandle(-1, InfoStr.Both_Sides_Distance);
                ViewHelper.Close();
                Singleton<DataController>
                    .Instance.GetSelect(Model.Id, "Doorways").Select();
                return;
            }

            //获取内墙长度.
            float inner = dockWall.GetWallLengthInner() - 0.2f;
            if (inner <= value)
            {
                value = inner;
                Model.Weight = 0.5f;
                // Unity normalizes a ray's direction, so GetPoint(weight * wall length) is the
                // point that fraction of the way along the wall from StartData.
                ray = new Ray(dockWall.StartData, (dockWall.EndData - dockWall.StartData));
                float len = Model.Weight * dockWall.GetWallLength();
                dockVector = ray.GetPoint(len);
                Model.Position = dockVector;
                m_Transform.position = Helper.Vec2ToVec3(dockVector, HousePlanHelper.FloorHeight);
            }

            // limit is half of (outer minus inner length plus 0.2), as a fraction of the wall;
            // factor is half the doorway length, also as a fraction. Example: a wall of 5 with
            // inner 4.76 and a length of 0.9 gives limit 0.044 and factor 0.09, so the weight must
            // lie in 0.134..0.866.
            limit = (dockWall.GetWallLength() - dockWall.GetWallLengthInner() + 0.2f) * 0.5f / dockWall.GetWallLength();
            float factor = value / dockWall.GetWallLength() * 0.5f;
            weightMin = factor + limit;
            weightMax = 1f - factor - limit;
        }
        else
        {
            weightMin = 0f;
            weightMax = 1f;
        }

        // If the weight already fits, only the scale, collider and size change. If weightMin
        // exceeds weightMax, the length cannot be placed and neither branch runs, so nothing
        // changes.
        if (Model.Weight >= weightMin && Model.Weight <= weightMax && weightMin <= weightMax)
        {
            LengthChangeResetScale(value, Model.Type);
            SetCollider(value * prefabScale);

            if (Model.Size != null)
            {
                Model.Size = new IVector3(value, Model.Size.Y, Model.Size.Z);
            }
        }
        else if (weightMin < weightMax)
        {
            // Reached when the range is non-empty but the weight is outside it. The weight snaps
            // to the nearer end: with a range of 0.134..0.866, a weight of 0.1 becomes 0.134, and
            // the doorway moves there.
            if (weightMax - Model.Weight > Model.Weight - weightMin)
            {
                Model.Weight = weightMin;
            }
            else
            {
                Model.Weight = weightMax;
            }
            ray = new Ray(dockWall.StartData, (dockWall.EndData - dockWall.StartData));
            float len = Model.Weight * dockWall.GetWallLength();
            dockVector = ray.GetPoint(len);
            Model.Position = dockVector;
            m_Transform.position = Helper.Vec2ToVec3(dockVector, HousePlanHelper.FloorHeight);
            LengthChangeResetScale(value, Model.Type);
            SetCollider(value * prefabScale);

            if (Model.Size != null)
            {
                Model.Size = new IVector3(value, Model.Size.Y, Model.Size.Z);
            }
        }
    }

    /// <summary>
    /// Uses the same capping, range and snapping as the docked branch of SetWidgetLength, but
    /// without the neighbour check and without clearing the remembered length. It needs a dock
    /// wall.
    /// </summary>
    public void SetFitLength(float value)
    {
        //获取内墙长度.
        float inner = dockWall.GetWallLengthInner() - 0.2f;

        if (inner <= value)
        {
            value = inner;
            Model.Weight = 0.5f;
            ray = new Ray(dockWall.StartData, (dockWall.EndData - dockWall.StartData));
            float len = Model.Weight * dockWall.GetWallLength();
            dockVector = ray.GetPoint(len);
            Model.Position = dockVector;
            m_Transform.position = Helper.Vec2ToVec3(dockVector, HousePlanHelper.FloorHeight);
        }

        limit = (dockWall.GetWallLength() - dockWall.GetWallLengthInner() + 0.2f)
            * 0.5f / dockWall.GetWallLength();
        float factor = value / dockWall.GetWallLength() * 0.5f;
        weightMin = factor + limit;
        weightMax = 1f - factor - limit;

        if (Model.Weight >= weightMin && Model.Weight <= weightMax && weightMin <= weightMax)
        {
            LengthChangeResetScale(value, Model.Type);
            SetCollider(value * prefabScale);

            if (Model.Size != null)
            {
                Model.Size = new IVector3(value, Model.Size.Y, Model.Size.Z);
            }
        }
        else if (weightMin < weightMax)
        {
            if (weightMax - Model.Weight > Model.Weight - weightMin)
            {
                Model.Weight = weightMin;
            }
            else
            {
                Model.Weight = weightMax;
            }
            ray = new Ray(dockWall.StartData, (dockWall.EndData - dockWall.StartData));
            float len = Model.Weight * dockWall.GetWallLength();
            dockVector = ray.GetPoint(len);
            Model.Position = dockVector;
            m_Transform.position = Helper.Vec2ToVec3(dockVector, HousePlanHelper.FloorHeight);
            LengthChangeResetScale(value, Model.Type);
            SetCollider(value * prefabScale);

            if (Model.Size != null)
            {
                Model.Size = new IVector3(value, Model.Size.Y, Model.Size.Z);
            }
        }
    }

    /// <summary>
    /// 拖拉限定门窗长度.
    /// </summary>
    /// <returns><c>true</c>, if widget length was limited, <c>false</c> otherwise.</returns>
    /// <param name="value">Value.</param>
    public virtual bool LimitWidgetLength(float value)
    {
        // Weights 0 and 1 double as "no neighbour" markers for the left and right sides. Doorways
        // with an equal weight, including this one, are skipped.
        float leftWidth = 0f;
        float rightWidth = 0f;
        float leftWeight = 0f;
        float rightWeight = 1f;

        //寻找离自身最近的左右门/窗.
        foreach (var widget in dockWall.doorways)
        {
            //往左找.
            if (widget.Model.Weight < Model.Weight && widget.Model.Weight > leftWeight)
            {
                leftWeight = widget.Model.Weight;
                leftWidth = widget.Model.Size.X;
            }
            //往右找.
            if (widget.Model.Weight > Model.Weight && widget.Model.Weight < rightWeight)
            {
                rightWeight = widget.Model.Weight;
                rightWidth = widget.Model.Size.X;
            }
        }
        // A side fails when the gap to the neighbour's centre, minus half its width and 0.1, is
        // under half the new length. It also fails when the stretch from that neighbour to the
        // opposite wall end, minus half its width and 0.2, is under the whole length. Example:
        // wall 6, weight 0.5, right neighbour at 0.8 with width 0.9 gives 1.8 − 0.45 − 0.1 = 1.25,
        // so lengths above 2.5 are refused.
        if (leftWeight == 0f)
        {
            if (dockWall.GetWallLength() * (rightWeight - Model.Weight) - rightWidth * 0.5f - 0.1 < value * 0.5f
                || dockWall.GetWallLength() * rightWeight - rightWidth * 0.5f - 0.2f < value)
            {
                return false;
            }
        }
        else if (rightWeight == 1f)
        {
            if (dockWall.GetWallLength() * (Model.Weight - leftWeight) - leftWidth * 0.5f - 0.1 < value * 0.5f
                || dockWall.GetWallLength() * (1f - leftWeight) - leftWidth * 0.5f - 0.2f < value)
            {
                return false;
            }
        }
        else
        {
            if (dockWall.GetWallLength() * (rightWeight - Model.Weight) - rightWidth * 0.5f - 0.1 < value * 0.5f
                || dockWall.GetWallLength() * rightWeight - rightWidth * 0.5f - 0.2f < value)
            {
                return false;
            }
            if (dockWall.GetWallLength() * (Model.Weight - leftWeight) - leftWidth * 0.5f - 0.1 < value * 0.5f
                || dockWall.GetWallLength() * (1f - leftWeight) - leftWidth * 0.5f - 0.2f < value)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 设置门窗高度.
    /// </summary>
    /// <param name="value">Value.</param>
    public virtual void SetWidgetHeight(float value)
    {
        // The ceiling is the wall height less the distance and 0.1. A taller value is dropped
        // silently. Without a dock wall, the comparison uses whatever value limit last held.
        if (dockWall != null)
        {
            limit = dockWall.GetWallHeight() - Model.Distance - 0.1f;
        }

        if (Model.Size != null)
        {
            if (value <= limit)
            {
                Model.Size = new IVector3(Model.Size.X, value, Model.Size.Z);
            }
        }
    }

    /// <summary>
    /// 挂靠上墙.
    /// </summary>
    public virtual void OnDock(Transform parent)
    {
        // Docking to the transform that already holds the object does nothing. A null transform
        // means the wall is gone, so the doorway is deleted.
        if (m_Transform.parent == parent)
        {
            return;
        }

        if (parent == null)
        {
            Model.WallId = string.Empty;
            Singleton<DoorwayManager>.Instance.DeleteDoorway(this.Model);
            return;
        }

        // The wall is looked up by the transform's name, which must be a wall id in the current
        // plan's table.
        dockWall = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][parent.name];

        // 如果挂挂位荡上墙体，直接返回。
        if (dockWall.Model.Type == 2)
        {
            dockWall = null;
            return;
        }

        //获取内墙长度.
        float inner = dockWall.GetWallLengthInner() - 0.2f;
        // A doorway longer than the inner wall minus 0.2 is centred and shrunk. Its length is
        // saved in LineDraw.selflength so OnUnDock can restore it.
        if (inner <= Model.Size.X)
        {
            Model.Weight = 0.5f;
            LineDraw.selflength = Model.Size.X;
            SetWidgetLength(inner);
        }

        // The wall angle is applied only when the doorway is not already docked.
        if (!isDock)
        {
            wall_angle = dockWall.Angle_360;
            m_Transform.localRotation = Quaternion.Euler(90f, 0f, angle + wall_angle);
        }

        SetWidgetWidth(dockWall.WallWidth);

        //设定挂靠权值限定.
        float _factor = Model.Size.X / inner * 0.5f;
        weightMin = _factor;
        weightMax = 1f - _factor;

        isDock = true;
        // Registering puts the doorway in wall.doorways, which LimitWidgetLength and
        // EffectiveChange scan.
        dockWall.AddWidget(this);
        Model.WallId = dockWall.Model.Id;
        //设定门属性.
        roomId = Singleton<DoorwayManager>.Instance.DoorwayGetRoomId(Model);
        if (!string.IsNullOrEmpty(roomId))
            Singleton<DefaultDecorateManager>.Instance.SetDefalutDecoratesRoomId(Model.Id, roomId);

    }

    /// <summary>
    /// 脱离墙体.
    /// </summary>
    protected virtual void OnUnDock()
    {
        if (!isDock)
        {
            return;
        }

        // The object returns to the doorway parent with its rotation cleared and is removed from
        // the wall's list.
        isDock = false;
        m_Transform.parent = Singleton<DataController>.Instance.DoorwayParent;
        angle = 0f;
        wall_angle = 0f;
        m_Transform.localRotation = Quaternion.Euler(90f, 0f, 0f);

        if (dockWall != null)
        {
            dockWall.RemoveWidget(Model.Id);
        }

        Model.WallId = string.Empty;
        // A length saved by OnDock when it shrank the doorway is restored once. The shared value
        // is then reset to 0 so it is not applied again.
        if (LineDraw.selflength != 0)
        {
            SetWidgetLength(LineDraw.selflength);
            LineDraw.selflength = 0;
        }
    }

    /// <summary>
    /// 旋转，只有门，窗飘的着子有旋转按钮
    /// </summary>
    public virtual void OnRotate()
    {
        // Only these three types rotate. Each call adds a half turn to both AngleRotate and angle.
        switch (Model.Type)
        {
            case (int)DoorwayType.单开门:
            case (int)DoorwayType.双开门:
            case (int)DoorwayType.飘窗:
                Model.AngleRotate++;
                angle += 180f;
                m_Transform.localRotation = Quaternion.Euler(90f, 0f, angle + wall_angle);
                break;
        }
    }

    /// <summary>
    /// Turns the object a half turn without touching Model.AngleRotate, so the turn is not stored
    /// in the model.
    /// </summary>
    public void Rotate3D()
    {
        angle += 180f;
        m_Transform.localRotation = Quaternion.Euler(90f, 0f, angle + wall_angle);

    }

    /// <summary>
    /// 门镜像.
    /// </summary>
    public virtual void OnMirror()
    {
        // Applies to type 0 only. Mirror is read back from the sign of the scale, so it always
        // matches what is shown.
        if (Model.Type == 0)
        {
            children.localScale = new Vector3(-children.localScale.x, children.localScale.y, children.localScale.z);
            Model.Mirror = children.localScale.x < 0 ? true : false;
        }
    }

    #endregion 门家属交互

    #region 移动

    /// <summary>
    /// 设定当前位置.
    /// </summary>
    /// <param name="xz">Xz.</param>
    /// <param name="y">The y coordinate.</param>
    private void SetPosition(Vector3 xz, float y)
    {
        m_Transform.position = new Vector3(xz.x, y, xz.z);
    }

    /// <summary>
    /// Ends a drag started by ParpaerMove. It records the move against the lastDoorway snapshot,
    /// then deletes a doorway left off any wall or rejects a placement that overlaps another
    /// doorway.
    /// </summary>
    public void MoveEndAction()
    {
        Singleton<DoorwayManager>.Instance.ExecuteModify(lastDoorway, Model);

        if (Model.WallId == string.Empty || Model.WallId == null)//移出去的话就删除，也没有必要撤销。
        {
            Singleton<DoorwayManager>.Instance.ExecuteDelete(Model);
            return;
        }
        if (!EffectiveChange(Model.WallId, Model.Id))
        {
            // EffectiveChange has already removed this doorway from the wall. With no previous
            // wall it is deleted; otherwise the recorded step is rolled back and the editing views
            // are closed.
            if (lastDockId == null)
            {
                Singleton<DoorwayManager>.Instance.ExecuteDelete(Model);
            }
            else
            {
                HousePlanHelper.UndoRedo.StepRollback(1);
                ViewHelper.Close();
                DecorateMenuModel.curSelectRoomId = null;
                Singleton<WallManager>.Instance.CloseAB();
                Singleton<VertexManager>.Instance.CloseView();
            }

            HTTPEvents.ErrorHandle(-1, InfoStr.Short_Distance);
            return;
        }

        // The room id is looked up only while empty. The move event is sent only when a room is
        // found.
        if (roomId == string.Empty)
        {
            roomId = Singleton<DoorwayManager>.Instance.DoorwayGetRoomId(Model);
        }
        if (!string.IsNullOrEmpty(roomId))
        {
            EventDispatcher.TriggerEvent(MyEventType.DooywayMove, Model.Id, Model.WallId, roomId);
        }
        // Remembering the wall makes a later rejected move roll back instead of delete.
        lastDockId = Model.WallId;
        ViewHelper.Close();
        Singleton<DataController>.Instance.GetSelect(Model.Id, "Doorways").Select();
    }

    /// <summary>
    /// Checks every pair of doorways on the wall: the centre distance along the wall, minus 0.1,
    /// must be at least half the sum of their widths. Example: wall 5, weights 0.3 and 0.5, widths
    /// 0.9 each gives 1.0 − 0.1 = 0.9, equal to 0.9, so the pair passes. An unknown wall or fewer
    /// than two doorways also pass.
    /// </summary>
    private bool EffectiveChange(string wallId, string ModelID)
    {
        WallController wall = null;
        if (Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].ContainsKey(wallId))
            wall = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][wallId];
        if (wall != null)
        {
            List<DoorwayController> doors = wall.doorways;
            int lengthz = doors.Count - 1;
            if (lengthz < 1)
            {
                return true;
            }
            float dockWallLength = wall.GetWallLength();
            for (int i = 0; i < lengthz; i++)
            {
                for (int j = i + 1, jLength = lengthz + 1; j < jLength; j++)
                {
                    float floatlength =
                        Mathf.Abs(doors[i].Model.Weight - doors[j].Model.Weight) *
                        dockWallLength - 0.1f;
                    if (floatlength < (doors[i].Model.Size.X + doors[j].Model.Size.X) * 0.5f)
                    {
                        // Any overlapping pair, even one not involving ModelID, removes ModelID
                        // from the wall.
                        wall.RemoveWidget(ModelID);
                        return false;
                    }
                }
            }
        }
        return true;
    }

    public void ParpaerMove()
    {
        if (dockWall == null)
            return;

        // Snapshot taken before a drag so MoveEndAction can record the change. An undocked doorway
        // leaves the previous snapshot in place.
        lastDoorway = Helper.Clone(this.Model);
    }

    /// <summary>
    /// 通过移动将门窗等挂靠到墙体.
    /// </summary>
    /// <param name="wantedPos">Wanted position.</param>
    private void SetDockPosition(Vector3 wantedPos)
    {
        if (dockWall == null)
        {
            return;
        }

        Vector2 pos = Helper.Vec3ToVec2(wantedPos);
        // Moving the pointer more than half the length plus 0.2 from the current centre pulls the
        // doorway off the wall; for a length of 0.9 that distance is 0.65.
        if (Vector2.Distance(pos, Model.Position) > Model.Size.X * 0.5f + 0.2f)
        {
            OnUnDock();
            Model.Position = pos;
            m_Transform.position = Helper.Vec2ToVec3(pos, HousePlanHelper.FloorHeight);
            return;
        }

        // Otherwise the pointer is projected onto the wall and the doorway is placed at the
        // clamped weight.
        CalWeight(pos);
        ray = new Ray(dockWall.StartData, (dockWall.EndData - dockWall.StartData));
        float len = Model.Weight * dockWall.GetWallLength();
        dockVector = ray.GetPoint(len);
        Model.Position = dockVector;
        m_Transform.position = Helper.Vec2ToVec3(dockVector, HousePlanHelper.FloorHeight);
    }

    public void SetDockPosition(float height)
    {
        m_Transform.position = Helper.Vec2ToVec3(dockVector, height);
    }

    /// <summary>
    /// Projects a point onto the wall line: dot(AB, AP) / |AB|² is its fraction from StartData, so
    /// a point 2 along a wall of length 5 gives 0.4. The result is clamped into the range that
    /// keeps the doorway away from the wall ends.
    /// </summary>
    private void CalWeight(Vector2 wantedPos)
    {
        if (dockWall != null)
        {
            float _wallX = dockWall.GetWallLength();
            float _innerX = dockWall.GetWallLengthInner();
            if (Mathf.Abs(_wallX - _innerX) < 0.1f)
            {
                // When the inner and outer lengths differ by less than 0.1, the wall width is
                // added to the margin.
                limit = (_wallX - _innerX + 0.2f + dockWall.WallWidth) * 0.5f / _wallX;
            }
            else
            {
                limit = (_wallX - _innerX + 0.2f) * 0.5f / _wallX;
            }
            float _factor = Model.Size.X / dockWall.GetWallLength() * 0.5f;
            weightMin = _factor + limit;
            weightMax = 1f - _factor - limit;

            Vector2 AB = dockWall.EndData - dockWall.StartData;
            Vector2 AP = wantedPos - dockWall.StartData;
            Model.Weight = Vector2.Dot(AB, AP) / AB.sqrMagnitude;
            if (Model.Weight < weightMin)
            {
                Model.Weight = weightMin;
            }
            else if (Model.Weight > weightMax)
            {
                Model.Weight = weightMax;
            }
        }
        else
        {
            weightMin = 0f;
            weightMax = 1f;
        }
    }

    /// <summary>
    /// Places the object from the stored weight without clamping and turns it to the wall angle.
    /// </summary>
    public void CalaWantedPos()
    {
        if (dockWall == null)
        {
            return;
        }

        float wallX = dockWall.GetWallLength();
        Ray ray = new Ray(dockWall.StartData, (dockWall.EndData - dockWall.StartData));
        float len = Model.Weight * wallX;
        dockVector = ray.GetPoint(len);
        Model.Position = dockVector;
        m_Transform.position = Helper.Vec2ToVec3(dockVector, HousePlanHelper.FloorHeight);

        wall_angle = dockWall.Angle_360;
        m_Transform.localRotation = Quaternion.Euler(90f, 0f, angle + wall_angle);
    }

    private void DestroyObj()
    {
        // Vertex colliders are re-enabled before the scene object is destroyed.
        Singleton<VertexManager>.Instance.SetCollider(true);
        GameObject.Destroy(Obj);
    }

    #endregion 移动

    #region 写套

    /// <summary>
    /// The width scales the constructor's base size. The height is kept from the current collider,
    /// and the depth is fixed at 0.025.
    /// </summary>
    protected void SetCollider(float scale)
    {
        float tempY = myCollider.size.y; //高度.
        myCollider.size = colliderSize * scale;
        myCollider.size = new Vector3(myCollider.size.x, tempY, 0.025f);
    }

    /// <summary>
    /// 门窗宽度改变 重置底板和门窗本体的大小  并确定门窗条的大小.
    /// </summary>
    /// <param name="length"></param>
    /// <param name="type"></param>
    private void LengthChangeResetScale(float length, int type)
    {
        // The plate and bar scale are the length times prefabScale; a length of 0.9 gives 1.8. 单开门
        // gets a square plate, while 双开门 and 飘窗 get a plate half as tall. The bar thickness is the
        // wall width times 10, or 1 with no dock wall.
        Vector3 t_scale;
        t_scale = children.parent.localScale;
        switch (type)
        {
            case (int)DoorwayType.单开门:
                children.parent.localScale = new Vector3(length / 1 * prefabScale, length / 1 * prefabScale, t_scale.z);
                width.parent.localScale = new Vector3(length / 1 * prefabScale, dockWall == null ? 1f : dockWall.WallWidth * 10, length / 1 * prefabScale);
                break;
            case (int)DoorwayType.双开门:
            case (int)DoorwayType.飘窗:
                children.parent.localScale = new Vector3(length / 1 * prefabScale, length / 2 * prefabScale, t_scale.z);
                width.parent.localScale = new Vector3(length / 1 * prefabScale, dockWall == null ? 1f : dockWall.WallWidth * 10, length / 1 * prefabScale);
                break;
            case (int)DoorwayType.移门:
            case (int)DoorwayType.门洞:
            case (int)DoorwayType.普通窗:
            case (int)DoorwayType.落地窗:
            case (int)DoorwayType.窗洞:
                width.parent.localScale = new Vector3(length / 1 * prefabScale, dockWall == null ? 1f : dockWall.WallWidth * 10, length / 1 * prefabScale);
                break;
        }
    }

    /// <summary>
    /// Picks the L textures when selected and the N textures otherwise. The key uses Model.Type,
    /// not the type argument, so callers must set Model.Type first.
    /// </summary>
    private void TypeChangeResetTex(int type, bool isSelect)
    {
        string cTex = "c_N";
        string wTex = "w_N";
        if (isSelect)
        {
            cTex = "c_L";
            wTex = "w_L";
        }
        switch (type)
        {
            case (int)DoorwayType.单开门:
            case (int)DoorwayType.双开门:
            case (int)DoorwayType.飘窗:
                children.parent.gameObject.SetActive(true);
                children.GetComponent<Renderer>().material.mainTexture = icons[cTex + Model.Type.ToString()];
                width.GetComponent<Renderer>().material.mainTexture = icons[wTex + Model.Type.ToString()];
                break;
            case (int)DoorwayType.移门:
            case (int)DoorwayType.门洞:
            case (int)DoorwayType.普通窗:
            case (int)DoorwayType.落地窗:
            case (int)DoorwayType.窗洞:
                children.parent.gameObject.SetActive(false);
                width.GetComponent<Renderer>().material.mainTexture = icons[wTex + Model.Type.ToString()];
                break;
        }
    }

    #endregion 写套

    /// <summary>
    /// 编辑重置门参数.
    /// </summary>
    /// <param name="doorway"></param>
    public void Modity(Doorway doorway)
    {
        if (doorway != null)
        {
            // Removes the doorway from its wall and swaps the new model into the plan's list
            // before Init rebuilds the object. Model.WallId must name a wall of the current plan.
            Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][Model.WallId].RemoveWidget(Model.Id);

            Doorway model4Remove =
                HousePlanHelper.Plan.Doorways.Find((Doorway d) => { return d.Id == Model.Id; });
            HousePlanHelper.Plan.Doorways.Remove(model4Remove);

            HousePlanHelper.Plan.Doorways.Add(doorway);
            Model = doorway;

            Init();
        }
    }

    /// <summary>
    /// 改变挂靠墙ID.
    /// </summary>
    /// <param name="nextId"></param>
    public void ChangeWallId(string nextId, bool direction)
    {
        // Undocks first so OnDock can attach to the new wall. When the new wall runs the other
        // way, the weight is mirrored: 0.3 becomes 0.7.
        OnUnDock();

        // 变向就重新计算weight.
        if (!direction)
        {
            Model.Weight = 1 - Model.Weight;
        }

        // 如果产生合并墙体
        if (!Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].ContainsKey(nextId))
        {
            // If the new id is missing from the wall table, the doorway is deleted.
            Singleton<DoorwayManager>.Instance.DeleteDoorway(this.Model);
        }
        else
        {
            OnDock(Singleton<DataController>.Instance.WallsParent.Find(nextId));
            CalaWantedPos();

            // The move event is skipped while a plan is loading.
            if (!Singleton<DataGenerator>.Instance.loadBool)
            {
                EventDispatcher.TriggerEvent(MyEventType.DooywayMove, Model.Id, Model.WallId, roomId);
            }
        }
    }

    /*
     * 选择窗门类型菜单，检测是否有变化：有变化为true, 无则为false
     * 
     */

    private bool CheckChange(int type)
    {
        // Returns true when the current size differs from the given type's defaults, using exact
        // float equality. Types below 10 compare width (1.2 for 1, 1.6 for 2, 0.9 otherwise) and
        // height 2.2. All other types compare width 1.8 plus their own height and distance.
        if (type - 10 < 0)
        {
            if (type == 1)
            {
                if (Model.Size.X != 1.2f)
                    return true;
            }
            else if (type == 2)
            {
                if (Model.Size.X != 1.6f)
                    return true;
            }
            else
            {
                if (Model.Size.X != 0.9f)
                    return true;
            }
            if (Model.Size.Y != 2.2f)
                return true;
        }
        else
        {
            if (Model.Size.X != 1.8f)
                return true;
            if (type == 11)
            {
                if (Model.Size.Y != 2.4f || Model.Distance != 0)
                    return true;
            }
            else if (type == 12)
            {
                if (Model.Size.Y != 1.8f || Model.Distance != 0.6f)
                    return true;
            }
            else
            {
                if (Model.Size.Y != 1.5f || Model.Distance != 0.9f)
                    return true;
            }
        }
        return false;
    }

    private void SetDefault(int type)
    {
        // Types below 10 get only their default width. All other types get a height and a distance
        // but keep their width.
        if (type - 10 < 0)
        {
            if (type == 1)
            {
                SetWidgetLength(1.2f);
            }
            else if (type == 2)
            {
                SetWidgetLength(1.6f);
            }
            else
            {
                SetWidgetLength(0.9f);
            }
        }
        else
        {
            if (type == 11)
            {
                // Type 11 zeroes the distance before setting the height, so the ceiling (wall
                // height − distance − 0.1) uses the new distance. The other window types check the
                // height against the old distance.
                Model.Distance = 0f;
                SetWidgetHeight(2.4f);
            }
            else if (type == 12)
            {
                SetWidgetHeight(1.8f);
                Model.Distance = 0.6f;
            }
            else
            {
                SetWidgetHeight(1.5f);
                Model.Distance = 0.9f;
            }
        }
    }

    #region 操作菜单方法

    [ActionName("Rotate")]
    public void Rotate()
    {
        OnRotate();
    }

    [ActionName("Mirror")]
    public void Mirror()
    {
        OnMirror();
    }

    [ActionName("Type")]
    public void Type(int type)
    {
        // Defaults of the new type are applied only if the size still matched the old type's
        // defaults, so edited sizes survive a type change.
        bool isChange = CheckChange(Model.Type);
        Model.Type = type;
        if (!isChange)
        {
            SetDefault(type);
        }
        // Type 12 is kept at an odd AngleRotate. OnRotate changes it only for the three rotatable
        // types.
        if (type == 12 && Model.AngleRotate % 2 != 1)
        {
            OnRotate();
        }
        ViewHelper.Close();
        Singleton<DataController>.Instance.GetSelect(Model.Id, "Doorways").Select();

        LengthChangeResetScale(Model.Size.X, type);
        // The current selection state picks the texture set.
        TypeChangeResetTex(type, selected);
        Singleton<DefaultDecorateManager>.Instance.UpdateDefaultRoomDecorate(Model.Id, Enum.GetName(typeof(DoorwayType), type));
    }

    [ActionName("Width")]
    public void Width(float value)
    {
        SetWidgetLength(value);
    }

    [ActionName("Height")]
    public void Height(float value)
    {
        SetWidgetHeight(value);
    }

    [ActionName("Distance")]
    public void Distance(float value)
    {
        Model.Distance = value;
    }

    [ActionName("Delete")]
    public void Delete()
    {
        // Deletion is ignored during a drag. Afterwards Model is null, which Close checks.
        if (LineDraw.draging)
        {
            return;
        }

        Singleton<DoorwayManager>.Instance.ExecuteDelete(Model);

        Model = null;
        ViewHelper.Close();
    }

    [ActionName("Close")]
    public void Close()
    {
        // Unselects every doorway, then records an undoable modification if the model is still in
        // the plan and its JSON differs from the snapshot taken in Select.
        SelectCheck(string.Empty);

        if (Model != null && HousePlanHelper.Plan.Doorways.Contains(Model))
        {
            var newData = JsonMapper.ToJson(Model);
            if (newData != source)
            {
                Singleton<DoorwayManager>.Instance.ExecuteModify(JsonMapper.ToObject<Doorway>(source), Model);
            }
        }
    }

    #endregion 操作菜单方法

    #region 菜单接口

    /// <summary>
    /// 取消其他的选中的房间、墙体、墙点、柜子、窗户和装饰品
    /// </summary>
    /// <param name="id"></param>
    public void SelectCheck(string id)
    {
        // Unselects every doorway of the current plan except the one with the given id; an empty
        // id unselects them all.
        foreach (var item in Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id])
        {
            if (item.Key != id)
                item.Value.OnUnSelect();
        }
    }

    /// <summary>
    /// JSON of the model taken when the view opened. Close turns it back into the "before" object.
    /// </summary>
    private string source;

    private void OnUnSelect()
    {
        selected = false;
        TypeChangeResetTex(Model.Type, selected);
    }

    private void OnSelect()
    {
        selected = true;
        TypeChangeResetTex(Model.Type, selected);
    }

    #region ISelect 成员

    /// <summary>
    /// Snapshot from ParpaerMove, passed to ExecuteModify as the previous state when a move ends.
    /// </summary>
    public Doorway lastDoorway;
    public bool selected;

    public void UnSelect()
    {
        OnUnSelect();
    }

    public void Select()
    {
        // A second Select on a selected doorway closes the view. Otherwise an undocked doorway
        // cannot be selected, and a docked one snapshots its model, opens the view with the inner
        // length minus 0.2 as its limit, and unselects the others.
        if (selected)
        {
            ViewHelper.Close();
        }
        else
        {
            if (dockWall == null)
                return;
            source = JsonMapper.ToJson(Model);
            ViewHelper.Open(this, Model, dockWall.GetWallLengthInner() - .2f);
            SelectCheck(Model.Id);
            OnSelect();
            Singleton<VertexManager>.Instance.SetCollider(true);
        }
    }

    #endregion ISelect 成员

    #endregion 菜单接口
}
