/*
 * Keeps the controllers for structural parts per plan and per part id, and creates, deletes and
 * moves them. ExecuteCreate adds the model to the plan, builds the GameObject under
 * StructuralPartParent, registers the controller and records a Create operation. ExecuteDelete
 * removes the part and updates the operation history. Room dragging needs RoomMoveParpaer to
 * snapshot the attached parts before FollowRoomMove applies offsets from that snapshot. GoDecorate
 * and GoDraw hide and show the 2D overlays.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using System;

public class StructuralPartManager : Singleton<StructuralPartManager>
{
    /// <summary>
    /// Outer key is HousePlanHelper.PlanInfo.Id and inner key is the part id; Init creates only the
    /// outer dictionary, so the inner one for a plan must exist before any part is added.
    /// </summary>
    public Dictionary<string, Dictionary<string, StructuralPartController>> parts;
    /// <summary>
    /// Parallel lists in which oriPosV3[i] is the starting position of moveParts[i].
    /// </summary>
    public List<StructuralPart> moveParts;
    public List<Vector3> oriPosV3;

    protected override void Init()
    {
        parts = new Dictionary<string, Dictionary<string, StructuralPartController>>();
        moveParts = new List<StructuralPart>();
        oriPosV3 = new List<Vector3>();
    }

    /// <summary>
    /// Builds a controller for a model without adding it to the plan or recording an operation; Add
    /// throws if the id is already registered.
    /// </summary>
    public void InstantiateStructuralPart(StructuralPart part)
    {
        GameObject go = new GameObject(part.Id, typeof(MeshFilter), typeof(MeshRenderer), typeof(StructuralPartView));

        go.transform.parent = DataController.Instance.StructuralPartParent;
        go.layer = GlobalValue.layerTo2D;


        parts[HousePlanHelper.PlanInfo.Id].Add(part.Id, new StructuralPartController(part, go));
    }
    public void DeleteStructuralParts(string id)
    {
        // FindAll copies the matches into a new list, so removing parts from the plan inside the
        // loop does not disturb iteration.
        List<StructuralPart> tempList = HousePlanHelper.Plan.StructuralParts.FindAll((p) => { return p.AttachId == id; });
        foreach (var item in tempList)
        {
            DeleteStructuralPart(item);
        }
    }

    /// <summary>
    /// Same selection as DeleteStructuralParts, but each removal goes through ExecuteDelete and so
    /// updates the operation history.
    /// </summary>
    public void ExecuteDeleteStructuralParts(string id)
    {
        List<StructuralPart> tempList = HousePlanHelper.Plan.StructuralParts.FindAll((p) => { return p.AttachId == id; });
        foreach (var item in tempList)
        {
            ExecuteDelete(item);
        }
    }

    internal void CreateFlueOrColumn(string id, Vector2 _2DWorldPos, int type)
    {
        float attachHeight = HousePlanHelper.FloorHeight;
        // A 0.4 × 0.4 footprint with the full floor height. SetPosition is not called, so PosCheck
        // snapping is not applied at creation.
        StructuralPart newModel = new StructuralPart
        {
            Id = id,
            Size = new IVector3(0.4f, 0.4f, attachHeight),
            Position = new IVector3(_2DWorldPos.x, attachHeight, _2DWorldPos.y),
            Type = type
        };

        ExecuteCreate(newModel);
    }



    // 一面墙的 原始长宽高
    #region 一面墙的 原始长宽高

    public void CreateAlongWall(Wall wall, string roomId)
    {
        // The part reuses the wall id, so ExecuteCreate ignores a second call for the same wall.
        // Example: vertices (0,0) and (4,0) give length 4 and a centre at (2, FloorHeight − 0.015,
        // 0).
        var sta = (Vector2)wall.StartVertex.Data;
        var end = (Vector2)wall.EndVertex.Data;
        int type = wall.Type + 5;

        StructuralPart newModel = new StructuralPart();
        newModel.Id = wall.Id;
        newModel.Size = new IVector3(
            Vector2.Distance(sta, end),
            wall.Width,
            wall.Height);
        newModel.Position = new IVector3(
            (sta.x + end.x) * 0.5f,
            HousePlanHelper.FloorHeight - 0.015f,
            (sta.y + end.y) * 0.5f);

        newModel.Angle = wall.Angle;
        newModel.AttachId = roomId;
        newModel.Type = type;

        ExecuteCreate(newModel);

    }

    #endregion

    public void ExecuteCreate(StructuralPart newPart)
    {
        // An existing part with the same id makes the call a silent no-op: nothing is added, built
        // or recorded.
        var part = HousePlanHelper.Plan.StructuralParts.Find(m => m.Id == newPart.Id);

        if (part != null)
        {
            return;
        }

        // The model joins the plan before the controller is built and the Create operation is
        // recorded.
        HousePlanHelper.AddStructuralPart(newPart);

        GameObject go = new GameObject(newPart.Id, typeof(MeshFilter), typeof(MeshRenderer), typeof(StructuralPartView));
        go.transform.parent = DataController.Instance.StructuralPartParent;
        go.layer = GlobalValue.layerTo2D;
        parts[HousePlanHelper.PlanInfo.Id].Add(newPart.Id, new StructuralPartController(newPart, go));
        OperationHandler.Instance.AddHandleDic(
            newPart.Id,
            new OperationHandler.Param(newPart,
            OperationHandler.HouseStruct.Structural, OperationHandler.Operation.Create));
    }

    public void CreateBeam(string id, Vector2 _2DWorldPos)
    {

        // Starts at length 3; the length is fitted to the room only once SetPosition calls
        // BeamLength.
        float attachHeight = HousePlanHelper.FloorHeight - 0.01f;//略低于顶部
        StructuralPart newModel = new StructuralPart
        {
            Id = id,
            Size = new IVector3(3, 0.4f, 0.4f),//固定宽高
            Position = new IVector3(_2DWorldPos.x, attachHeight, _2DWorldPos.y),
            Type = GlobalValue.BeamType
        };

        ExecuteCreate(newModel);

    }

    //删除
    public void ExecuteDelete(StructuralPart str)
    {
        // Removes the part first. If the history's first entry for this id is a Create, a Delete
        // is appended. If it is some other operation, the history entry is dropped and
        // Delete2DItem is raised. With no history, only the event is raised.
        DeleteStructuralPart(str);

        if (OperationHandler.Instance.HandleDic[HousePlanHelper.PlanInfo.Id].ContainsKey(str.Id))
        {
            if (OperationHandler.Instance.HandleDic[HousePlanHelper.PlanInfo.Id][str.Id][0].operation == OperationHandler.Operation.Create)
            {
                OperationHandler.Instance.AddHandleDic(
                    str.Id,
                    new OperationHandler.Param(str, OperationHandler.HouseStruct.Structural, OperationHandler.Operation.Delete));
            }
            else
            {
                EventDispatcher.TriggerEvent<string, int>(MyEventType.Delete2DItem, str.Id, 1);
                OperationHandler.Instance.HandleDic[HousePlanHelper.PlanInfo.Id].Remove(str.Id);
            }
        }
        else
        {
            EventDispatcher.TriggerEvent<string, int>(MyEventType.Delete2DItem, str.Id, 1);
        }

    }


    // room移动拖动的房间 装饰面原始数据
    public void RoomMoveParpaer(string roomId)
    {
        // Must run before FollowRoomMove, which relies on this snapshot.
        moveParts = HousePlanHelper.Plan.StructuralParts.FindAll((s) => { return s.AttachId == roomId; });

        oriPosV3.Clear();
        foreach (var item in moveParts)
        {
            oriPosV3.Add((Vector3)item.Position);
        }
    }
    // 拖动的房间内 结构小件 跟随移动
    public void FollowRoomMove(string roomId, Vector2 offset)
    {
        // Offsets apply to the snapshot, so repeated calls take the total drag offset and do not
        // accumulate. offset.x moves X and offset.y moves Z. Only UpdateMesh runs, with no
        // snapping or beam refit, and a part deleted since the snapshot makes the lookup throw.
        for (int i = 0, size = moveParts.Count; i < size; i++)
        {
            moveParts[i].Position = new IVector3(
            oriPosV3[i].x + offset.x,
            oriPosV3[i].y,
            oriPosV3[i].z + offset.y);
            parts[HousePlanHelper.PlanInfo.Id][moveParts[i].Id].UpdateMesh();
        }
    }


    private void DeleteStructuralPart(StructuralPart str)
    {
        // Removes the model, destroys the scene object found by name (Destroy takes effect at the
        // end of the frame), and drops the controller; a missing key is ignored by Remove.
        HousePlanHelper.RemoveStructuralPart(str);

        Transform trf = DataController.Instance.StructuralPartParent.Find(str.Id);

        if (trf != null)
        {
            GameObject.Destroy(trf.gameObject);
        }
        parts[HousePlanHelper.PlanInfo.Id].Remove(str.Id);

    }

    public void DrawUpdate()
    {

        // Re-runs SetPosition at each part's current position, so beams are refitted and flues,
        // columns and radiators re-snap.
        foreach (var item in parts[HousePlanHelper.PlanInfo.Id].Values)//更新所有
        {
            item.UpdatePosition((Vector3)item.Model.Position);
        }

    }

    public void GoDecorate()//进去装饰
    {
        // Candidates are collected first because ExecuteDelete removes items from the list being
        // scanned.
        List<StructuralPart> temp = new List<StructuralPart>();
        foreach (var item in HousePlanHelper.Plan.StructuralParts)
        {
            if (item.AttachId == null && item.Type != GlobalValue.MainWallType && item.Type != GlobalValue.NormalWallType && item.Type != GlobalValue.LowWallType)
            {
                temp.Add(item);
            }
        }

        foreach (var item in temp)
        {
            ExecuteDelete(item);
        }

        // Hides every remaining part's 2D overlay; GoDraw shows them again.
        foreach (var item in parts[HousePlanHelper.PlanInfo.Id])
        {
            item.Value.children.gameObject.SetActive(false);
        }
    }
    public void GoDraw()
    {
        foreach (var item in parts[HousePlanHelper.PlanInfo.Id])
        {
            item.Value.children.gameObject.SetActive(true);
        }
    }
}
