/*
 * Keeps the per-plan registries of many singleton managers in step, each being a dictionary keyed
 * by plan id. AddPlan creates an empty entry in each, RemovePlan drops them, ClearPlan empties
 * them while keeping the keys, and PlanSaveAs moves a plan's entries to a new id. ClearPlan and
 * PlanSaveAs read with the indexer, so both throw KeyNotFoundException for an id that was never
 * added.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ManagerHelper
{
    /// <summary>
    /// Holds camera settings per plan. AddPlan stores null here at first, so readers check for null
    /// before using the inner dictionary.
    /// </summary>
    public static Dictionary<string, Dictionary<CameraBehaviour, CameraParameter>> CameraParameters = new Dictionary<string, Dictionary<CameraBehaviour, CameraParameter>>();
    /// <summary>
    /// The manager entries are set through the indexer, so they replace any existing ones.
    /// CameraParameters.Add, however, throws ArgumentException when planid is already present, and
    /// by then the earlier registries have already been reset.
    /// </summary>
    public static void AddPlan(string planid)
    {
        Singleton<VertexManager>.Instance.vertexs[planid] = new Dictionary<string, VertexController>();
        Singleton<WallManager>.Instance.walls[planid] = new Dictionary<string, WallController>();
        Singleton<WallManager>.Instance.wallSurfaces[planid] = new Dictionary<string, WallSurfacesController>();
        Singleton<WallManager>.Instance.changeWallSurfaces[planid] = new Dictionary<string, List<Lanvafen.MelvoVio.Models.Wall>>();
        Singleton<DoorwayManager>.Instance.doorways[planid] = new Dictionary<string, DoorwayController>();
        Singleton<RoomManager>.Instance.rooms[planid] = new Dictionary<string, RoomController>();
        Singleton<DefaultDecorateManager>.Instance.DefalutDecorates[planid] = new List<Lanvafen.MelvoVio.Models.Goods>();
        CameraParameters.Add(planid, null);
        Singleton<OperationHandler>.Instance.HandleDic[planid] = new Dictionary<string, List<OperationHandler.Param>>();
        Singleton<StructuralPartManager>.Instance.parts[planid] = new Dictionary<string, StructuralPartController>();
       //添加订置面积计划
        Singleton<PavingAreaManager>.Instance.areas[planid] = new Dictionary<string, PavingAreaController>();
        Singleton<PavingAreaManager>.Instance.changeAreas[planid] = new Dictionary<string, List<Vector2>>();
        Singleton<PavingVertexManager>.Instance.pavingVertexs[planid] = new Dictionary<string, PavingVertexController>();
        Singleton<LineSegManager>.Instance.lineSegs[planid] =  new Dictionary<string, LineSegController>();
    }

    /// <summary>
    /// Dictionary.Remove returns false for a missing key, so removing an unknown or already removed
    /// plan changes nothing.
    /// </summary>
    public static void RemovePlan(string planid)
    {
        Singleton<VertexManager>.Instance.vertexs.Remove(planid);
        Singleton<WallManager>.Instance.walls.Remove(planid);
        Singleton<WallManager>.Instance.wallSurfaces.Remove(planid);
        Singleton<WallManager>.Instance.changeWallSurfaces.Remove(planid);
        Singleton<DoorwayManager>.Instance.doorways.Remove(planid);
        Singleton<RoomManager>.Instance.rooms.Remove(planid);
        Singleton<DefaultDecorateManager>.Instance.DefalutDecorates.Remove(planid);
        CameraParameters.Remove(planid);
        Singleton<OperationHandler>.Instance.HandleDic.Remove(planid);
        Singleton<StructuralPartManager>.Instance.parts.Remove(planid);
        Singleton<PavingAreaManager>.Instance.areas.Remove(planid);
        Singleton<PavingAreaManager>.Instance.changeAreas.Remove(planid);
        Singleton<PavingVertexManager>.Instance.pavingVertexs.Remove(planid);
        Singleton<LineSegManager>.Instance.lineSegs.Remove(planid);

    }
    //解决巡游清空的bug
    public static void ClearPlan(string planid)
    {
        // Unlike RemovePlan, this keeps the keys, so code that later indexes by planid still finds
        // empty containers.
        Singleton<VertexManager>.Instance.vertexs[planid].Clear();
        Singleton<WallManager>.Instance.walls[planid].Clear();
        Singleton<WallManager>.Instance.wallSurfaces[planid].Clear();
        Singleton<WallManager>.Instance.changeWallSurfaces[planid].Clear();
        Singleton<DoorwayManager>.Instance.doorways[planid].Clear();
        Singleton<RoomManager>.Instance.rooms[planid].Clear();
        Singleton<DefaultDecorateManager>.Instance.DefalutDecorates[planid].Clear();
        // The camera entry can still be null from AddPlan, so it is cleared only when a dictionary
        // exists.
        if (CameraParameters[planid] != null)
        {
            CameraParameters[planid].Clear();
        }
        Singleton<OperationHandler>.Instance.HandleDic[planid].Clear();
        // These clear only planid's entries, leaving other plans' registries in place.
        Singleton<StructuralPartManager>.Instance.parts[planid].Clear();
        Singleton<PavingAreaManager>.Instance.areas[planid].Clear();
        Singleton<PavingAreaManager>.Instance.changeAreas[planid].Clear();
        Singleton<PavingVertexManager>.Instance.pavingVertexs[planid].Clear();
        Singleton<LineSegManager>.Instance.lineSegs[planid].Clear();
    }


    /// <summary>
    /// Each copy constructor makes a new outer dictionary that holds the same controller objects.
    /// Inner lists, such as those in changeWallSurfaces, changeAreas and HandleDic, are shared with
    /// the old entries rather than copied.
    /// </summary>
    public static void PlanSaveAs(string oldId, string newId)
    {
        Singleton<VertexManager>.Instance.vertexs[newId] = new Dictionary<string, VertexController>(Singleton<VertexManager>.Instance.vertexs[oldId]);
        Singleton<WallManager>.Instance.walls[newId] = new Dictionary<string, WallController>(Singleton<WallManager>.Instance.walls[oldId]);
        Singleton<WallManager>.Instance.wallSurfaces[newId] = new Dictionary<string, WallSurfacesController>(Singleton<WallManager>.Instance.wallSurfaces[oldId]);
        Singleton<WallManager>.Instance.changeWallSurfaces[newId] = new Dictionary<string, List<Lanvafen.MelvoVio.Models.Wall>>(Singleton<WallManager>.Instance.changeWallSurfaces[oldId]);
        Singleton<DoorwayManager>.Instance.doorways[newId] = new Dictionary<string, DoorwayController>(Singleton<DoorwayManager>.Instance.doorways[oldId]);
        Singleton<RoomManager>.Instance.rooms[newId] = new Dictionary<string, RoomController>(Singleton<RoomManager>.Instance.rooms[oldId]);
        Singleton<DefaultDecorateManager>.Instance.DefalutDecorates[newId] = new List<Lanvafen.MelvoVio.Models.Goods>(Singleton<DefaultDecorateManager>.Instance.DefalutDecorates[oldId]);
        Singleton<StructuralPartManager>.Instance.parts[newId] = new Dictionary<string, StructuralPartController>(Singleton<StructuralPartManager>.Instance.parts[oldId]);
        Singleton<PavingAreaManager>.Instance.areas[newId] = new Dictionary<string, PavingAreaController>(Singleton<PavingAreaManager>.Instance.areas[oldId]);
        Singleton<PavingAreaManager>.Instance.changeAreas[newId] = new Dictionary<string, List<Vector2>>(Singleton<PavingAreaManager>.Instance.changeAreas[oldId]);
        Singleton<PavingVertexManager>.Instance.pavingVertexs[newId] = new Dictionary<string, PavingVertexController>(Singleton<PavingVertexManager>.Instance.pavingVertexs[oldId]);
        Singleton<LineSegManager>.Instance.lineSegs[newId] = new Dictionary<string, LineSegController>(Singleton<LineSegManager>.Instance.lineSegs[oldId]);
        // A null camera entry is carried over as null rather than copied.
        if (CameraParameters[oldId] != null)
        {
            CameraParameters[newId] = new Dictionary<CameraBehaviour, CameraParameter>(CameraParameters[oldId]);
        }
        else
        {
            CameraParameters[newId] = null;
        }
        Singleton<OperationHandler>.Instance.HandleDic[newId] = new Dictionary<string, List<OperationHandler.Param>>(Singleton<OperationHandler>.Instance.HandleDic[oldId]);

        // Removing the old id last turns this into a rename, so every copy must be taken before
        // RemovePlan drops the source entries.
        RemovePlan(oldId);
    }
   
}
