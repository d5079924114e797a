/*
 * Keeps one room's 3D mesh, floor mesh, wall links and name and area labels in step with its
 * model. The constructor and RoomControllerChange both rebuild the vertex arrays from the plan and
 * link the room's walls and wall faces from WallManager. They flip each wall whose inward probe
 * point isn't on its left, then call UpdateMesh. UpdateMesh triangulates the outline, with
 * collinear points removed, into both the room mesh and the floor mesh, and refreshes the area and
 * label position. Select toggles selection, clears other rooms through SelectCheck and raises
 * SelectRoom using a static last-selected id shared by every room.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using System;

/// <summary>
/// 房间数据模型，单个房间控制器:由房间的数据模型+一个view+两个面板ui组成
/// 主要功能：设置房间相关属性并实时变化。
/// 添加 删除 关联 
/// </summary>
public class RoomController : ISelect
{

    #region 字段
    public Room Model;  
    public GameObject Obj;

    RoomView view;   
    Text nameText;//show area name
    Text areaText;//show area

    /// <summary>
    /// Floor area set by CalArea. It is the polygon area of the walls' inner points, and Area
    /// exposes it.
    /// </summary>
    private float area;
    /// <summary>
    /// One slot per room vertex. Slot i holds the plan wall joining vertex i and vertex i+1, and
    /// stays null when no wall joins them.
    /// </summary>
    public WallController[] wallArray;
    public WallSurfacesController[] wallFaceArray;


    bool selected;
    bool errorSelected;
    /// <summary>
    /// Room outline in plan coordinates, in VertexIds order. UpdateMesh refreshes it from the plan.
    /// </summary>
    private Vector2[] vertex;
    private Vector3[] meshVertex;
    private Mesh mesh;
    RaycastHit hit;
    //鼠标左键按下，上一次点击鼠标的位置
    private Vector2 lastMouseDown;

    /// <summary>
    /// Found by name under GlobalValue.JZ the first time it is needed, then cached.
    /// </summary>
    private Transform floor;//地板
    private Mesh floorMesh;//地板Mesh

    private TextMesh textMesh;
    private TextMesh areaText2;//show floor area

    /// <summary>
    /// Shared by all RoomController instances. Select sends it as the previous id in the SelectRoom
    /// event.
    /// </summary>
    private static string lastSelectId = string.Empty;
    #endregion

    #region 构造函数
    public RoomController(Room room, GameObject view)
    {
        Model = room;
        Obj = view;
        this.view = Obj.GetComponent<RoomView>();
        //3D
        view.layer = GlobalValue.layerToDM;
        // Both arrays are sized to VertexIds.Count. UpdateMesh later writes vertex index by index,
        // so the counts must stay equal.
        vertex = new Vector2[Model.VertexIds.Count];
        meshVertex = new Vector3[Model.VertexIds.Count];
        for (int i = 0; i < Model.VertexIds.Count; i++)
        {
            vertex[i] = HousePlanHelper.Plan.GetVertexData(Model.VertexIds[i]);
            // Lifted to half the floor height. UpdateMesh replaces these points with ones at 1.45
            // when the outline has at least three points.
            meshVertex[i] = Helper.Vec2ToVec3(vertex[i], HousePlanHelper.FloorHeight * 0.5f);
        }

        // The default name is set before SetName copies Model.Name into the label.
        if (string.IsNullOrEmpty(room.Name))
        {
            Model.Name = "未命名";
        }
        mesh = new Mesh();
        view.GetComponent<MeshFilter>().mesh = mesh;
        // The walls must be linked before UpdateMesh, because CalArea inside it reads every
        // wallArray slot.
        SetWall();
        SetWallFace();
        // Labels are built only outside editor-execution mode, so nameText and areaText stay null
        // there.
        if (!DataController.executeEditor)
        {
            SetName();
        }
        UpdateMesh();
        // The room mesh is shown only when the background plane's renderer is enabled.
        if (GlobalValue.BgPlane.GetComponent<Renderer>().enabled)
        {
            view.GetComponent<MeshRenderer>().enabled = true;
        }
    }
    #endregion

    #region 属性
    public string RoomName
    {
        get { return Model.Name; }
        set
        {
            Model.Name = value;
            nameText.text = Model.Name;
        }
    }
    public Vector2[] Vertex
    {
        get { return vertex; }
    }
    public Vector2 NamePosition { get; set; }

    //获取面积
    public float Area
    {
        get { return area; }
    }
    #endregion

    #region 跟Model相关的方法
    //添加包含该房间所有顶点的线段ID
    public List<string> GetVertexFaces()
    {
        // Collects the distinct start and end vertex ids of the wall faces in first-seen order.
        // For example, faces A→B and B→C give [A, B, C].
        List<string> facesId = new List<string>();

        for (int i = 0, iMax = Model.WallSurfaces.Count; i < iMax; i++)
        {
            if (!facesId.Contains(Model.WallSurfaces[i].StartId))
            {
                facesId.Add(Model.WallSurfaces[i].StartId);
            }
            if (!facesId.Contains(Model.WallSurfaces[i].EndId))
            {
                facesId.Add(Model.WallSurfaces[i].EndId);
            }
        }
        return facesId;
    }

    //判断点是否在房间内
    public bool PointInRoom(Vector2 p)
    {
        return MyMathf.PointInPolygon(p, vertex);
    }

    //墙属于该房间则返回房间ID，否则返回空
    public string IsRoomWall(string wallId)
    {
        // Returns this room's id, not the wall's, so a caller can map a wall to the room that owns
        // it. An empty string means no match.
        for (int i = 0; i < wallArray.Length; i++)
        {
            if (wallArray[i].Model.Id == wallId)
            {
                return Model.Id;
            }
        }
        return string.Empty;
    }

    //墙面属于该房间则返回房间ID，否则返回空
    public string IsRoomWallSurface(string wallId)
    {
        for (int i = 0; i < wallFaceArray.Length; i++)
        {
            if (wallFaceArray[i].Model.Id == wallId)
            {
                return Model.Id;
            }
        }
        return string.Empty;
    }

    public void Modity(Room room)
    {
    }
    #endregion

    #region 3d相关操作
    /// <summary>
    /// 关键编辑操作改变RoomController上面的一系列字段
    /// </summary>
    public void RoomControllerChange()
    {
        // Same rebuild as the constructor but without the labels. Call it after the room's vertex
        // ids or positions change.
        vertex = new Vector2[Model.VertexIds.Count];
        meshVertex = new Vector3[Model.VertexIds.Count];
        for (int i = 0; i < Model.VertexIds.Count; i++)
        {
            vertex[i] = HousePlanHelper.Plan.GetVertexData(Model.VertexIds[i]);
            meshVertex[i] = Helper.Vec2ToVec3(vertex[i], HousePlanHelper.FloorHeight * 0.5f);
        }
        mesh = new Mesh();
        view.GetComponent<MeshFilter>().mesh = mesh;
        SetWall();
        SetWallFace();
        UpdateMesh();
    }

    /// <summary>
    /// 设置当前房间的墙面
    /// </summary>
    public void SetWall()
    {
        // Slot i pairs vertex i with vertex i+1 and wraps at the end. With 4 vertices, slot 3
        // pairs vertex 3 with vertex 0.
        wallArray = new WallController[vertex.Length];
        for (int i = 0; i < wallArray.Length; i++)
        {
            int k = (i + 1) % wallArray.Length;
            string a = Model.VertexIds[i];
            string b = Model.VertexIds[k];
            //通过遍历做墙的顶点和房间里的墙点之间的关系确定一个墙点开始
            foreach (Wall item in HousePlanHelper.Plan.Walls)
            {
                string WallVertexStart = item.StartId;
                string WallVertexEnd = item.EndId;
                // A wall matches in either direction. If several plan walls join the same pair,
                // the last one in the list wins.
                if (WallVertexStart == a && WallVertexEnd == b
                       || WallVertexEnd == a && WallVertexStart == b)
                {
                    wallArray[i] = WallManager.Instance.walls[HousePlanHelper.PlanInfo.Id][item.Id];
                    // Tags the wall's default decorations with this room's id.
                    DefaultDecorateManager.Instance.SetDefalutDecoratesRoomId(wallArray[i].Model.Id, Model.Id);
                }
            }
        }

        //调整墙的方向，确保房间内的墙朝向正确
        //情况1：开始点和结束点都不在房间内
        //解决方法：用开始点指向结束点，在中点法向量偏移一段距离后生成一个新的点，根据新的点触发事件调换开始点和结束点

        //情况2：开始点和结束点都在房间内
        //解决方法：随意取该线段中点和房间顶点数组中的任一点(反向模型已不是原先的模型)，若是点在中点和这个点中间，那这个地板是正确的，否则应该调换柜子
        foreach (WallController item in wallArray)
        {
            // The loop stops at the first unmatched slot, so walls after a gap keep their current
            // direction.
            if (item == null)
                break;
            Vector2 midVert = Vector2.zero;
            Vector2 direction = item.EndData - item.StartData;
            // The probe starts at the wall's midpoint and runs along (direction.y, MidVert.Y,
            // direction.x), and only its x and z are used. Ray normalizes its direction, so a
            // non-zero MidVert.Y makes the sideways step shorter than 0.12.
            Ray ray = new Ray(item.MidVert3, new Vector3(direction.y, Model.MidVert.Y, direction.x));
            Vector3 midVert3 = ray.GetPoint(0.12f);
            midVert = new Vector2(midVert3.x, midVert3.z);
            // If the probe falls outside the outline, the point the same distance on the opposite
            // side is used instead, and it isn't tested again.
            if (!MyMathf.PointInPolygon(midVert, vertex))//直接判断起点是否在房间顶点数组围成的空间内,若不在这个闭合的空间内，取开始点与结束点中的任一点，设置开始点与结束点交换
            {
                midVert3 = ray.GetPoint(-0.12f);
                midVert = new Vector2(midVert3.x, midVert3.z);
            }
            // Reversing the wall puts the chosen probe on the left of start→end.
            if (!MyMathf.PointLeftSideLine(item.StartData, item.EndData, midVert))
            {
                item.Reverse();
            }
        }
    }
    private void SetWallFace()
    {
        // Each face is looked up by id in the current plan's wall surfaces. An unknown id throws
        // from the dictionary indexer.
        wallFaceArray = new WallSurfacesController[Model.WallSurfaces.Count];
        for (int i = 0, iMax = wallFaceArray.Length; i < iMax; i++)
        {


            wallFaceArray[i] = WallManager.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][Model.WallSurfaces[i].Id];
            // Tags the face's default decorations with this room's id.
            DefaultDecorateManager.Instance.SetDefalutDecoratesRoomId(wallFaceArray[i].Model.Id, Model.Id);
        }
        //调整墙的方向，确保房间内的墙朝向正确
        //情况1：开始点和结束点都不在房间内
        //解决方法：用开始点指向结束点，在中点法向量偏移一段距离后生成一个新的点，根据新的点触发事件调换开始点和结束点

        //情况2：开始点和结束点都在房间内
        //解决方法：随意取该线段中点和房间顶点数组中的任一点(反向模型已不是原先的模型)，若是点在中点和这个点中间，那这个地板是正确的，否则应该调换柜子
        foreach (WallSurfacesController item in wallFaceArray)
        {
            if (item == null)
                break;
            Vector2 midVert = Vector2.zero;
            Vector2 direction = item.EndData - item.StartData;
            Ray ray = new Ray(item.MidVert3, new Vector3(direction.y, Model.MidVert.Y, direction.x));
            // Same orientation test as SetWall, but the probe is 0.25 from the face midpoint
            // instead of 0.12.
            Vector3 midVert3 = ray.GetPoint(0.25f);
            midVert = new Vector2(midVert3.x, midVert3.z);
            if (!MyMathf.PointInPolygon(midVert, vertex))//直接判断起点是否在房间顶点数组围成的空间内,若不在这个闭合的空间内，取开始点与结束点中的任一点，设置开始点与结束点交换
            {
                midVert3 = ray.GetPoint(-0.25f);
                midVert = new Vector2(midVert3.x, midVert3.z);
            }
            if (!MyMathf.PointLeftSideLine(item.StartData, item.EndData, midVert))
            {
                item.Reverse();
            }
        }
    }
    /// <summary>
    /// 隐藏当前房间内所有多余的侧面
    /// 要满足高度和宽度都相同
    /// </summary>
    public void HideSideFace()
    {
        //临时墙控制器
        List<WallSurfacesController> tempWallFace = new List<WallSurfacesController>();
        // The indexes in this list match Model.WallSurfaces, so the index lists built below can
        // address both.
        foreach (Wall wallSurfaces in Model.WallSurfaces)
        {
            tempWallFace.Add(WallManager.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][wallSurfaces.Id]);
        }

        List<int> indexList_1 = new List<int>();
        List<int> indexList_0 = new List<int>();

        float wallHeight, wallWidth;
        bool ifAllSameParam;
        // For each room vertex, collects the faces that start there (indexList_1) and end there
        // (indexList_0), and checks whether they share height and width.
        foreach (string vertexId in Model.VertexIds)
        {
            indexList_1.Clear();
            indexList_0.Clear();

            wallHeight = 0;
            wallWidth = 0;
            ifAllSameParam = true;

            for (int i = 0, iMax = Model.WallSurfaces.Count; i < iMax; i++)
            {
                if (Model.WallSurfaces[i].StartId == vertexId)
                {
                    // The first face met sets the reference height and width. A face of height 0
                    // leaves the reference unset, so the next face becomes the reference.
                    if (wallHeight == 0)
                    {
                        wallHeight = Model.WallSurfaces[i].Height;
                        wallWidth = Model.WallSurfaces[i].Width;
                    }
                    else
                    {
                        if (wallHeight != Model.WallSurfaces[i].Height)
                            ifAllSameParam = false; ;
                        if (wallWidth != Model.WallSurfaces[i].Width)
                        {
                            //两个相邻的线段一样宽但是方向不一样则保留这两条线段
                            if (indexList_0.Count < 1)
                            {
                                // With no ending face gathered yet, continue skips both adding
                                // this face to the list and checking its EndId.
                                continue;
                            }
                            else
                            {
                                // A differing width counts as a mismatch only when this face's
                                // angle is within 1 of the first ending face's angle.
                                if (Mathf.Abs(Model.WallSurfaces[indexList_0[0]].Angle - Model.WallSurfaces[i].Angle) < 1)
                                    ifAllSameParam = false;
                            }
                        }
                    }
                    // A differing height still adds the face, so it takes part in the hide or show
                    // step below.
                    indexList_1.Add(i);
                }
                if (Model.WallSurfaces[i].EndId == vertexId)
                {
                    if (wallHeight == 0)
                    {
                        wallHeight = Model.WallSurfaces[i].Height;
                        wallWidth = Model.WallSurfaces[i].Width;
                    }
                    else
                    {
                        if (wallHeight != Model.WallSurfaces[i].Height)
                            ifAllSameParam = false; ;
                        if (wallWidth != Model.WallSurfaces[i].Width)
                        {
                            //两个相邻的线段一样宽但是方向不一样则保留这两条线段
                            if (indexList_1.Count < 1)
                            {
                                // Mirrors the start case: with no starting face gathered yet, this
                                // face is left out of indexList_0.
                                continue;
                            }
                            else
                            {
                                if (Mathf.Abs(Model.WallSurfaces[indexList_1[0]].Angle - Model.WallSurfaces[i].Angle) < 1)
                                    ifAllSameParam = false;
                            }
                        }
                    }
                    indexList_0.Add(i);
                }
            }
            // On a mismatch, starting faces get UnVisibleWallEnabled(true, 0) and ending faces get
            // (true, 2). Otherwise both groups get false with the same indexes.
            if (!ifAllSameParam)
            {
                foreach (int index in indexList_1)
                {
                    tempWallFace[index].UnVisibleWallEnabled(true, 0);
                }
                foreach (int index in indexList_0)
                {
                    tempWallFace[index].UnVisibleWallEnabled(true, 2);
                }
            }
            else if(ifAllSameParam)
            {
                foreach (int index in indexList_1)
                {
                    tempWallFace[index].UnVisibleWallEnabled(false, 0);
                }
                foreach (int index in indexList_0)
                {
                    tempWallFace[index].UnVisibleWallEnabled(false, 2);
                }
            }
        }
    }

    public void ChangeFloorShader(bool is3DModel)
    {
        // In 3D model mode the floor receives shadows, and otherwise it doesn't. Nothing happens
        // until the floor has been found.
        if (is3DModel)
        {
            if (floor)
            {
                floor.GetComponent<MeshRenderer>().receiveShadows= true;
            }
        }
        else
        {
            if (floor)
            {
                floor.GetComponent<MeshRenderer>().receiveShadows = false;
            }
        }
    }

    /// <summary>
    /// 移动前准备，获取房间和地板的Mesh
    /// </summary>
    public List<Vertex> ParpaerMove()
    {
        // Caches the current room and floor meshes so a move can edit them. The next lines use
        // floor without a null check, so the floor object must exist by now.
        mesh = Obj.GetComponent<MeshFilter>().mesh;
        if (!floor && GlobalValue.JZ)
        {
            floor = GlobalValue.JZ.Find("Floor/floor_" + Model.Id);
        }
        floorMesh = floor.GetComponent<MeshFilter>().mesh;
        // Returns DataController.PrepareRectMove's result for this room's vertex ids and
        // positions.
        return DataController.Instance.PrepareRectMove(Model.VertexIds, vertex);
    }

    /// <summary>
    /// 更新房间和地板的Mesh
    /// </summary>
    public void UpdateMesh()
    {
        // The outline with collinear points removed. With fewer than three points both meshes are
        // left as they were.
        Vector2[] points = MeshVertexs();
        if (points.Length < 3)
            return;
        meshVertex = new Vector3[points.Length];
        for (int i = 0, iMax = points.Length; i < iMax; i++)
        {
            // The room mesh is built at height 1.45, while the floor copy below sits at 0.
            meshVertex[i] = Helper.Vec2ToVec3(points[i], 1.45f);
        }
        mesh = new Mesh();
        view.GetComponent<MeshFilter>().mesh = mesh;
        mesh.vertices = meshVertex;
        mesh.uv = MyMesh.PloygonUV(meshVertex);
        // uv2 reuses the planar uv.
        mesh.uv2 = mesh.uv;
        Vector2[] flatVertex = new Vector2[meshVertex.Length];
        for (int i = 0; i < flatVertex.Length; i++)
        {
            flatVertex[i] = Helper.Vec3ToVec2(meshVertex[i]);
        }
        // The outline is flattened back to 2D for triangulation. TrianglesOri then flips the
        // winding if the test triangle faces down.
        mesh.triangles = WELDAREX.Extand.MeshTriangles.Instance.AntiTrianglesList(flatVertex);
        mesh.triangles = TrianglesOri(meshVertex, mesh.triangles);
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        // CalArea runs before the label position updates and only writes areaText when a label
        // was built.
        CalArea();

        Vector2 size, minVert, maxVert;
        // Rereads the outline from the plan so MidVert, Size and the label follow moved vertices.
        for (int i = 0; i < Model.VertexIds.Count; i++)
        {
            vertex[i] = HousePlanHelper.Plan.GetVertexData(Model.VertexIds[i]);
        }
        Model.MidVert = MyMathf.CalMidVert(vertex, out size, out minVert, out maxVert);
        // The label is placed at DataManager's center of the largest area, which can differ from
        // the bounding-box midpoint MidVert.
        NamePosition = Helper.Vec3ToVec2(DataManager.GetMaxAreaCenter(Model.Id));
        Model.Size = size;
        // The label only moves when one exists. It sits at height 2.4 here and at 1 in SetName.
        if (nameText)
        {
            view.namePosition = Helper.Vec2ToVec3(NamePosition, 2.4f);
        }

        //地板
        if (!floor && GlobalValue.JZ)
        {
            // The floor object is named "Floor/floor_" plus the room id under GlobalValue.JZ.
            floor = GlobalValue.JZ.Find("Floor/floor_" + Model.Id);
        }
        // floorMesh is fetched once, and the floor starts without shadows until ChangeFloorShader
        // turns them on.
        if (floor && !floorMesh)
        {
            floorMesh = floor.GetComponent<MeshFilter>().mesh;
            floor.GetComponent<MeshRenderer>().receiveShadows = false;
        }
        if (floorMesh != null)
        {
            Vector3[] floorVertex = new Vector3[points.Length];
            for (int i = 0, iMax = points.Length; i < iMax; i++)
            {
                // The floor uses the same points at y = 0 and shares the room mesh's uv and
                // triangles, so the indexes line up.
                floorVertex[i] = new Vector3(points[i].x, 0, points[i].y);
            }
            floorMesh.Clear();
            floorMesh.vertices = floorVertex;
            floorMesh.uv = mesh.uv;
            floorMesh.triangles = mesh.triangles;
            floorMesh.RecalculateNormals();
            floorMesh.RecalculateBounds();
            // The collider must be refreshed after the vertices change, or clicks would hit the
            // old shape.
            UpdateFloorCollider();
        }
    }

    /// <summary>
    /// 确保三角形朝上，否则反转三角形顺序
    /// </summary>
    private int[] TrianglesOri(Vector3[] vectors, int[] triangles)
    {
        Vector3 p0 = vectors[triangles[0]];
        Vector3 p1 = vectors[triangles[1]];
        Vector3 p2 = vectors[triangles[2]];
        for (int i = 0; i < triangles.Length / 3; i++)
        {
            p0 = vectors[triangles[i * 3]];
            p1 = vectors[triangles[i * 3 + 1]];
            p2 = vectors[triangles[i * 3 + 2]];
            if (p0.x == p1.x && p0.x == p2.x || p0.y == p1.y && p0.y == p2.y)
                continue;
            break;
        }
        // The normal is the negated cross product of side1 = p0 − p1 and side2 = p2 − p1. For
        // example, p0 = (0,0,0), p1 = (1,0,0) and p2 = (0,0,1) give a cross product of (0,1,0), so
        // the negated y is −1 and the winding is reversed.
        Vector3 side1 = p0 - p1;
        Vector3 side2 = p2 - p1;
        if ((-Vector3.Cross(side1, side2)).y < 0)
        {
            // Reversing the whole index list flips every triangle's winding. For example, [0,1,2,
            // 0,2,3] becomes [3,2,0, 2,1,0].
            int[] reversed = new int[triangles.Length];
            for (int i = 0; i < triangles.Length; i++)
            {
                reversed[i] = triangles[triangles.Length - i - 1];
            }
            return reversed;
        }
        return triangles;
    }

    /// <summary>
    /// 获取房间Mesh顶点，去掉共线的点
    /// </summary>
    public Vector2[] MeshVertexs()
    {
        // Walks the outline with previous, current and next points, wrapping at both ends, and
        // keeps current only if it doesn't lie on the segment from previous to next.
        List<Vector2> points = new List<Vector2>();
        int count = Model.VertexIds.Count;
        Vector2 current = HousePlanHelper.Plan.GetVertexData(Model.VertexIds[0]);
        Vector2 previous = HousePlanHelper.Plan.GetVertexData(Model.VertexIds[count - 1]);
        Vector2 next = new Vector2();
        for (int i = 0; i < count; i++)
        {
            next = HousePlanHelper.Plan.GetVertexData(Model.VertexIds[(i + 1) % count]);
            // If any of the three points lies on the segment formed by the other two, current
            // becomes the midpoint of previous and next before the keep test.
            if (MyMathf.PointInLineSegment(previous, next, current) || MyMathf.PointInLineSegment(previous, current, next) || MyMathf.PointInLineSegment(next, current, previous))
            {
                current = (previous + next) * 0.5f;
            }
            if (!MyMathf.PointInLineSegment(previous, next, current))
            {
                points.Add(current);
            }
            // previous takes the possibly moved current, so the next step tests against that
            // point.
            previous = current;
            current = next;
        }
        return points.ToArray();
    }

    private void UpdateFloorCollider()
    {
        // Does nothing until floorMesh exists. Otherwise it points the floor's MeshCollider at it
        // and adds a collider if the floor has none.
        if (floorMesh)
        {
            if (floor == null)
            {
                floor = GlobalValue.JZ.Find("Floor/floor_" + Model.Id);
            }
            MeshCollider collider = floor.GetComponent<MeshCollider>();
            if (!collider)
            {
                collider = floor.gameObject.AddComponent<MeshCollider>();
            }
            collider.sharedMesh = floorMesh;
        }
    }
    #endregion

    #region 面积
    private void CalArea(Vector2[] V)
    {
        // The polygon area of V, then reduced by InsideSpace.
        area = MyMathf.Ploygon_Area(V);
        InsideSpace();
        Debug.Log(area);
    }

    public void CalArea()
    {
        List<Vector2> points = new List<Vector2>();
        foreach (WallController wall in wallArray)
        {
            // Uses the point at index 1 of each wall's wallVertArray as the outline, so every
            // wallArray slot must hold a wall.
            points.Add(Helper.Vec3ToVec2(wall.wallVertArray[1]));
        }
        area = MyMathf.Ploygon_Area(points.ToArray());
        if (areaText)
        {
            // Two decimals plus m². For example, 12.3456 is shown as "12.35m²".
            areaText.text = area.ToString("F2") + "m²";
        }
    }

    //减去墙体占用的面积
    private void InsideSpace()
    {
        foreach (WallController wall in wallArray)
        {
            // Subtracts half of width × length for each wall, each rounded to two decimals first.
            // For example, width 0.24 and length 4.00 remove 0.48.
            area -= float.Parse(wall.WallWidth.ToString("F2")) * float.Parse(wall.GetWallLength().ToString("F2")) * 0.5f;
        }
        areaText.text = area.ToString("F2") + "m²";
    }
    #endregion


    #region 2D相关操作
    //设置房间名称、面积显示
    private void SetName()
    {
        // Clones the manager's name template under NameParent. The area label is the clone's first
        // child.
        nameText = GameObject.Instantiate(Singleton<RoomManager>.Instance.roomNamtTemplate.gameObject).GetComponent<Text>();
        nameText.transform.SetParent(DataController.Instance.NameParent, false);
        nameText.text = Model.Name;

        nameText.gameObject.SetActive(true);

        
        areaText = nameText.transform.GetChild(0).GetComponent<Text>();
        

        //设置名称、面积位置
        view.nameText = nameText;
        // NamePosition still holds its default here. UpdateMesh sets the real position right after
        // this runs from the constructor.
        view.namePosition = Helper.Vec2ToVec3(NamePosition, 1f);
        //默认二维名称可见
        view.showCamera = Camera.main;
    }
    /// <summary>
    /// 设置3D相机时调用
    /// </summary>
    public void Set3DCamera()
    {
        //如果看不到，则隐藏所有房间名称以提高查看的效率
        if (!CameraControl.Instance.transform.Find("NavigationView").gameObject.activeSelf)
        {
            SetNullCamera();
            return;
        }
        //设置3D名称渲染phone为导航相机
        view.showCamera = CameraControl.Instance.NavViewCamera;
        // Labels shrink to 0.6 in 3D, and Set2DCamera restores them to 1.
        nameText.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
    }
    /// <summary>
    /// 设置2D相机时调用
    /// </summary>
    public void Set2DCamera()
    {
        //设置2D名称渲染为Main
        view.showCamera = CameraControl.Instance.GetCamera(CameraView.LayoutView);
        nameText.transform.localScale = new Vector3(1, 1, 1);
    }
    /// <summary>
    /// 不渲染名称
    /// </summary>
    public void SetNullCamera()
    {
        //设置渲染为空，即隐藏名称
        view.showCamera = null;
        view.HideName();
    }
    #endregion

    #region 选择相关操作
    private void OnSelect()
    {
        for (int i = 0; i < wallArray.Length; i++)
        {
            // A wall slot with no selectObj makes the room delete itself and return, and selected
            // stays false.
            if (wallArray[i].selectObj == null)
            {
                RoomManager.Instance.DeleteRoom(Model);
                return;
            }
            wallArray[i].OnSelect();
        }
        selected = true;
    }

    private void OnUnSelect()
    {
        for (int i = 0; i < wallArray.Length; i++)
        {
            wallArray[i].OnUnSelect();
        }
        selected = false;
        // The menu's current room is cleared only when it points at this room.
        if (DecorateMenuModel.curSelectRoomId == Model.Id)
        {
            DecorateMenuModel.curSelectRoomId = string.Empty;
        }
    }

    //取消其他房间的选中
    public static void SelectCheck(string id)
    {
        // Unselects every other room in the current plan. An empty id unselects all of them, which
        // is how Close works.
        foreach (KeyValuePair<string, RoomController> item in RoomManager.Instance.rooms[HousePlanHelper.PlanInfo.Id])
        {
            if (item.Key != id)
            {
                item.Value.OnUnSelect();
            }
        }
    }

    [ActionName("Name")]
    public void Name(string value)
    {
        // Renames the label, updates the default decoration of the room and of each wall face by
        // name, then marks the plan as modified.
        RoomName = value;
        DefaultDecorateManager.Instance.UpdateDefaultRoomDecorate(Model.Id, DefaultDecorateManager.Instance.GetRoomName(value));
        foreach (Wall wallSurface in Model.WallSurfaces)
        {
            DefaultDecorateManager.Instance.UpdateDefaultRoomDecorate(wallSurface.Id, DefaultDecorateManager.Instance.GetWallName(value));
        }
        HousePlanHelper.PlanInfo.Modified = true;
        HousePlanHelper.Plan.Changed = true;
    }

    [ActionName("Delete")]
    public void Delete()
    {
        // Deleting is ignored while a line drag is in progress.
        if (LineDraw.draging)
            return;
        ViewHelper.Close();
        RoomManager.Instance.ExecuteDelete(Model);
    }

    [ActionName("Close")]
    public void Close()
    {
        SelectCheck(string.Empty);
    }

    public void UnSelect()
    {
        OnUnSelect();
    }

    public void Select(bool select)
    {
        // Select() toggles, so it is called only when the current state differs from the requested
        // one.
        if (select)
        {
            if (!selected)
                Select();
        }
        else if (selected)
        {
            Select();
        }
    }

    public void Select()
    {
        // The floor collider is refreshed on both select and unselect.
        UpdateFloorCollider();
        if (selected)
        {
            if (CameraControl.Instance.CurrentView == CameraView.LayoutView)
            {
                ViewHelper.Close();
            }
            OnUnSelect();
            // The event carries (previous id, new id). Unselecting sends the last id and an empty
            // string.
            EventDispatcher.TriggerEvent<string, string>(MyEventType.SelectRoom, lastSelectId, string.Empty);
            lastSelectId = string.Empty;
        }
        else
        {
            // A room that is no longer registered in the current plan can't be selected.
            if (!RoomManager.Instance.rooms[HousePlanHelper.PlanInfo.Id].ContainsKey(Model.Id))
                return;
            if (CameraControl.Instance.CurrentView == CameraView.LayoutView)
            {
                ViewHelper.Open(this, new object[] { Model });
            }
            // Other rooms are cleared before this one highlights its walls. If OnSelect deletes
            // the room instead, the event still fires and lastSelectId is still set.
            SelectCheck(Model.Id);
            OnSelect();
            EventDispatcher.TriggerEvent<string, string>(MyEventType.SelectRoom, lastSelectId, Model.Id);
            lastSelectId = Model.Id;
        }
    }
    #endregion
}
