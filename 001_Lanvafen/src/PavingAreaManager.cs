/*
 * Keeps the paving areas of the open plan in step with their scene objects: it creates, rebuilds,
 * moves and deletes each area's mesh object and vertex and line handles. The `areas` dictionary
 * links each plan's PavingArea models to their PavingAreaController, and most methods look up the
 * current plan with HousePlanHelper.PlanInfo.Id. When a room is moved, MoveChange stores offsets
 * per room; PavingUpdate later adds them up and runs VertexMoveUpdate, VertexDragUpdate and
 * UpdateChiCun on the floor, ceiling and wall surfaces. Before each of those calls it sets the
 * static PavingGenerator.State, because UpdateMesh and VertexDragUpdate choose their geometry from
 * that state. Removal always goes through DeletePaving, which also tidies include sets, handles
 * and attached wave areas.
 */
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 铺装区域
/// </summary>
public class PavingAreaManager : Singleton<PavingAreaManager>
{
    /// <summary>
    /// Maps plan id to a map of paving area id to controller. Init never adds the inner dictionary
    /// for a plan, so it must exist before CreateArea, CreateWaveArea, InstantiatePaving,
    /// VertexDragUpdate or DeletePaving run, or the indexer throws KeyNotFoundException.
    /// </summary>
    public Dictionary<string, Dictionary<string, PavingAreaController>> areas;

    /// <summary>
    /// Maps plan id to room id to the list of offsets recorded by MoveChange; PavingUpdate adds
    /// each list into one offset and then clears the plan's entry.
    /// </summary>
    public Dictionary<string, Dictionary<string, List<Vector2>>> changeAreas;

    /// <summary>
    /// 新墙产生直线的数据结构
    /// </summary>
    public List<LineSeg> newLine;


    /// <summary>
    /// A copy of the StackBond material. CreateArea clones it for every area that is not the first
    /// on its surface, and the default goods texture is copied onto it once that asset has loaded.
    /// </summary>
    private Material areaMat;
    /// <summary>
    /// Built lazily on the first CreateArea call and then shared: the same Brick instance is added
    /// to the Bricks list of every later non-first area.
    /// </summary>
    private Brick brick;
    /// <summary>
    /// Public and never assigned in this class; CreateArea clones it for the first area attached to
    /// a surface.
    /// </summary>
    public Material matFirst;

    /// <summary>
    /// Used through its indexer, which takes a path and a callback, to fetch the base map for
    /// water-knife pavings.
    /// </summary>
    private MJTextureLoader textureLoader;

    protected override void Init()
    {
        // new Material(source) makes a copy, so later changes to areaMat.mainTexture leave the
        // loaded resource asset unchanged.
        areaMat = new Material(Resources.Load<Material>("Paving/Materials/StackBond"));
        areas = new Dictionary<string, Dictionary<string, PavingAreaController>>();
        changeAreas = new Dictionary<string, Dictionary<string, List<Vector2>>>() { };
        newLine = new List<LineSeg>();

        textureLoader = new MJTextureLoader();
    }

    public List<LineSeg> GetAreaLines()
    {
        List<LineSeg> areaLines = new List<LineSeg>();
        foreach (PavingArea area in HousePlanHelper.Plan.PavingAreas)
        {
            foreach (LineSeg line in area.Lines)
            {
            }
        }
        return areaLines;
    }

    public MyVector2<Vector2> GetLineVertexData(LineSeg line)
    {

        // Finds the area that owns this line, then turns the line's Start and End vertex ids into
        // positions; if no area contains the line, pavingArea is null and the next line throws.
        PavingArea pavingArea = HousePlanHelper.Plan.PavingAreas.Find(a => a.Lines.Contains(line));
        Vector2 start = (Vector2)pavingArea.Vertexs.Find(a => a.Id == line.Start).Data;
        Vector2 end = (Vector2)pavingArea.Vertexs.Find(a => a.Id == line.End).Data;

        return new MyVector2<Vector2>(start, end);
    }

    internal void CreateArea(PavingArea pavingArea)
    {
        // The default brick is chosen by goods name, first "拼花" and then "客厅". If neither exists,
        // brick stays null and the lookup runs again on the next call. The material loads
        // asynchronously, and only its main texture is copied onto areaMat.
        if (brick == null)
        {
            GoodsItem goods = ConfigHelper.Category.DefaultGoods.Find(g => g.Name == "拼花");
            if (goods == null)
            {
                goods = ConfigHelper.Category.DefaultGoods.Find(g => g.Name == "客厅");
            }
            if (goods != null)
            {
                brick = new Brick() { Id = goods.Id, Size = goods.Size, Bundle = goods.Bundle };
                AssetBundleManager.LoadAsset<Material>(ConfigHelper.WebConfig.BundlePath + goods.Bundle, string.Empty, mat =>
                {
                    areaMat.mainTexture = mat.mainTexture;
                });
            }
        }
        // The predicate leaves out pavingArea itself, so a non-null result means another area
        // already sits on the same surface. Null means this is the first, or base, area there.
        PavingArea ceilingArea = HousePlanHelper.Plan.PavingAreas.Find(a => a.AttachId == pavingArea.AttachId && a != pavingArea);
        HousePlanHelper.AddPavingArea(pavingArea);
        GameObject paving = new GameObject(pavingArea.Id, typeof(MeshFilter), typeof(MeshRenderer));
        paving.transform.parent = DataController.Instance.AreasParent;

        // The base area gets a plain matFirst copy and an empty PavingWay. Any later area on the
        // surface uses the StackBond pattern with 60×60 cells and the shared brick, and takes its
        // AngleToAttach from the base area.
        if (ceilingArea == null)
        {
            paving.GetComponent<MeshRenderer>().material = new Material(matFirst);
            pavingArea.PavingWay = string.Empty;
        }
        else
        {
            paving.GetComponent<MeshRenderer>().material = new Material(areaMat);
            pavingArea.AngleToAttach = ceilingArea.AngleToAttach;
            pavingArea.CellSize = new IVector2(60, 60);
            pavingArea.PavingWay = "StackBond";
            pavingArea.Bricks.Add(brick);
        }
        // Dictionary.Add throws ArgumentException if an area with the same id is already
        // registered for this plan.
        areas[HousePlanHelper.PlanInfo.Id].Add(pavingArea.Id, new PavingAreaController(pavingArea, paving));
        Singleton<PavingVertexManager>.Instance.CreateVertex(pavingArea.Vertexs, paving);
        Singleton<LineSegManager>.Instance.CreateLineSeg(pavingArea.Lines, paving);

        // The base area's vertex and side handles are hidden by finding children named after the
        // area id. If Find returns null for such a child, the SetActive call throws.
        if (ceilingArea == null)
        {
            DataController.Instance.AreaVertexsParent.Find(pavingArea.Id).gameObject.SetActive(false);
            DataController.Instance.AreaSidesParent.Find(pavingArea.Id).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Registers a wave area with only a bare mesh object; unlike CreateArea it makes no vertex or
    /// line handles and assigns no material.
    /// </summary>
    internal void CreateWaveArea(PavingArea pavingArea)
    {

        HousePlanHelper.AddPavingArea(pavingArea);
        GameObject paving = new GameObject(pavingArea.Id, typeof(MeshFilter), typeof(MeshRenderer));
        paving.transform.parent = DataController.Instance.AreasParent;
        areas[HousePlanHelper.PlanInfo.Id].Add(pavingArea.Id, new PavingAreaController(pavingArea, paving));

    }


    public void CreateCircleWaterKnife(Vector2 pos)
    {
        // The second corner passed to the generator is pos shifted by one unit on each axis.
        Singleton<PavingGenerator>.Instance.GenerateCircleArea(pos, pos + new Vector2(1, 1));
    }

    /// <summary>
    /// 在所点击铺装的中心创建正方形水刀区域
    /// </summary>
    /// <param name="pos">偏移中心</param>
    /// <param name="size">大小</param>
    public string CreateWaterKnife(Vector2 pos, Vector2 size, PavingArea hit)
    {
        // The pos argument is overwritten with the centre of hit, so the square is always centred
        // on the clicked area. max is half of the shorter side that WaterKnifeSize reports.
        float max = WaterKnifeSize(hit, out pos);
        // The requested half-side is 0.005 of the smaller component of size, then clamped between
        // min(max, side) and 2·side. Example: size (200, 300) gives side 1. If max is 0.5, side
        // becomes 0.5; if max is 1.5, it stays 1; if max is 5, it doubles to 2.
        float side = size.x < size.y ? size.x * 0.005f : size.y * 0.005f;
        if (max < side)
        {
            side = max;
        }
        else if (max > side * 2)
        {
            side = side * 2;
        }

        // Corners go top-left, bottom-left, bottom-right, top-right around pos, which is
        // counter-clockwise order.
        List<Vector2> vertex = new List<Vector2>()
        {
            new Vector2(-side, side) + pos, new Vector2(-side, -side) + pos, new Vector2 (side, -side) + pos,  new Vector2(side, side) + pos
        };

        // Each corner is joined to the next, and (i + 1) % 4 closes the loop from the last corner
        // back to the first.
        for (int i = 0; i < 4; i++)
        {
            Singleton<PavingGenerator>.Instance.AddSide(new MyVector2<Vector2>(vertex[i], vertex[(i + 1) % 4]));
        }
        Singleton<PavingGenerator>.Instance.GenerateRectArea();
        // The id is read from the last entry of the plan's area list, so it names the new square
        // only if GenerateRectArea appended it there.
        return HousePlanHelper.Plan.PavingAreas[HousePlanHelper.Plan.PavingAreas.Count - 1].Id;
    }

    /// <summary>
    /// 计算中心点，以及较短边长的一半
    /// </summary>
    /// <param name="pavingArea"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    private float WaterKnifeSize(PavingArea pavingArea, out Vector2 pos)
    {
        Vector2 size, minVert, maxVert;
        // Samples the area's outline and takes its centre and size from CalMidVert. Example: size
        // (4, 2) returns 1, half the shorter side.
        Vector2[] vertexs = Singleton<PavingGenerator>.Instance.PavingAreaPoins(pavingArea);
        pos = MyMathf.CalMidVert(vertexs, out size, out minVert, out maxVert);
        return size.x < size.y ? size.x * 0.5f : size.y * 0.5f;
    }

    public void MoveChange(string roomId, Vector2 offset)
    {
        // Offsets are kept per room, not summed here, so repeated moves before PavingUpdate all
        // survive. The current plan's inner dictionary must already exist.
        if (!changeAreas[HousePlanHelper.PlanInfo.Id].ContainsKey(roomId))
        {
            changeAreas[HousePlanHelper.PlanInfo.Id].Add(roomId, new List<Vector2>() { offset });
        }
        else
        {
            changeAreas[HousePlanHelper.PlanInfo.Id][roomId].Add(offset);
        }
    }

    /// <summary>
    /// 移动 修改完毕后 铺装更新
    /// </summary>
    public void PavingUpdate()
    {
        string attachId;
        // If the plan has no paving areas, this returns early and changeAreas is not cleared, so
        // stored offsets keep building up until a later call with areas present.
        if (Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id].Count == 0)
        {
            return;
        }
        List<PavingArea> areasInFace = new List<PavingArea>();
        // For each moved room the stored offsets are added up, for example (1,0) + (0,2) = (1,2).
        // The room's floor, ceiling and every wall surface are then updated in turn. The room id
        // must match a room in the plan, or room is null and the wall loop throws.
        foreach (var item in changeAreas[HousePlanHelper.PlanInfo.Id])
        {
            Vector2 offset = new Vector2();
            foreach (var vec in item.Value)
            {
                offset += vec;
            }
            Room room = HousePlanHelper.Plan.Rooms.Find(r => r.Id == item.Key);
            attachId = "floor_" + item.Key;
            // The state must be set before each VertexDragUpdate call, because that method and
            // UpdateMesh branch on it to choose floor, ceiling or wall geometry.
            PavingGenerator.State = AreaState.floor;
            areasInFace = HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == attachId);
            if (areasInFace.Count > 0)
            {
                VertexMoveUpdate(areasInFace, offset);
                VertexDragUpdate(room, attachId);
                UpdateChiCun(areasInFace);
            }
            attachId = "ceiling_" + item.Key;
            PavingGenerator.State = AreaState.ceiling;
            areasInFace = HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == attachId);
            if (areasInFace.Count > 0)
            {
                VertexMoveUpdate(areasInFace, offset);
                VertexDragUpdate(room, attachId);
                UpdateChiCun(areasInFace);
            }
            PavingGenerator.State = AreaState.wall;
            foreach (Wall wall in room.WallSurfaces)
            {
                areasInFace = HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == wall.Id);
                if (areasInFace.Count > 0)
                {
                    VertexMoveUpdate(areasInFace, offset);
                    VertexDragUpdate(room, wall.Id);
                    UpdateChiCun(areasInFace);
                }
            }
        }

        // This second pass covers every wall surface of the plan, not just those of moved rooms.
        // It resets the mesh of the base area on each wall, and where the wall has opening
        // polygons it removes areas that overlap them.
        PavingGenerator.State = AreaState.wall;
        foreach (var item in Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id])
        {
            areasInFace = HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == item.Value.Model.Id);
            if (areasInFace.Count > 0)
            {
                Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][areasInFace[0].Id].ResetMesh();
                if (item.Value.polygon_bk.Count > 0 && areasInFace.Count > 0)
                {
                    CheckWallArea(areasInFace);
                }
            }
        }
        // Clearing the offsets makes the next MoveChange/PavingUpdate cycle start from zero.
        changeAreas[HousePlanHelper.PlanInfo.Id].Clear();
    }

    private void VertexMoveUpdate(List<PavingArea> areas, Vector2 offset)
    {
        // A zero total offset leaves vertices and circle centres untouched.
        if (offset == Vector2.zero)
        {
            return;
        }
        foreach (PavingArea area in areas)
        {
            foreach (Vertex vertex in area.Vertexs)
            {
                // Every vertex is shifted, and the result is converted back to the model's
                // IVector2 type.
                vertex.Data = (IVector2)((Vector2)vertex.Data + offset);
            }
            // A first line with Rad 360 marks a full-circle area whose centre is stored on that
            // line, so the centre must move with the vertices. The area needs at least one line.
            if (area.Lines[0].Rad == 360)
            {
                area.Lines[0].Center = (IVector2)((Vector2)area.Lines[0].Center + offset);
            }
        }
    }

    private void VertexDragUpdate(Room room, string attachId)
    {

        // The first area found for the surface is treated as the base. Its mesh is rebuilt to the
        // new room or wall shape, and every other area is checked against it.
        List<PavingArea> areasInFace = HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == attachId);
        List<PavingArea> areasOnFace = new List<PavingArea>();
        if (areasInFace.Count > 0)
        {
            PavingArea childArea = UpdateMesh(areasInFace[0], room);
            if (childArea != null)
            {
                areasOnFace.Add(childArea);
            }
            for (int i = 1, length = areasInFace.Count; i < length; i++)
            {
                // Any other area with a point outside the base outline is deleted. The areas that
                // stay get their mesh and transform reset, and so does the first area attached to
                // them.
                if (OffSide(areasInFace[i], areasInFace[0]))
                {
                    DeletePaving(areasInFace[i]);
                    // Removing from the list while iterating shrinks both the list and length, and
                    // i-- makes sure the item that moves into slot i is still checked.
                    areasInFace.RemoveAt(i);
                    length--;
                    i--;
                }
                else
                {
                    var faceArea = areas[HousePlanHelper.PlanInfo.Id][areasInFace[i].Id];
                    faceArea.ResetMesh();
                    faceArea.Obj.transform.position = Vector3.zero;
                    faceArea.Obj.transform.rotation = Quaternion.Euler(Vector3.zero);
                    childArea = HousePlanHelper.Plan.PavingAreas.Find(a => a.AttachId == areasInFace[i].Id);
                    if (childArea != null)
                    {
                        faceArea = areas[HousePlanHelper.PlanInfo.Id][childArea.Id];
                        faceArea.ResetMesh();
                        faceArea.Obj.transform.position = Vector3.zero;
                        faceArea.Obj.transform.rotation = Quaternion.Euler(Vector3.zero);
                        areasOnFace.Add(childArea);
                    }
                }
            }
            // Floor areas are left as they are. Wall and ceiling areas are rotated together about
            // the base area's bounds centre, which is read after its transform is zeroed so the
            // pivot is taken from the unrotated layout.
            if (PavingGenerator.State != AreaState.floor)
            {  //旋转移动后朝向的是原先的正方向 vector2.up
                var containingArea = areas[HousePlanHelper.PlanInfo.Id][areasInFace[0].Id];
                containingArea.Obj.transform.position = Vector3.zero;
                containingArea.Obj.transform.rotation = Quaternion.Euler(Vector3.zero);
                var centerPoint = containingArea.Obj.transform.GetComponent<MeshRenderer>().bounds.center;
                // Child areas collected above are added so they rotate with their parents.
                areasInFace.AddRange(areasOnFace);
                Singleton<PavingGenerator>.Instance.RotateWallArea(areasInFace, false, centerPoint);
            }
        }
    }

    /// <summary>
    /// 移动后更新mesh，返回附着在该铺装上的子铺装
    /// </summary>
    /// <param name="area"></param>
    /// <param name="room"></param>
    /// <returns></returns>

    private PavingArea UpdateMesh(PavingArea area, Room room)
    {
        Vector2 vec;
        PavingAreaController areaController;
        // For a wall, the area's vertices get the strip built by NewWallMesh, matched by index.
        // The area needs at least as many vertices as the strip has points, and a wall whose angle
        // is neither 0 nor 90 gives an empty list, so no vertex changes.
        if (PavingGenerator.State == AreaState.wall)
        {
            WallSurfacesController wall = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][area.AttachId];
            List<Vector2> vector2List = NewWallMesh(wall);
            for (int i = 0, length = vector2List.Count; i < length; i++)
            {
                Singleton<PavingGenerator>.Instance.UpdateVertex(area.Vertexs[i].Id, vector2List[i]);
            }
        }
        else
        {
            // For floors and ceilings, vertex i takes the 2D projection of wallVertArray[1] of the
            // room's i-th wall surface. This relies on the area's vertex order matching the room's
            // wall order, with at least one vertex per wall.
            for (int i = 0, length = room.WallSurfaces.Count; i < length; i++)
            {
                vec = Helper.Vec3ToVec2(Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][room.WallSurfaces[i].Id].wallVertArray[1]);
                Singleton<PavingGenerator>.Instance.UpdateVertex(area.Vertexs[i].Id, vec);
            }
        }
        areas[HousePlanHelper.PlanInfo.Id][area.Id].ResetMesh();
        // Only the first area attached to this area is found, and its transform is zeroed before
        // the caller rotates it.
        PavingArea childArea = HousePlanHelper.Plan.PavingAreas.Find(a => a.AttachId == area.Id);
        if (childArea != null)
        {
            areaController = areas[HousePlanHelper.PlanInfo.Id][childArea.Id];
            areaController.ResetMesh();
            areaController.Obj.transform.position = Vector3.zero;
            areaController.Obj.transform.rotation = Quaternion.Euler(Vector3.zero);
        }
        return childArea;
    }

    /// <summary>
    /// 判断是否超出墙体
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    private bool OffSide(PavingArea a, PavingArea b)
    {
        // Both areas are sampled as point outlines. The result is true as soon as one point of a
        // lies outside polygon b, and false if a has no points.
        Vector2[] aVector2 = Singleton<PavingGenerator>.Instance.PavingAreaPoins(a);
        Vector2[] bVector2 = Singleton<PavingGenerator>.Instance.PavingAreaPoins(b);
        foreach (var value in aVector2)
        {
            if (!MyMathf.PointInPolygon(value, bVector2))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 更新尺寸显示
    /// </summary>
    /// <param name="areas"></param>
    private void UpdateChiCun(List<PavingArea> areas)
    {
        foreach (var area in areas)
        {
            // VertexDragUpdate can delete areas that are still in the caller's list, so the
            // Contains check skips them before their line segments are looked up.
            if (HousePlanHelper.Plan.PavingAreas.Contains(area))
            {
                foreach (var line in area.Lines)
                {
                    Singleton<LineSegManager>.Instance.lineSegs[HousePlanHelper.PlanInfo.Id][line.Id].VertexUpdate();
                }
            }
        }
    }

    /// <summary>
    /// 检查是否存在于门窗洞内 删除
    /// </summary>
    public void CheckWallArea(List<PavingArea> pavingAreas)
    {
        // Builds one quad per opening polygon of the first area's controller, turning the first
        // four tile vertices of each into plan coordinates with the controller's tileValue.
        List<Vector2[]> doorAreaV = new List<Vector2[]>();
        Vector2[] vertexs;
        var area = areas[HousePlanHelper.PlanInfo.Id][pavingAreas[0].Id];
        foreach (var polygon in area.polygon_bk)
        {
            vertexs = new Vector2[]{
                    PavingGenerator.TileToV(polygon.vertexV[0],area.tileValue),
                    PavingGenerator.TileToV(polygon.vertexV[1],area.tileValue),
                    PavingGenerator.TileToV(polygon.vertexV[2],area.tileValue),
                    PavingGenerator.TileToV(polygon.vertexV[3],area.tileValue)
                };
            doorAreaV.Add(vertexs);
        }

        // The loop starts at 1, so the first, base area is never deleted; every other area that
        // overlaps an opening is removed.
        for (int i = 1, length = pavingAreas.Count; i < length; i++)
        {
            if (AreaInDoorway(pavingAreas[i], doorAreaV))
            {
                DeletePaving(pavingAreas[i]);
            }
        }
    }

    private bool AreaInDoorway(PavingArea area, List<Vector2[]> doorAreaV)
    {
        // An area counts as inside an opening in three cases: one of its vertices lies in an
        // opening quad, an opening corner lies inside its outline, or any of its edges crosses any
        // quad edge.
        foreach (Vertex vertex in area.Vertexs)
        {
            foreach (Vector2[] vertexV in doorAreaV)
            {
                if (MyMathf.PointInPolygon((Vector2)vertex.Data, vertexV))
                {
                    return true;
                }
            }
        }
        Vector2[] spline = Singleton<PavingGenerator>.Instance.PavingAreaPoins(area);
        foreach (Vector2[] vertexV in doorAreaV)
        {
            foreach (Vector2 vert in vertexV)
            {
                if (MyMathf.PointInPolygon(vert, spline))
                {
                    return true;
                }
            }
        }
        for (int i = 0, len = area.Vertexs.Count; i < len; i++)
        {
            foreach (Vector2[] vertexV in doorAreaV)
            {
                for (int j = 0, len1 = vertexV.Length; j < len1; j++)
                {
                    Vector2 point = MyMathf.LineSegmentCrossPoint((Vector2)area.Vertexs[i].Data, (Vector2)area.Vertexs[(i + 1) % len].Data, vertexV[j], vertexV[(j + 1) % len1]);
                    // LineSegmentCrossPoint returns GlobalValue.initVec2 when the segments do not
                    // meet, so any other value means the edges cross.
                    if (point != GlobalValue.initVec2)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 墙移动后铺装更新
    /// </summary>
    /// <param name="wall"></param>
    private List<Vector2> NewWallMesh(WallSurfacesController wall)
    {
        // Builds a strip FloorHeight wide centred on the wall edge from wallVertArray[1] to [2],
        // and only for walls at 90 or 0 degrees. The 0.001 shift moves it sideways, with a sign
        // that depends on the edge direction. Example at 90 degrees: vec1 (2,5), vec2 (2,1),
        // FloorHeight 0.2 gives (1.901,5), (1.901,1), (2.101,1), (2.101,5).
        float halfThick = HousePlanHelper.FloorHeight * 0.5f;
        float offset = 0.001f;
        List<Vector2> vector2List = new List<Vector2>();
        Vector2 vec1 = Helper.Vec3ToVec2(wall.wallVertArray[1]);
        Vector2 vec2 = Helper.Vec3ToVec2(wall.wallVertArray[2]);
        if (wall.Model.Angle == 90)
        {
            if (vec1.y > vec2.y)
            {
                vector2List.Add(new Vector2(vec1.x - halfThick + offset, vec1.y));
                vector2List.Add(new Vector2(vec2.x - halfThick + offset, vec2.y));
                vector2List.Add(new Vector2(vec2.x + halfThick + offset, vec2.y));
                vector2List.Add(new Vector2(vec1.x + halfThick + offset, vec1.y));
            }
            else
            {
                vector2List.Add(new Vector2(vec2.x - halfThick - offset, vec2.y));
                vector2List.Add(new Vector2(vec1.x - halfThick - offset, vec1.y));
                vector2List.Add(new Vector2(vec1.x + halfThick - offset, vec1.y));
                vector2List.Add(new Vector2(vec2.x + halfThick - offset, vec2.y));
            }
        }
        else if (wall.Model.Angle == 0)
        {
            if (vec1.x > vec2.x)
            {
                vector2List.Add(new Vector2(vec2.x, vec2.y + halfThick - offset));
                vector2List.Add(new Vector2(vec2.x, vec2.y - halfThick - offset));
                vector2List.Add(new Vector2(vec1.x, vec1.y - halfThick - offset));
                vector2List.Add(new Vector2(vec1.x, vec1.y + halfThick - offset));
            }
            else
            {
                vector2List.Add(new Vector2(vec1.x, vec1.y + halfThick + offset));
                vector2List.Add(new Vector2(vec1.x, vec1.y - halfThick + offset));
                vector2List.Add(new Vector2(vec2.x, vec2.y - halfThick + offset));
                vector2List.Add(new Vector2(vec2.x, vec2.y + halfThick + offset));
            }
        }
        return vector2List;
    }

    public static List<Vector2> RadVertexs(PavingArea model, LineSeg line)
    {
        List<Vector2> vertex = new List<Vector2>();
        Vector2 start = (Vector2)model.Vertexs.Find(v => v.Id == line.Start).Data;
        Vector2 end = (Vector2)model.Vertexs.Find(v => v.Id == line.End).Data;
        // Circle points are generated around the line's centre starting from the line's start
        // point; Rad 360 returns the full circle.
        Vector3[] vs = AreaDraw.CirclePoints((Vector2)line.Center, start);
        foreach (Vector3 point in vs)
        {
            vertex.Add(Helper.Vec3ToVec2(point));
        }
        if (line.Rad == 360)
        {
            return vertex;
        }

        List<int> vertexIndex = new List<int>();
        List<Vector2> twoPoint = new List<Vector2>();
        // (-1000, -1000) is the marker LineSegmentCrossPoint returns when there is no crossing.
        // Circle edges from index 1 onward are tested against the chord start–end, and (i + 1) %
        // length wraps the last edge back to point 0.
        Vector2 defaultV = new Vector2(-1000, -1000);
        for (int i = 1, length = vertex.Count; i < length; i++)
        {
            var point = MyMathf.LineSegmentCrossPoint(start, end, vertex[i], vertex[(i + 1) % length]);
            if (point != defaultV)
            {
                twoPoint.Add(point);
                vertexIndex.Add(i);
                if (vertexIndex.Count == 2)
                {
                    // Rad values 180.1 and 180.2 mark the two halves of a half circle. 180.1 keeps
                    // the run that wraps through index 0, and 180.2 keeps the run between the
                    // crossings, with both ends replaced by the crossing points.
                    if (line.Rad == 180.1f || line.Rad == 180.2f)
                    {
                        if (line.Rad == 180.1f)
                        {
                            vertex[vertexIndex[1]] = twoPoint[1];
                            vertex[vertexIndex[0] + 1] = twoPoint[0];
                            for (int i1 = vertexIndex[1] - 1; i1 > vertexIndex[0] + 1; i1--)
                            {
                                vertex.RemoveAt(i1);
                            }
                        }
                        else
                        {
                            if (vertexIndex[1] + 1 == length)
                            {
                                vertex.Add(twoPoint[1]);

                            }
                            else
                            {
                                vertex[vertexIndex[1] + 1] = twoPoint[1];
                            }
                            vertex[vertexIndex[0]] = twoPoint[0];
                            for (int i2 = vertex.Count - 1; i2 > vertexIndex[1] + 1; i2--)
                            {
                                vertex.RemoveAt(i2);
                            }
                            for (int i3 = vertexIndex[0] - 1; i3 >= 0; i3--)
                            {
                                vertex.RemoveAt(i3);
                            }
                        }
                    }
                    else
                    {
                        if (line.Rad < 180)
                        {
                            // For arcs under 180, the shorter run of circle points between the two
                            // crossed edges is kept. Example with 36 points and crossings at 5 and
                            // 12: since 7 < 29, points 5..13 are kept and point 13 becomes the
                            // second crossing. With crossings at 5 and 30, since 25 ≥ 11, points
                            // 0..6 and 30..35 are kept.
                            if (vertexIndex[1] - vertexIndex[0] < vertexIndex[0] + length - vertexIndex[1])
                            {
                                if (vertexIndex[1] + 1 == length)
                                {
                                    vertex.Add(twoPoint[1]);
                                }
                                else
                                {
                                    vertex[vertexIndex[1] + 1] = twoPoint[1];
                                }
                                for (int i1 = vertex.Count - 1; i1 > vertexIndex[1] + 1; i1--)
                                {
                                    vertex.RemoveAt(i1);
                                }
                                for (int i2 = vertexIndex[0] - 1; i2 >= 0; i2--)
                                {
                                    vertex.RemoveAt(i2);
                                }
                            }
                            else
                            {
                                vertex[vertexIndex[1]] = twoPoint[1];
                                vertex[vertexIndex[0] + 1] = twoPoint[0];
                                for (int i1 = vertexIndex[1] - 1; i1 > vertexIndex[0] + 1; i1--)
                                {
                                    vertex.RemoveAt(i1);
                                }
                            }
                        }
                        else
                        {
                            // For arcs over 180 the comparison is reversed, so the longer run
                            // between the crossings is kept.
                            if (vertexIndex[1] - vertexIndex[0] > vertexIndex[0] + length - vertexIndex[1])
                            {
                                if (vertexIndex[1] + 1 == length)
                                {
                                    vertex.Add(twoPoint[1]);
                                }
                                else
                                {
                                    vertex[vertexIndex[1] + 1] = twoPoint[1];
                                }
                                for (int i1 = vertex.Count - 1; i1 > vertexIndex[1] + 1; i1--)
                                {
                                    vertex.RemoveAt(i1);
                                }
                                for (int i2 = vertexIndex[0] - 1; i2 >= 0; i2--)
                                {
                                    vertex.RemoveAt(i2);
                                }
                            }
                            else
                            {
                                vertex[vertexIndex[1]] = twoPoint[1];
                                vertex[vertexIndex[0] + 1] = twoPoint[0];
                                for (int i1 = vertexIndex[1] - 1; i1 > vertexIndex[0] + 1; i1--)
                                {
                                    vertex.RemoveAt(i1);
                                }
                            }
                        }
                    }


                    // The arc is reversed when the first crossing is closer to end than to start,
                    // so the points run from the start side to the end side. With fewer than two
                    // crossings, the whole circle is returned.
                    if (Vector2.Distance(start, twoPoint[0]) > Vector2.Distance(end, twoPoint[0]))
                    {
                        vertex.Reverse();
                    }
                    return vertex;
                }
            }
        }
        return vertex;
    }

    public void ExecuteDelete(PavingArea area)
    {
        // Wave areas are always deleted. Any other area is deleted only if it is not the first
        // area found with its AttachId, so a surface's base area cannot be removed here.
        if (PavingGenerator.IfWave(area.PavingWay))
        {
            DeletePaving(area);
            Singleton<PavingGenerator>.Instance.DrawDone();
        }
        else
        {
            PavingArea pavingArea = HousePlanHelper.Plan.PavingAreas.Find(a => a.AttachId == area.AttachId);
            if (pavingArea != area)
            {
                DeletePaving(area);
                Singleton<PavingGenerator>.Instance.DrawDone();
            }
        }
    }

    public void DeletePaving(PavingArea area)
    {
        if (area == null)
        {
            return;
        }
        PavingAreaController delArea = areas[HousePlanHelper.PlanInfo.Id][area.Id];
        foreach (var paving in areas[HousePlanHelper.PlanInfo.Id].Values)
        {
            // Areas on the same surface with a greater PavingHeight drop the deleted area from
            // their include set before it is removed.
            if (paving.Model != area && delArea.PavingHeight < paving.PavingHeight && delArea.Model.AttachId == paving.Model.AttachId)
            {
                paving.DeleteInclude(delArea);
            }
        }
        if (DataController.Instance.AreasParent.Find(area.Id) != null)
        {
            GameObject obj = DataController.Instance.AreasParent.Find(area.Id).gameObject;
            if (obj != null)
            {
                // Unity's Destroy is deferred until the end of the frame.
                UnityEngine.Object.Destroy(obj);
            }
        }
        if (DataController.Instance.AreaSidesParent.Find(area.Id) != null)
        {
            GameObject obj = DataController.Instance.AreaSidesParent.Find(area.Id).gameObject;
            if (obj != null)
            {
                UnityEngine.Object.Destroy(obj);
            }
        }
        if (DataController.Instance.AreaVertexsParent.Find(area.Id) != null)
        {
            GameObject obj = DataController.Instance.AreaVertexsParent.Find(area.Id).gameObject;
            if (obj != null)
            {
                UnityEngine.Object.Destroy(obj);
            }
        }
        foreach (var line in area.Lines)
        {
            Singleton<LineSegManager>.Instance.DeletePavingLine(line);
        }
        foreach (var vertex in area.Vertexs)
        {
            Singleton<PavingVertexManager>.Instance.DeletePavingVertex(vertex);
        }
        HousePlanHelper.RemovePavingArea(area);
        areas[HousePlanHelper.PlanInfo.Id].Remove(area.Id);
        // After a normal area is removed, the first wave area attached to it is deleted too. The
        // break is needed because the recursive call removes an entry from the dictionary being
        // enumerated, and continuing would throw InvalidOperationException.
        if (!PavingGenerator.IfWave(area.PavingWay))
        { //防止删除尺寸计算区域 还要删除计算的子区域
            foreach (var areaSet in areas[HousePlanHelper.PlanInfo.Id].Values)
            {
                if (PavingGenerator.IfWave(areaSet.Model.PavingWay) && areaSet.Model.AttachId == area.Id)
                {
                    DeletePaving(areaSet.Model);
                    break;
                }
            }
        }
    }

    public void InstantiatePaving(PavingArea pavingArea)
    {
        PavingArea areaIdex;
        // A wave area resolves to its parent area and then to the base area of the parent's
        // surface; any other area resolves to the first area on its own surface, which may be
        // itself.
        if (PavingGenerator.IfWave(pavingArea.PavingWay))
        {
            areaIdex = HousePlanHelper.Plan.PavingAreas.Find(a => a.Id == pavingArea.AttachId);
            areaIdex = HousePlanHelper.Plan.PavingAreas.Find(a => a.AttachId == areaIdex.AttachId);
        }
        else
        {
            areaIdex = HousePlanHelper.Plan.PavingAreas.Find(a => a.AttachId == pavingArea.AttachId);
        }
        // The generator state comes from the base area's angle. Non-zero Y or Z means wall, unless
        // Z is -180, which means ceiling; otherwise it is floor.
        if (areaIdex.AngleToAttach.Y != 0 || areaIdex.AngleToAttach.Z != 0)
        {
            if (areaIdex.AngleToAttach.Z == -180)
            {
                PavingGenerator.State = AreaState.ceiling;
            }
            else
            {
                PavingGenerator.State = AreaState.wall;
            }
        }
        else
        {
            PavingGenerator.State = AreaState.floor;
        }

        // An area whose object already exists under AreasParent is skipped, though the state set
        // above still takes effect.
        if (DataController.Instance.AreasParent.Find(pavingArea.Id) != null)
        {
            return;
        }
        GameObject paving = new GameObject(pavingArea.Id, typeof(MeshFilter), typeof(MeshRenderer));
        paving.transform.parent = DataController.Instance.AreasParent;
        if (pavingArea.Bricks.Count > 0)
        {
            paving.SetActive(false);
        }
        areas[HousePlanHelper.PlanInfo.Id].Add(pavingArea.Id, new PavingAreaController(pavingArea, paving));
        if (!PavingGenerator.IfWave(pavingArea.PavingWay))
        {
            Singleton<PavingVertexManager>.Instance.CreateVertex(pavingArea.Vertexs, paving);
            Singleton<LineSegManager>.Instance.CreateLineSeg(pavingArea.Lines, paving);
        }
        // There is one slot per brick, filled by its position in Bricks when its asset arrives, so
        // textures keep brick order however the loads complete.
        Texture[] tex = new Texture[pavingArea.Bricks.Count];
        Texture[] mapTex = new Texture[pavingArea.Bricks.Count];
        Vector2[] effect = new Vector2[pavingArea.Bricks.Count];

        int index = 0;
        // An area with no bricks gets a disabled renderer and never calls Paving.
        if (pavingArea.Bricks.Count == 0)
        {
            paving.GetComponent<MeshRenderer>().enabled = false;
        }
        else if (PavingWayType.WaterKnifes.Contains(pavingArea.PavingWay))
        {
            foreach (Brick brick in pavingArea.Bricks)
            {
                MaterialControl.LoadAsset(HousePlanHelper.Plan.Id, pavingArea.Id, brick, (assetObject) =>
                {
                    var mat = (Material)assetObject;
                    if (mat != null && mat.mainTexture != null)
                    {
                        var attchement = pavingArea.Bricks.IndexOf(brick);
                        tex[attchement] = mat.mainTexture;
                        mapTex[attchement] = mat.GetTexture("_BumpMap");
                        // The specular shader has no _Metallic property, so a fixed metallic value
                        // of 0.5 is used with its glossiness.
                        if (mat.shader.name == "Standard (Specular setup)")
                        {
                            effect[attchement] = new Vector2(0.5f, mat.GetFloat("_Glossiness"));
                        }
                        else
                        {
                            effect[attchement] = new Vector2(mat.GetFloat("_Metallic"), mat.GetFloat("_Glossiness"));
                        }
                        // index counts successful loads only. Paving runs once every brick has
                        // produced a texture; if any load yields no material or texture, the count
                        // never reaches Bricks.Count and Paving is not called.
                        index++;
                    }
                    if (index == pavingArea.Bricks.Count)
                    {
                        Texture baseTex;
                        // Water-knife pavings also need the base map, and Paving is called from
                        // the loader's callback once that texture has arrived.
                        baseTex = textureLoader[ConfigHelper.WebConfig.PicturePath + pavingArea.BaseMap,(tex1)=> {
                            baseTex = tex1;
                            areas[HousePlanHelper.PlanInfo.Id][pavingArea.Id].Paving(pavingArea.PavingWay, new List<Texture>(tex), new List<Vector2>(effect), new List<Texture>(mapTex), baseTex);
                        }];
                    }
                });
            }
        }
        else
        {
            foreach (Brick brick in pavingArea.Bricks)
            {
                MaterialControl.LoadAsset(HousePlanHelper.Plan.Id, pavingArea.Id, brick, (assetObject) =>
                {
                    var mat = (Material)assetObject;
                    if (mat != null && mat.mainTexture != null)
                    {
                        var attchement = pavingArea.Bricks.IndexOf(brick);
                        tex[attchement] = mat.mainTexture;
                        mapTex[attchement] = mat.GetTexture("_BumpMap");
                        if (mat.shader.name == "Standard (Specular setup)")
                        {
                            effect[attchement] = new Vector2(0.5f, mat.GetFloat("_Glossiness"));
                        }
                        else
                        {
                            effect[attchement] = new Vector2(mat.GetFloat("_Metallic"), mat.GetFloat("_Glossiness"));
                        }
                        index++;
                    }
                    if (index == pavingArea.Bricks.Count)
                    {
                        areas[HousePlanHelper.PlanInfo.Id][pavingArea.Id].Paving(pavingArea.PavingWay, new List<Texture>(tex), new List<Vector2>(effect), new List<Texture>(mapTex), null);
                    }
                });
            }
        }
        // The base area's object must already exist under AreasParent, or GetComponent on the null
        // result throws. Its bounds centre is the pivot for rotating this area onto its surface.
        Transform areaParent = DataController.Instance.AreasParent.Find(areaIdex.Id);
        List<PavingArea> rotateAreas = new List<PavingArea>() { pavingArea };
        Vector3 parentCenterPoint = areaParent.GetComponent<MeshRenderer>().bounds.center;
        Singleton<PavingGenerator>.Instance.RotateWallArea(rotateAreas, false, parentCenterPoint);
        if (PavingGenerator.IfWave(pavingArea.PavingWay))
        {
            // Wave areas have their child BoxColliders disabled. For other areas, paving must
            // already carry a MeshCollider by this point, since GetComponent returns null
            // otherwise.
            var boxColls = paving.GetComponentsInChildren<BoxCollider>();
            foreach (var boxColl in boxColls)
            {
                boxColl.enabled = false;
            }
        }
        else
        {
            paving.GetComponent<MeshCollider>().enabled = false;
        }
    }
}
