/*
 * Builds and updates the geometry of one wall. VertexUpdate reads the wall's start and end points
 * from the plan and computes the offset outline Vert. ResetPoint copies outline corners into
 * wallVertArray slots 1, 2, 4 and 5 and records their source in vertDic, and CheckWallVertArray
 * orders those slots and writes the flat top mesh. CreateWallFace then extrudes the outline down
 * to y = 0 into four child meshes and triangulates the back and front faces together with the hole
 * polygons, rebuilding their colliders. Because CreateWallFace reads wallVertArray and MidVert3,
 * VertexUpdate must run first. SetLength moves the endpoints through DataController, and Select
 * opens or closes the editing view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using AdjustType = WallController.AdjustType;

public class WallSurfacesController : ISelect
{
    /// <summary>
    /// Wall data. Its StartId and EndId are resolved against HousePlanHelper.Plan on every read of
    /// StartData and EndData.
    /// </summary>
    public Wall Model;

    public GameObject Obj;

    /// <summary>
    /// Extra outlines triangulated into the front face (child 3); polygon_bk plays the same role
    /// for the back face (child 1).
    /// </summary>
    public List<Polygon> polygon_fr;
    public List<Polygon> polygon_bk;

    /// <summary>
    /// Copied from the front child's MyPlane at the end of CreateWallFace.
    /// </summary>
    public Vector3 normal;

    ChiCunController chicun;

    bool isMainWall = false;

    bool isLowWall = false;

    Color curColor;

    Mesh mesh;

    Material wallFaceMat;

    /// <summary>
    /// Set to 0 by ResetPoint when Vert[0] lies left of start→end, otherwise 1. It decides which
    /// pair of Vert corners goes into slots 1/2 and which into 4/5.
    /// </summary>
    int leftIndex = 0;

    /// <summary>
    /// 图形顶点列表(与左右两侧顶点列表有关联)
    /// </summary>
    public Vector3[] wallVertArray;

    /// <summary>
    /// 底部面顶点列表(用于反投影)
    /// </summary>
    Vector3[] downSideVertArray;

    /// <summary>
    /// Maps each side slot of wallVertArray (1, 2, 4, 5) to the index of the Vert corner it was
    /// copied from. -1 means unassigned, and UpdateWallVertArray uses the map to find the slot to
    /// overwrite.
    /// </summary>
    Dictionary<int, int> vertDic;

    /// <summary>
    /// A 5 mm shift perpendicular to the wall: (-0.005·sin θ, 0, 0.005·cos θ). For θ = 0 it is (0,
    /// 0, 0.005). It is added to the front face only in OldWall mode.
    /// </summary>
    Vector3 wallOffset;

    /// <summary>
    /// Child meshes in the order lf, bk, rt, fr, so index 1 is the back face and index 3 is the
    /// front face.
    /// </summary>
    MeshFilter[] wallBoundMesh;

    public bool selected;

    public bool errorSelected;

    /// <summary>
    /// Holds a PrepareEdgeAdjustLength result. Select resets it to null.
    /// </summary>
    List<Vertex> vertexMoves;

    public Vector2 StartData
    {
        get { return HousePlanHelper.Plan.GetVertexData(Model.StartId); }
    }

    public Vector2 EndData
    {
        get { return HousePlanHelper.Plan.GetVertexData(Model.EndId); }
    }

    public float WallWidth
    {
        get { return Model.Width; }
        // Clamps the width to [0.01, 0.4], so 0.5 becomes 0.4, and passes it to every doorway.
        // Only Vert is recomputed here; wallVertArray and the meshes keep their old corners until
        // VertexUpdate runs.
        set
        {
            Model.Width = value;

            Model.Width = Mathf.Clamp(Model.Width, 0.010f, 0.4f);

            for (int i = 0; i < doorways.Count; i++)
            {
                doorways[i].SetWidgetWidth(Model.Width);
            }

            if (mesh != null)
                Vert = MyMesh.LineVertices(StartData, EndData, Model.Height, Model.Width);
        }
    }

    /// <summary>
    /// The four outline corners from LineVertices. The code treats 0 and 2 as one long side and 1
    /// and 3 as the other.
    /// </summary>
    public Vector3[] Vert { get; private set; }

    public float Angle_360 { get; private set; }
    /// <summary>
    /// 墙线中点(XZ)
    /// </summary>
    public Vector2 MidVert2 { get; private set; }

    /// <summary>
    /// 墙线中点(XYZ)
    /// </summary>
    public Vector3 MidVert3 { get; private set; }

    public List<DoorwayController> doorways { get; private set; }

    /// <summary>
    /// Creates the top mesh before VertexUpdate, because CheckWallVertArray writes into it. vertDic
    /// starts with every side slot at -1. Each child gets its own material copy; the back face
    /// casts two-sided shadows, and the front face gets a MyPlane.
    /// </summary>
    public WallSurfacesController(Wall wall, GameObject view)
    {
        Model = wall;

        Obj = view;

        Obj.layer = GlobalValue.layerTo2D;

        wallFaceMat = UnityEngine.Resources.Load<Material>("Line/Materials/wall");

        mesh = new Mesh();

        Obj.GetComponent<MeshFilter>().mesh = mesh;

        mesh.name = "wall";

        doorways = new List<DoorwayController>();

        wallVertArray = new Vector3[6];

        downSideVertArray = new Vector3[6];

        vertDic = new Dictionary<int, int>()
        {
            {1, -1 },{2, -1 },{4, -1 },{5, -1 },
        };

        wallBoundMesh = new MeshFilter[4];

        string[] meshNames = { "lf", "bk", "rt", "fr" };

        for (int i = 0, length = wallBoundMesh.Length; i < length; i++)
        {
            GameObject go = new GameObject(meshNames[i], typeof(MeshRenderer), typeof(MeshFilter));

            go.layer = GlobalValue.layerToQM;

            go.transform.parent = Obj.transform;

            go.GetComponent<MeshRenderer>().material = new Material(wallFaceMat);

            wallBoundMesh[i] = go.GetComponent<MeshFilter>();

            wallBoundMesh[i].mesh = new Mesh();

            if (!HousePlanHelper.OldWall)
            {
                if (i == 1)
                {
                    go.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
                }
                // In the non-OldWall mode the front face starts inactive.
                if (i == 3)
                {
                    go.AddComponent<MyPlane>();
                    go.SetActive(false);
                }
            }
            else
            {
                if (i == 1)
                {
                    go.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
                }
                else if (i == 3)
                {
                    go.AddComponent<MyPlane>();
                }
            }
           
        } 
        
        polygon_fr = new List<Polygon>();

        polygon_bk = new List<Polygon>();

        // Fills wallVertArray and Vert and writes the top mesh; CreateWallFace is not called here.
        VertexUpdate();

        if (DataController.executeEditor)
            mesh = Obj.GetComponent<MeshFilter>().sharedMesh; //不做切割
        else
            mesh = Obj.GetComponent<MeshFilter>().mesh; //墙上挖门
    }

    /// <summary>
    /// Flips the face in the plan data, then rebuilds the outline and top mesh from the new data.
    /// </summary>
    public void Reverse()
    {
        HousePlanHelper.ReverseWallFace(Model.Id);
        VertexUpdate();
    }

    public void VertexUpdate()
    {
        Vector2 startData = StartData;
        Vector2 endData = EndData;

        // Provisional centre slots at the endpoints. CheckWallVertArray replaces them with side
        // midpoints unless the wall is shorter than 0.05.
        wallVertArray[0] = startData.Vec2ToVec3(Model.Height);
        wallVertArray[3] = endData.Vec2ToVec3(Model.Height);
        //左右两侧顶点列表
        Vert = MyMesh.LineVertices(startData, endData, Model.Height, Model.Width);

        MidVert2 = new Vector2((startData.x + endData.x) * 0.5f, (startData.y + endData.y) * 0.5f);

        MidVert3 = new Vector3(MidVert2.x, Model.Height, MidVert2.y);

        Model.Angle = MyMathf.GetDegree(startData, endData, Vector2.right);

        Angle_360 = MyMathf.GetDegree_360(startData, endData, Vector2.right);

        wallOffset = new Vector3(-0.005f * Mathf.Sin(Angle_360 * Mathf.Deg2Rad), 0, 0.005f * Mathf.Cos(Angle_360 * Mathf.Deg2Rad));

        // Passing true for both ends refreshes all four side slots and their vertDic entries.
        ResetPoint(true, true);

        CheckWallVertArray();
    }

    /// <summary>
    /// Overwrites the side slot whose source corner is nearest to p, on p's side of the line
    /// Vert[0]→Vert[2]. For example, a p left of that line and closer to Vert[2] gives index 2, and
    /// the slot mapped to 2 takes p. If no slot maps to that index, nothing changes. The mesh is
    /// not rewritten here.
    /// </summary>
    public void UpdateWallVertArray(Vector3 p)
    {
        // Walls of type 2 keep the point at wall height.
        if (Model.Type == 2)
        {
            p.y = Model.Height;
        }

        Line2D line = new Line2D(Vert[0].Vec3ToVec2(), Vert[2].Vec3ToVec2());

        int vertArrayIndex = -1;

        float distance01 = 0;
        float distance23 = 0;

        if (line.ClassifyPoint(p.Vec3ToVec2()) == PointClassification.LEFT_SIDE)
        {
            distance01 = Vector3.Distance(p, Vert[0]);

            distance23 = Vector3.Distance(p, Vert[2]);

            if (distance01 < distance23)
            {
                vertArrayIndex = 0;
            }
            else
            {
                vertArrayIndex = 2;
            }

            foreach (var item in vertDic)
            {
                if (item.Value == vertArrayIndex)
                {
                    wallVertArray[item.Key] = p;
                    break;
                }
            }
        }
        else
        {
            distance01 = Vector3.Distance(p, Vert[1]);

            distance23 = Vector3.Distance(p, Vert[3]);

            if (distance01 < distance23)
            {
                vertArrayIndex = 1;
            }
            else
            {
                vertArrayIndex = 3;
            }

            foreach (var item in vertDic)
            {
                if (item.Value == vertArrayIndex)
                {
                    wallVertArray[item.Key] = p;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// For each side, the corner nearer StartData goes to the start slot (1 or 5) and the farther
    /// corner to the end slot (2 or 4). The side found left by leftIndex fills slots 1 and 2. For
    /// example, with leftIndex 0 and left_start &lt; left_end, slot 1 = Vert[0] and slot 2 =
    /// Vert[2]. The flags let a caller refresh only the slots at one end.
    /// </summary>
    public void ResetPoint(bool updateStart, bool updateEnd)
    {
        leftIndex = 0;

        if (MyMathf.PointLeftSideLine(StartData, EndData, Vert[0].Vec3ToVec2()))
        {
            leftIndex = 0;
        }
        else
        {
            leftIndex = 1;
        }

        Vector2 orientation = StartData;

        float left_start = Vector2.Distance(orientation, Vert[0].Vec3ToVec2());

        float left_end = Vector2.Distance(orientation, Vert[2].Vec3ToVec2());

        float right_start = Vector2.Distance(orientation, Vert[1].Vec3ToVec2());

        float right_end = Vector2.Distance(orientation, Vert[3].Vec3ToVec2());

        if (leftIndex == 0)
        {
            if (left_start < left_end)
            {
                if (updateStart)
                {
                    wallVertArray[1] = Vert[0];
                    vertDic[1] = 0;
                }

                if (updateEnd)
                {
                    wallVertArray[2] = Vert[2];
                    vertDic[2] = 2;
                }
            }
            else
            {
                if (updateStart)
                {
                    wallVertArray[1] = Vert[2];
                    vertDic[1] = 2;
                }

                if (updateEnd)
                {
                    wallVertArray[2] = Vert[0];
                    vertDic[2] = 0;
                }
            }

            if (right_start < right_end)
            {
                if (updateEnd)
                {
                    wallVertArray[4] = Vert[3];
                    vertDic[4] = 3;
                }
                if (updateStart)
                {
                    wallVertArray[5] = Vert[1];
                    vertDic[5] = 1;
                }
            }
            else
            {
                if (updateEnd)
                {
                    wallVertArray[4] = Vert[1];
                    vertDic[4] = 1;
                }
                if (updateStart)
                {
                    wallVertArray[5] = Vert[3];
                    vertDic[5] = 3;
                }
            }
        }
        else
        {
            if (right_start < right_end)
            {
                if (updateStart)
                {
                    wallVertArray[1] = Vert[1];
                    vertDic[1] = 1;
                }

                if (updateEnd)
                {
                    wallVertArray[2] = Vert[3];
                    vertDic[2] = 3;
                }
            }
            else
            {
                if (updateStart)
                {
                    wallVertArray[1] = Vert[3];
                    vertDic[1] = 3;
                }

                if (updateEnd)
                {
                    wallVertArray[2] = Vert[1];
                    vertDic[2] = 1;
                }
            }

            if (left_start < left_end)
            {
                if (updateEnd)
                {
                    wallVertArray[4] = Vert[2];
                    vertDic[4] = 2;
                }

                if (updateStart)
                {
                    wallVertArray[5] = Vert[0];
                    vertDic[5] = 0;
                }
            }
            else
            {
                if (updateEnd)
                {
                    wallVertArray[4] = Vert[0];
                    vertDic[4] = 0;
                }

                if (updateStart)
                {
                    wallVertArray[5] = Vert[2];
                    vertDic[5] = 2;
                }
            }
        }
    }

    /// <summary>
    /// Returns early for walls shorter than 0.05, leaving the previous top mesh unchanged.
    /// Otherwise it swaps slots so that 1 and 2 lie left of start→end, and sets slots 0 and 3 to
    /// the midpoints of the start and end edges.
    /// </summary>
    public void CheckWallVertArray()
    {
        Vector2 startData = StartData;
        Vector2 endData = EndData;

        if (Vector2.Distance(startData, endData) < 0.05f)
        {
            return;
        }

        if (!MyMathf.PointLeftSideLine(startData, endData, wallVertArray[1].Vec3ToVec2()))
        {
            Vector3 v = wallVertArray[1];
            wallVertArray[1] = wallVertArray[5];
            wallVertArray[5] = v;
        }

        if (!MyMathf.PointLeftSideLine(startData, endData, wallVertArray[2].Vec3ToVec2()))
        {
            Vector3 v = wallVertArray[2];
            wallVertArray[2] = wallVertArray[4];
            wallVertArray[4] = v;
        }

        wallVertArray[0] = (wallVertArray[1] + wallVertArray[5]) / 2;

        wallVertArray[3] = (wallVertArray[2] + wallVertArray[4]) / 2;

        if (wallVertArray.Length == 6)
        {
            for (int i = 0; i < 6; i++)
            {
                // The bottom ring is the same outline at y = 0.
                downSideVertArray[i] = new Vector3(wallVertArray[i].x, 0, wallVertArray[i].z);
            }

            mesh.vertices = wallVertArray;
            mesh.uv = MyMesh.PloygonUV(wallVertArray);
            mesh.uv2 = mesh.uv;
            // A fan around slot 0: 0-1-2, 0-2-3, 0-3-4, 0-4-5.
            mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 5 };

            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
        }
    }

    /// <summary>
    /// Drops every hole outline, so the rebuilt back and front faces are solid.
    /// </summary>
    public void WallFaceReset()
    {
        polygon_bk.Clear();

        polygon_fr.Clear();

        CreateWallFace();
    }

    /// <summary>
    /// Empties the four side meshes but keeps their objects and colliders.
    /// </summary>
    public void WallFaceClear()
    {
        Mesh mesh = wallBoundMesh[0].mesh;
        mesh.Clear();

        mesh = wallBoundMesh[1].mesh;
        mesh.Clear();

        mesh = wallBoundMesh[2].mesh;
        mesh.Clear();

        mesh = wallBoundMesh[3].mesh;
        mesh.Clear();
    }

    /// <summary>
    /// Raises the top ring to the model height before building. Each face is a quad from a top edge
    /// down to its copy at y = 0: lf uses slots 5 and 1, bk uses 1 and 2, rt uses 2 and 4, fr uses
    /// 4 and 5.
    /// </summary>
    public void CreateWallFace()
    {
        for (int i = 0; i < 6; i++)
        {
            wallVertArray[i].y = Model.Height;

            downSideVertArray[i] = new Vector3(wallVertArray[i].x, 0, wallVertArray[i].z);
        }

        Mesh myMesh = wallBoundMesh[0].sharedMesh;

        myMesh.Clear();

        myMesh.vertices = new Vector3[] { wallVertArray[5], wallVertArray[1], downSideVertArray[1], downSideVertArray[5] };

        myMesh.uv = DelaunayHelper.PolygonUV(myMesh.vertices, MidVert3);

        myMesh.uv2 = myMesh.uv;

        myMesh.triangles = new int[] { 0, 2, 1, 0, 3, 2 };

        myMesh.RecalculateNormals();

        myMesh.RecalculateBounds();

        myMesh.UploadMeshData(false);

        myMesh = wallBoundMesh[1].sharedMesh;

        myMesh.Clear();

        List<Polygon> polygons_0 = new List<Polygon>();

        Vector3[] v = { wallVertArray[1], wallVertArray[2], downSideVertArray[2], downSideVertArray[1] };

        Polygon polygon = new Polygon(v);

        polygons_0.Add(polygon);

        if (polygon_bk != null && polygon_bk.Count > 0)
        {
            polygons_0.AddRange(polygon_bk);
        }

        // The triangle indices are applied to the concatenated vertex3 lists in polygons_0 order,
        // so the wall quad's vertices come first.
        var tri = Delaunay.Instance.CreateDelaunary(polygons_0, MidVert3);

        int[] triangles = tri.ToArray();

        // With no triangles the back mesh stays cleared, but its collider is still rebuilt.
        if (triangles != null && triangles.Length > 0)
        {
            List<Vector3> vertices_0 = new List<Vector3>();

            foreach (var item in polygons_0)
            {
                vertices_0.AddRange(item.vertex3);
            }

            myMesh.vertices = vertices_0.ToArray();

            myMesh.uv = DelaunayHelper.PolygonUV(myMesh.vertices, MidVert3);

            myMesh.uv2 = myMesh.uv;

            myMesh.triangles = triangles;

            myMesh.RecalculateNormals();

            myMesh.RecalculateBounds();

            myMesh.UploadMeshData(false);
        }

        UpdateCollider(wallBoundMesh[1].transform);

        myMesh = wallBoundMesh[2].sharedMesh;

        myMesh.Clear();

        myMesh.vertices = new Vector3[] { wallVertArray[2], wallVertArray[4], downSideVertArray[4], downSideVertArray[2] };

        myMesh.uv = DelaunayHelper.PolygonUV(myMesh.vertices, MidVert3);

        myMesh.uv2 = myMesh.uv;

        myMesh.triangles = new int[] { 0, 2, 1, 0, 3, 2 };

        myMesh.RecalculateNormals();

        myMesh.RecalculateBounds();

        myMesh.UploadMeshData(false);

        myMesh = wallBoundMesh[3].sharedMesh;

        myMesh.Clear();

        List<Polygon> polygons_1 = new List<Polygon>();

        Vector3[] v2 = null;

        CheckWallOffset(out v2);

        Polygon polygon2 = new Polygon(v2);

        polygons_1.Add(polygon2);

        if (polygon_fr != null && polygon_fr.Count > 0)
            polygons_1.AddRange(polygon_fr);

        var tri2 = Delaunay.Instance.CreateDelaunary(polygons_1, MidVert3);

        int[] triangles2 = tri2.ToArray();

        if (triangles2 != null && triangles2.Length > 0)
        {
            List<Vector3> vertices_1 = new List<Vector3>();

            foreach (var item in polygons_1)
            {
                vertices_1.AddRange(item.vertex3);
            }

            myMesh.vertices = vertices_1.ToArray();

            myMesh.uv = DelaunayHelper.PolygonUV(myMesh.vertices, MidVert3);

            myMesh.uv2 = myMesh.uv;

            myMesh.triangles = triangles2;

            myMesh.RecalculateNormals();

            myMesh.RecalculateBounds();

            // The front plane is taken from the first triangle of the front mesh.
            wallBoundMesh[3].GetComponent<MyPlane>().SetPlane(myMesh.vertices[myMesh.triangles[0]], myMesh.vertices[myMesh.triangles[1]], myMesh.vertices[myMesh.triangles[2]]);

            myMesh.UploadMeshData(false);
        }

        UpdateCollider(wallBoundMesh[3].transform);

        // If triangulation gave nothing, this reads the MyPlane normal as it was before this call.
        normal = wallBoundMesh[3].GetComponent<MyPlane>().normal;
    }

    /// <summary>
    /// Returns the front quad, shifted by wallOffset only in OldWall mode.
    /// </summary>
    void CheckWallOffset(out Vector3[] v)
    {
        if (HousePlanHelper.OldWall)
        {
            v = new Vector3[] { wallVertArray[4] + wallOffset, wallVertArray[5] + wallOffset, downSideVertArray[5] + wallOffset, downSideVertArray[4] + wallOffset };
        }
        else
        {
            v = new Vector3[] { wallVertArray[4], wallVertArray[5], downSideVertArray[5], downSideVertArray[4] };
        }
    }

    public void Wall3DEnabled(bool isActive)
    {       
        wallBoundMesh[0].gameObject.SetActive(isActive);

        wallBoundMesh[1].gameObject.SetActive(isActive);

        wallBoundMesh[2].gameObject.SetActive(isActive);

        wallBoundMesh[3].gameObject.SetActive(isActive);
    }

    /// <summary>
    /// When activating, replaces any BoxCollider on that child with a fresh one. Whatever the
    /// index, the front face's collider is then queued for Destroy, which takes effect later in the
    /// frame rather than at once.
    /// </summary>
    public void UnVisibleWallEnabled(bool isActive, int index)
    {
        wallBoundMesh[index].gameObject.SetActive(isActive);

        if (isActive)
        {
            if (wallBoundMesh[index].gameObject.GetComponent<BoxCollider>() != null)
                GameObject.DestroyImmediate(wallBoundMesh[index].gameObject.GetComponent<Collider>());

            wallBoundMesh[index].gameObject.AddComponent<BoxCollider>();
        }

        GameObject.Destroy(wallBoundMesh[3].gameObject.GetComponent<Collider>());
    }

    public bool PointInWall(Vector2 position)
    {
        // The corner order 0, 2, 3, 1 walks around the outline without crossing it.
        var v = new Vector2[]
        {
            Vert[0].Vec3ToVec2(), Vert[2].Vec3ToVec2(), Vert[3].Vec3ToVec2(), Vert[1].Vec3ToVec2()
        };

        return MyMathf.PointInPolygon(position, v);
    }
    public void AddWidget(DoorwayController widget)
    {
        // Adding the same controller twice has no effect.
        if (!doorways.Contains(widget))
        {
            doorways.Add(widget);
        }
    }

    /// <summary>
    /// Removes only the first doorway with that id; an unknown id leaves the list unchanged.
    /// </summary>
    public void RemoveWidget(string widgetId)
    {
        for (int i = 0; i < doorways.Count; i++)
        {
            if (doorways[i].Model.Id == widgetId)
            {
                doorways.RemoveAt(i);

                break;
            }
        }
    }

    /// <summary>
    /// Moves the start, the end, or both (half each) along the wall so its length becomes the
    /// clamped value. For example, start (0,0), end (-2,0), value 3 gives distance 1, angle 0 and
    /// isRightSide false; End then sets the end to (-3,0). The original endpoints are kept so that
    /// any wall found at those coordinates gets the same edit, with ids ordered to match.
    /// </summary>
    private void SetLength(float value, AdjustType type)
    {
        Vector2 orientation = StartData;

        Vector2 disposition = EndData;

        value = Mathf.Clamp(value, 0.1f, 100);

        float distance = value - Vector2.Distance(orientation, disposition);

        float b_x = disposition.x - orientation.x;

        float b_y = disposition.y - orientation.y;

        float angle = 0;

        if (b_x == 0)
        {
            angle = Mathf.PI / 2;
        }
        else
        {
            // Atan gives an angle in (-π/2, π/2), and the isRightSide sign flip makes the move
            // follow the start→end direction. A vertical wall uses π/2.
            angle = Mathf.Atan(b_y / b_x);
        }

        bool isRightSide = false;

        if (b_x > 0)
        {
            isRightSide = true;
        }
        else if (b_x == 0)
        {
            if (b_y > 0)
            {
                isRightSide = true;
            }
            else
            {
                isRightSide = false;
            }
        }
        else
        {
            isRightSide = false;
        }

        if (isRightSide)
        {
            switch (type)
            {
                case AdjustType.Start:
                    orientation -= new Vector2(distance * Mathf.Cos(angle), distance * Mathf.Sin(angle));
                    break;
                case AdjustType.End:
                    disposition += new Vector2(distance * Mathf.Cos(angle), distance * Mathf.Sin(angle));
                    break;
                case AdjustType.Both:
                    orientation -= new Vector2(distance * 0.5f * Mathf.Cos(angle), distance * 0.5f * Mathf.Sin(angle));
                    disposition += new Vector2(distance * 0.5f * Mathf.Cos(angle), distance * 0.5f * Mathf.Sin(angle));
                    break;
            }
        }
        else
        {
            switch (type)
            {
                case AdjustType.Start:
                    orientation += new Vector2(distance * Mathf.Cos(angle), distance * Mathf.Sin(angle));
                    break;
                case AdjustType.End:
                    disposition -= new Vector2(distance * Mathf.Cos(angle), distance * Mathf.Sin(angle));
                    break;
                case AdjustType.Both:
                    orientation += new Vector2(distance * 0.5f * Mathf.Cos(angle), distance * 0.5f * Mathf.Sin(angle));
                    disposition -= new Vector2(distance * 0.5f * Mathf.Cos(angle), distance * 0.5f * Mathf.Sin(angle));
                    break;
            }
        }

        var start = HousePlanHelper.Plan.GetVertexData(Model.StartId);
        var end = HousePlanHelper.Plan.GetVertexData(Model.EndId);

        var ls = DataController.Instance.PrepareEdgeAdjustLength(new[] { Model.StartId, Model.EndId });
        // Keeps an existing value; only an empty field takes this result.
        vertexMoves = vertexMoves ?? ls;
        DataController.Instance.EdgeAdjustLength(new[] { orientation, disposition });
        var walls = DataController.GetWall(new MyVector2<Vector2>(start, end));
        if (walls.Count > 0)
        {
            DataController.Instance.MoveInfoClear();

            if ((Vector2)walls[0].StartVertex.Data == start)
            {
                ls = DataController.Instance.PrepareEdgeAdjustLength(new[] { walls[0].StartId, walls[0].EndId });
            }
            else
            {
                ls = DataController.Instance.PrepareEdgeAdjustLength(new[] { walls[0].EndId, walls[0].StartId });
            }

            // Replaced by the result for the wall that matched the original coordinates.
            vertexMoves = ls;
            DataController.Instance.EdgeAdjustLength(new[] { (Vector2)orientation, (Vector2)disposition });
        }

        // Refreshes the vertex data and floor colliders, then clears the pending move info.
        DataGenerator.Instance.UpdateAllVertexList();
        DataController.Instance.UpdateCollider(DataController.Instance.FloorParent);
        DataController.Instance.MoveInfoClear();
    }

    /// <summary>
    /// Replaces the MeshCollider so that the new one is built from the mesh as it is now.
    /// </summary>
    void UpdateCollider(Transform trf)
    {
        GameObject.DestroyImmediate(trf.GetComponent<MeshCollider>());

        if (trf != null)
            trf.gameObject.AddComponent<MeshCollider>();
    }

    public void ShowAB()
    {
        // The marker endpoints are placed at a fixed height of 3.
        Vector3 start = StartData.Vec2ToVec3(3f);
        Vector3 end = EndData.Vec2ToVec3(3f);
        WallManager.Instance.ShowAB(Model.Id, start, end);
    }

    public void UpdateAB()
    {
        Vector3 start = StartData.Vec2ToVec3(3f);
        Vector3 end = EndData.Vec2ToVec3(3f);
        WallManager.Instance.UpdateAB(Model.Id, start, end);
    }

    /// <summary>
    /// Calls OnUnSelect on every other wall in the current plan's map.
    /// </summary>
    public static void SelectCheck(string id)
    {
        foreach (var item in WallManager.Instance.walls[HousePlanHelper.PlanInfo.Id])
        {
            if (item.Key != id)
            {
                item.Value.OnUnSelect();
            }
        }
    }

    public void Modify(Wall wall)
    {
    }

    /// <summary>
    /// Sends the wall's current endpoints through the prepare, apply and clear steps of the
    /// edge-adjust pipeline.
    /// </summary>
    private void RefreshMesh(Wall item)
    {
        var ls = DataController.Instance.PrepareEdgeAdjustLength(new[] { item.StartId, item.EndId });
        vertexMoves = ls;
        DataController.Instance.EdgeAdjustLength(new[] { (Vector2)item.StartVertex.Data, (Vector2)item.EndVertex.Data });
        DataController.Instance.MoveInfoClear();
    }

    public void UnSelect()
    {
    }

    /// <summary>
    /// A second call on a selected wall closes the view. Otherwise, unless copySetting is on, it
    /// clears vertexMoves, opens the view and unselects the other walls. The selected flag is not
    /// changed here.
    /// </summary>
    public void Select()
    {
        if (selected)
        {
            ViewHelper.Close();
        }
        else
        {
            if (GlobalValue.copySetting)
            {
                return;
            }

            vertexMoves = null;
            ViewHelper.Open(this, Model);
            SelectCheck(this.Model.Id);
        }
    }
}
