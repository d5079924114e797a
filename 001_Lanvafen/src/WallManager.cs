/*
 * Keeps the 2D wall objects of the current house plan in step with the plan data, and records add,
 * delete and modify actions as undo/redo steps. All lookup tables are keyed first by
 * HousePlanHelper.PlanInfo.Id and then by wall id. Creating a wall adds it to the plan data, makes
 * sure its vertices exist, and then builds its scene object and WallController. Deleting a wall
 * undoes those steps and removes each end vertex that no remaining wall uses. Two marker
 * transforms, A and B, can be shown at a wall's end points and follow that wall while its id is
 * the current target.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class WallManager : Singleton<WallManager>
{
    /// <summary>
    /// Wall controllers per plan id, then per wall id. Init creates only the outer dictionary, so
    /// an entry for the current plan id must exist before any method here indexes it, or the
    /// indexer throws KeyNotFoundException.
    /// </summary>
    public Dictionary<string, Dictionary<string, WallController>> walls;
    /// <summary>
    /// Wall surface controllers per plan id. InstantiateWallSurfaces keys them by wall id, while
    /// DeleteWall and GetDeleteDepend look them up by WallFaceId.
    /// </summary>
    public Dictionary<string, Dictionary<string, WallSurfacesController>> wallSurfaces;
    public Dictionary<string, Dictionary<string, List<Wall>>> changeWallSurfaces;
    /// <summary>
    /// Marker instances created once in Init and reused by ShowAB, UpdateAB and CloseAB.
    /// </summary>
    public Transform A;
    public Transform B;
    private GameObject chicun;
    public Material wallMat;
    /// <summary>
    /// Id passed to the last ShowAB call that placed a marker; UpdateAB moves the markers only for
    /// this id.
    /// </summary>
    private string targetId;

    public WallManager()
    {
    }

    /// <summary>
    /// Loads the prefabs and the base material, then parents both markers under
    /// GlobalValue.PlanRoot, hides them and scales them to half size.
    /// </summary>
    protected override void Init()
    {
        chicun = Resources.Load<GameObject>("Line/Prefabs/chicun");
        wallMat = Resources.Load<Material>("Line/Materials/line");
        walls = new Dictionary<string, Dictionary<string, WallController>>();
        wallSurfaces = new Dictionary<string, Dictionary<string, WallSurfacesController>>();
        changeWallSurfaces = new Dictionary<string, Dictionary<string, List<Wall>>>();
        A = Object.Instantiate(Resources.Load<GameObject>("Line/Prefabs/A")).transform;
        B = Object.Instantiate(Resources.Load<GameObject>("Line/Prefabs/B")).transform;
        A.transform.parent = GlobalValue.PlanRoot;
        B.transform.parent = GlobalValue.PlanRoot;
        A.gameObject.SetActive(false);
        B.gameObject.SetActive(false);
        A.localScale = new Vector3(.5f, .5f, .5f);
        B.localScale = new Vector3(.5f, .5f, .5f);
    }

    /// <summary>
    /// Matches a wall in either direction, so a query from (3,0) to (0,0) finds a wall stored from
    /// (0,0) to (3,0). Unity's Vector2 == allows tiny float differences.
    /// </summary>
    public bool IsWall(Vector2 start, Vector2 end)
    {
        foreach (var elem in walls[HousePlanHelper.PlanInfo.Id])
        {
            Vector2 s = elem.Value.StartData;
            Vector2 e = elem.Value.EndData;
            if ((s == start && e == end) || (s == end && e == start))
                return true;
        }

        return false;
    }

    public void CloseAB()
    {
        A.gameObject.SetActive(false);
        B.gameObject.SetActive(false);
    }
    /// <summary>
    /// GlobalValue.initVec3 marks a point as absent, which hides that marker and clears targetId. A
    /// shown marker is shifted by -0.6 on z, so A = (1,2,0) is placed at (1,2,-0.6).
    /// </summary>
    public void ShowAB(string id, Vector3 A, Vector3 B)
    {
        if (A != GlobalValue.initVec3)
        {
            this.A.transform.position = A - new Vector3(0, 0, .6f);
            if (!this.A.gameObject.activeSelf)
                this.A.gameObject.SetActive(true);
            targetId = id;
        }
        else
        {
            this.A.gameObject.SetActive(false);
            targetId = null;
        }
        if (B != GlobalValue.initVec3)
        {
            this.B.transform.position = B - new Vector3(0, 0, .6f);
            if (!this.B.gameObject.activeSelf)
                this.B.gameObject.SetActive(true);
            targetId = id;
        }
        else
        {
            this.B.gameObject.SetActive(false);
            targetId = null;
        }
    }

    /// <summary>
    /// Only repositions the markers and does not change whether they are visible.
    /// </summary>
    public void UpdateAB(string id, Vector3 A, Vector3 B)
    {
        if (targetId == id)
        {
            this.A.transform.position = A - new Vector3(0, 0, .6f);
            this.B.transform.position = B - new Vector3(0, 0, .6f);
        }
    }

    /// <summary>
    /// Builds a Wall with a default width of 0.24 and the floor height, then uses the Wall
    /// overload.
    /// </summary>
    public void CreateWall(string id, Vertex start, Vertex end)
    {
        Singleton<VertexManager>.Instance.CreateVertex(start);
        Singleton<VertexManager>.Instance.CreateVertex(end);

        CreateWall(new Wall()
        {
            Id = id,
            StartId = start.Id,
            StartVertex = start,
            EndId = end.Id,
            EndVertex = end,
            Width = .24f,
            Height = HousePlanHelper.FloorHeight
        });
    }

    /// <summary>
    /// An id already in the plan makes this a no-op. Otherwise the plan data is updated first, then
    /// the vertices, then the scene object.
    /// </summary>
    public void CreateWall(Wall wall)
    {
        Wall wallCheck = HousePlanHelper.Plan.Walls.Find(w => w.Id == wall.Id);
        if (wallCheck != null)
            return;

        HousePlanHelper.AddWall(wall);

        Singleton<VertexManager>.Instance.CreateVertex(wall.StartVertex);
        Singleton<VertexManager>.Instance.CreateVertex(wall.EndVertex);

        InstantiateWall(wall);
    }

    public void InstantiateWall(Wall wall)
    {
        // The GameObject is named after the wall id and gets its own copy of wallMat, so a color
        // change on one wall does not affect the others.
        GameObject wallObj = new GameObject(wall.Id, typeof (MeshFilter), typeof (MeshRenderer), typeof (WallView));
        wallObj.transform.parent = Singleton<DataController>.Instance.WallsParent;
        wallObj.GetComponent<Renderer>().material = new Material(wallMat);
        GameObject chicun = Object.Instantiate(this.chicun, Vector3.zero, Quaternion.identity);

        chicun.transform.parent = wallObj.transform;
        chicun.transform.localScale = new Vector3(.2f, .2f, .2f);
        chicun.AddComponent<ChiCunController>();
        
        // Dictionary.Add throws ArgumentException if the wall id is already registered for this
        // plan.
        walls[HousePlanHelper.PlanInfo.Id].Add(wall.Id, new WallController(wall, wallObj, chicun));
    }

    public void InstantiateWallSurfaces(Wall wall)
    {
        // Clears the face id before the surface controller is built. The surface is then
        // registered under the wall id.
        wall.WallFaceId = string.Empty;
        GameObject wallSurfacesObj = new GameObject(wall.Id, typeof (MeshFilter));
        wallSurfacesObj.transform.parent = Singleton<DataController>.Instance.WallSurfacesParent;
        wallSurfaces[HousePlanHelper.PlanInfo.Id].Add(wall.Id, new WallSurfacesController(wall, wallSurfacesObj));
    }

    /// <summary>
    /// Both vertex ids and vertex references are replaced together before the surface mesh is
    /// refreshed. A surface entry keyed by wall.Id must exist.
    /// </summary>
    public void ChangeWallSurfaceV(Wall wall, Vertex newStart, Vertex newEnd)
    {
        wall.StartId = newStart.Id;
        wall.EndId = newEnd.Id;
        wall.StartVertex = newStart;
        wall.EndVertex = newEnd;

        wallSurfaces[HousePlanHelper.PlanInfo.Id][wall.Id].VertexUpdate();
    }
    /// <summary>
    /// 只有删除一堵墙
    /// </summary>
    /// <param name="wall"></param>
    public void DeleteWallOnly(Wall wall)
    {
        WallController wallController = null;
        if (Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].ContainsKey(wall.Id))
            wallController = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][wall.Id];

        if (wallController != null)
        {
            // If either end vertex is missing from the plan, the method returns before anything is
            // removed.
            Vertex start = HousePlanHelper.Plan.Vertexs.Find(v => v.Id == wall.StartId);
            Vertex end = HousePlanHelper.Plan.Vertexs.Find(v => v.Id == wall.EndId);

            if (null == start || null == end)
                return;

            // Only the Id is set on the Wall passed to RemoveWall.
            HousePlanHelper.RemoveWall(new Wall()
            {
                Id = wall.Id
            });
            Object.Destroy(wallController.Obj);
            walls[HousePlanHelper.PlanInfo.Id].Remove(wall.Id);

            // count works as a found flag. If no other wall starts or ends at this vertex, the
            // vertex is deleted. For example, deleting w1 (v1 to v2) while w2 runs from v2 to v3
            // removes v1 and keeps v2.
            int count = 0;
            for (int i = 0; i < HousePlanHelper.Plan.Walls.Count; i++)
            {
                Wall curWall = HousePlanHelper.Plan.Walls[i];
                if (curWall.Id == wall.Id)
                    continue;
                if (curWall.StartId == start.Id || curWall.EndId == start.Id)
                {
                    count++;
                    break;
                }
            }
            if (count == 0)
                Singleton<VertexManager>.Instance.DeleteVertex(start);

            count = 0;
            for (int i = 0; i < HousePlanHelper.Plan.Walls.Count; i++)
            {
                Wall curWall = HousePlanHelper.Plan.Walls[i];
                if (curWall.Id == wall.Id)
                    continue;
                if (curWall.StartId == end.Id || curWall.EndId == end.Id)
                {
                    count++;
                    break;
                }
            }
            if (count == 0)
                Singleton<VertexManager>.Instance.DeleteVertex(end);

            // Runs after the wall and any orphaned vertices are gone.
            Singleton<DataController>.Instance.UpdateData();
        }
    }

    /// <summary>
    /// Same as DeleteWallOnly, but it also destroys and unregisters the wall surface found under
    /// the wall's WallFaceId.
    /// </summary>
    public void DeleteWall(Wall wall)
    {
        WallController wallController = null;
        if (Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].ContainsKey(wall.Id))
            wallController = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][wall.Id];

        if (wallController != null)
        {
            Vertex start = HousePlanHelper.Plan.Vertexs.Find(v => v.Id == wall.StartId);
            Vertex end = HousePlanHelper.Plan.Vertexs.Find(v => v.Id == wall.EndId);

            if (null == start || null == end)
                return;

            if (wallSurfaces[HousePlanHelper.PlanInfo.Id].Count > 0 && wall.WallFaceId != null &&
                wallSurfaces[HousePlanHelper.PlanInfo.Id].ContainsKey(wall.WallFaceId))
            {
                WallSurfacesController wallSurfacesController =
                    wallSurfaces[HousePlanHelper.PlanInfo.Id][wall.WallFaceId];
                Object.Destroy(wallSurfacesController.Obj);
                wallSurfaces[HousePlanHelper.PlanInfo.Id].Remove(wall.WallFaceId);
            }

            HousePlanHelper.RemoveWall(new Wall()
            {
                Id = wall.Id
            });
            Object.Destroy(wallController.Obj);
            walls[HousePlanHelper.PlanInfo.Id].Remove(wall.Id);

            int count = 0;
            for (int i = 0; i < HousePlanHelper.Plan.Walls.Count; i++)
            {
                Wall curWall = HousePlanHelper.Plan.Walls[i];
                if (curWall.Id == wall.Id)
                    continue;
                if (curWall.StartId == start.Id || curWall.EndId == start.Id)
                {
                    count++;
                    break;
                }
            }
            if (count == 0)
                Singleton<VertexManager>.Instance.DeleteVertex(start);

            count = 0;
            for (int i = 0; i < HousePlanHelper.Plan.Walls.Count; i++)
            {
                Wall curWall = HousePlanHelper.Plan.Walls[i];
                if (curWall.Id == wall.Id)
                    continue;
                if (curWall.StartId == end.Id || curWall.EndId == end.Id)
                {
                    count++;
                    break;
                }
            }
            if (count == 0)
                Singleton<VertexManager>.Instance.DeleteVertex(end);

            Singleton<DataController>.Instance.UpdateData();
        }
    }

    /// <summary>
    /// Ids with no controller are ignored.
    /// </summary>
    public void Modify(Wall wall)
    {
        if (walls[HousePlanHelper.PlanInfo.Id].ContainsKey(wall.Id))
            walls[HousePlanHelper.PlanInfo.Id][wall.Id].Modify(wall);
    }

    /// <summary>
    /// Pairs a deleted wall with its doorways, goods and lights so an undo step can put them back.
    /// </summary>
    public class WallEx
    {
        public Wall model;
        public DeleteDepend deleteDepend;
        public WallEx()
        {
            deleteDepend = new DeleteDepend();
        }
    }

    /// <summary>
    /// The wall is created at once. In the step, the first delegate creates it again and calls
    /// DrawDone, and the second removes it with DeleteWall.
    /// </summary>
    public void ExecuteAdd(Wall wall)
    {
        CreateWall(wall);
        Step<Wall> step = new Step<Wall>(wall, (w) =>
        {
            CreateWall(w);
            Singleton<DataGenerator>.Instance.DrawDone();
        }, DeleteWall, true);
        HousePlanHelper.UndoRedo.AddStep(step);
        HousePlanHelper.Plan.Changed = true;
    }

    public void ExecuteDelete(Wall wall)
    {
        // While DataGenerator.loadBool is set, the endpoint lookup is skipped and the list stays
        // empty, so the plain-delete branch runs.
        List<Wall> toDeleteWalls = new List<Wall>();
        if (!Singleton<DataGenerator>.Instance.loadBool)
            toDeleteWalls = DataController.GetWall(new MyVector2<Vector2>(wall.StartVertex.Data, wall.EndVertex.Data));

        List<Room> involvedRooms = new List<Room>();
        if (toDeleteWalls.Count == 0)
        {
            // Dependents are collected and removed from the plan before DeleteWall runs, because
            // GetDeleteDepend reads the walls and wallSurfaces entries that DeleteWall removes.
            WallEx wallEx = new WallEx();
            wallEx.model = wall;
            GetDeleteDepend(wall.Id, wall.WallFaceId, ref wallEx.deleteDepend.doorways, ref wallEx.deleteDepend.goods, ref wallEx.deleteDepend.lights);
            wallEx.deleteDepend.RemoveFromPlan();
            DeleteWall(wall);
            Step<WallEx> step = new Step<WallEx>(wallEx, (w) =>
            {
                DeleteWall(w.model);
                wallEx.deleteDepend.RemoveFromPlan();
            }, (w) =>
            {
                CreateWall(w.model);
                wallEx.deleteDepend.AddToPlan();
                Singleton<DataGenerator>.Instance.DrawDone();
            }, true);
            HousePlanHelper.UndoRedo.AddStep(step);
        }
        else if(toDeleteWalls.Count == 1)
        {
            // With one matching wall, a room is deleted only when exactly one room contains that
            // wall; otherwise nothing happens.
            involvedRooms = HousePlanHelper.Plan.Rooms.FindAll(r => r.Walls.Contains(toDeleteWalls[0]));
            if (involvedRooms.Count == 1)
                Singleton<RoomManager>.Instance.ExecuteDelete(involvedRooms[0]);
        }
        else
        {
            // Rooms are gathered for the first two matching walls only. The merge runs only when
            // exactly two rooms are found in total.
            involvedRooms = HousePlanHelper.Plan.Rooms.FindAll(r => r.Walls.Contains(toDeleteWalls[0]));
            involvedRooms.AddRange(HousePlanHelper.Plan.Rooms.FindAll(r => r.Walls.Contains(toDeleteWalls[1])));
            if (involvedRooms.Count == 2)
                Singleton<DataGenerator>.Instance.MergeRooms(involvedRooms, toDeleteWalls);
        }
    }

    /// <summary>
    /// Modify is handed to the step along with the source and expected states; this method itself
    /// changes no wall.
    /// </summary>
    public void ExecuteModify(Wall source, Wall expect)
    {
        HousePlanHelper.UndoRedo.AddStep(new Step<Wall>(source, expect, Modify, true));
        HousePlanHelper.Plan.Changed = true;
    }
    
    /// <summary>
    /// Appends to the caller's lists and never clears them. An unknown wall id adds nothing. A null
    /// or unregistered face id adds only the doorways.
    /// </summary>
    public void GetDeleteDepend(string wallId, string wallFaceId, ref List<Doorway> doorways, ref List<Goods> goods, ref List<Lighting> lights)
    {
        if (!walls[HousePlanHelper.PlanInfo.Id].ContainsKey(wallId))
            return;

        WallController wallController = walls[HousePlanHelper.PlanInfo.Id][wallId];

        for (int d = 0; d < wallController.doorways.Count; d++)
            doorways.Add(wallController.doorways[d].Model);

        if (wallFaceId == null || !wallSurfaces[HousePlanHelper.PlanInfo.Id].ContainsKey(wallFaceId))
            return;

        // Walks the list backwards, so goods are appended in reverse plan order. A good is
        // included when its AttachId equals the face id.
        for (int d = HousePlanHelper.Plan.DecorateList.Count - 1; d >= 0; d--)
        {
            Goods good = HousePlanHelper.Plan.DecorateList[d];
            if (good.AttachId == wallFaceId)
            {
                goods.Add(good);
            }
        }

        // A light is collected when its Id equals the Id of any good in the list, including goods
        // the caller had already put there.
        for (int d = HousePlanHelper.Plan.Lights.Count - 1; d >= 0; d--)
        {
            Lighting light = HousePlanHelper.Plan.Lights[d];
            for (int i = 0; i < goods.Count; i++)
            {
                if (light.Id == goods[i].Id)
                {
                    lights.Add(light);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Unlike the face-id overload, this one has no ContainsKey guard, so an unregistered wall
    /// throws KeyNotFoundException. It also matches goods by wall.Id instead of a face id.
    /// </summary>
    public void GetDeleteDepend(Wall wall, ref List<Doorway> doorways, ref List<Goods> goods, ref List<Lighting> lights)
    {
        WallController wallController = walls[HousePlanHelper.PlanInfo.Id][wall.Id];

        for (int d = 0; d < wallController.doorways.Count; d++)
            doorways.Add(wallController.doorways[d].Model);

        for (int d = HousePlanHelper.Plan.DecorateList.Count - 1; d >= 0; d--)
        {
            Goods good = HousePlanHelper.Plan.DecorateList[d];
            if (good.AttachId == wall.Id)
            {
                goods.Add(good);
            }
        }

        for (int d = HousePlanHelper.Plan.Lights.Count - 1; d >= 0; d--)
        {
            Lighting light = HousePlanHelper.Plan.Lights[d];
            for (int i = 0; i < goods.Count; i++)
            {
                if (light.Id == goods[i].Id)
                {
                    lights.Add(light);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Holds a wall model together with a list of vertices.
    /// </summary>
    public class DragWall
    {
        public Wall model;
        public List<Vertex> vertex;
        public DragWall()
        {
            vertex = new List<Vertex>();
        }
    }

    #region Loader draw2d color

    /// <summary>
    /// When desColor equals GlobalValue.normal2DWallColor, walls of Type 1 get main2DWallColor,
    /// walls of Type 2 get low2DWallColor, and any other type gets desColor. For any other
    /// desColor, every wall gets desColor.
    /// </summary>
    public void ChagneWallColor(Color desColor)
    {
        foreach (var elem in walls[HousePlanHelper.PlanInfo.Id])
        {
            if (desColor == GlobalValue.normal2DWallColor)
            {
                int type = elem.Value.Model.Type;
                if (type == 1)
                {
                    elem.Value.CurColor = GlobalValue.main2DWallColor;
                    continue;
                }
                else if (type == 2)
                {
                    elem.Value.CurColor = GlobalValue.low2DWallColor;
                    continue;
                }
            }

            elem.Value.CurColor = desColor;
        }

    }
    #endregion
}
