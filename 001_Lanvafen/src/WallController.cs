/*
 * Builds and keeps up to date the flat plan outline and the 3D face meshes of one wall, and
 * handles its selection and property edits. The constructor creates the plan mesh, a hidden
 * selection overlay and four child face objects, then runs VertexUpdate. VertexUpdate reads the
 * live endpoint positions from the plan and builds the corner set Vert. ResetPoint maps those
 * corners into the six-slot outline wallVertArray, and CheckWallVertArray rebuilds the plan mesh
 * and collider from it. CreateWallFace turns the outline and the hole lists into face meshes.
 * Edits to type, thickness, length and height go through DataController, and Close compares a JSON
 * snapshot taken in Select to record a modify operation or an undo step.
 */
using UnityEngine;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using MJLitJson;
using UnityEngine.Rendering;
using DG.Tweening;

/// <summary>
/// Implements ISelect so the selection system can drive it through Select and UnSelect; each
/// instance wraps one Wall model and the scene object that draws it.
/// </summary>
public class WallController : ISelect
{
    /// <summary>
    /// Chooses which endpoint SetLength moves. Length maps the numeric values 1 and 2 to Start and
    /// End, and maps every other value to Both.
    /// </summary>
    public enum AdjustType
    {
        Both,
        Start,
        End
    }

    /// <summary>
    /// Openings hosted on this wall. AddWidget keeps the list free of duplicates, WallWidth pushes
    /// its width to each entry, and VertexUpdate asks each entry to recalculate its position.
    /// </summary>
    public List<DoorwayController> doorways { get; private set; }

    public Wall Model;

    public GameObject Obj;

    /// <summary>
    /// Hole outlines that CreateWallFace triangulates together with the face outline: polygon_fr
    /// holes go into face 3 and polygon_bk holes go into face 1. WallFaceReset empties both lists.
    /// </summary>
    public List<Polygon> polygon_fr;
    public List<Polygon> polygon_bk;
    /// <summary>
    /// Copied from the MyPlane on face 3 at the end of CreateWallFace.
    /// </summary>
    public Vector3 normal;

    /// <summary>
    /// Dimension display for this wall. chicunType is set to Mid in the constructor and also
    /// decides which pair of outline slots GetWallLength measures.
    /// </summary>
    private ChiCunController chicun;
    private ChiCunController.ChiCunType chicunType;

    private bool isMainWall = false;
    private bool isLowWall = false;

    private Color curColor;

    /// <summary>
    /// Plan-view outline mesh. When the wall is selected it is also shown by selectObj, and
    /// UpdateCollider hands it to any MeshCollider it adds.
    /// </summary>
    private Mesh mesh;
    /// <summary>
    /// Taken from sharedMaterial, so the color writes in CurColor and ForceSetColor land on the
    /// shared material asset.
    /// </summary>
    private Material mat;

    private Material wallFaceMat;

    /// <summary>
    /// 0 when Vert[0] lies left of the start-to-end line, otherwise 1. ResetPoint uses it to pick
    /// which corner pair fills slots 1 and 2.
    /// </summary>
    private int leftIndex;
    /// <summary>
    /// Six-point outline: slot 0 is the start center and slot 3 the end center. Slots 1 and 2 are
    /// one side's start and end corners, and slots 5 and 4 are the other side's start and end
    /// corners. The order lets the fan from slot 0 cover the whole footprint.
    /// </summary>
    public Vector3[] wallVertArray;
    /// <summary>
    /// Copies of the outline slots with y set to 0, used as the bottom edge of each face.
    /// </summary>
    private Vector3[] downSideVertArray;
    /// <summary>
    /// Slots 0 and 1 hold the top and bottom of Vert[0], and slots 2 and 3 hold the top and bottom
    /// of Vert[2]; AmendWall fills them. CheckWallOffset treats Vector3.zero in slot 0 or slot 2 as
    /// not set.
    /// </summary>
    public Vector3[] outWallArray;
    /// <summary>
    /// Maps outline slots 1, 2, 4 and 5 to the Vert index that was copied into them. A value of -1
    /// means no mapping. UpdateWallVertArray uses it in reverse to find which slot holds a given
    /// corner.
    /// </summary>
    private Dictionary<int, int> vertDic;
    /// <summary>
    /// A shift of 0.005 perpendicular to the wall direction. For example, Angle_360 = 0 gives (0,
    /// 0, 0.005) and Angle_360 = 90 gives (-0.005, 0, 0). Only the OldWall branch of
    /// CheckWallOffset applies it.
    /// </summary>
    private Vector3 wallOffset;

    /// <summary>
    /// Face meshes in the order named in the constructor. Indexes 0 and 2 are the end caps spanning
    /// slots 5–1 and 2–4, index 1 is the side through slots 1–2, and index 3 is the side built by
    /// CheckWallOffset.
    /// </summary>
    private MeshFilter[] wallBoundMesh;

    private bool showchicun = false;

    /// <summary>
    /// Footprint corners from MyMesh.LineVertices. The code treats Vert[0] and Vert[2] as one
    /// side's corners and Vert[1] and Vert[3] as the other side's.
    /// </summary>
    public Vector3[] Vert { get; private set; }
    public float Angle_360 { get; private set; }
    public Vector2 MidVert2 { get; private set; }
    public Vector3 MidVert3 { get; private set; }

    private RaycastHit hit;
    public GameObject selectObj;
    public bool selected = false;

    /// <summary>
    /// JSON of Model taken in Select. Close compares it with the current JSON to tell whether the
    /// wall itself was modified.
    /// </summary>
    private string source;

    /// <summary>
    /// Vertex positions captured before an edit moves them. Select clears it, the first SetLength
    /// call after that fills it, and every RefreshMesh replaces it. Close turns it into an undo
    /// step when the Model JSON is unchanged.
    /// </summary>
    private List<Vertex> vertexMoves;

    /// <summary>
    /// The order matters here. The arrays and vertDic must exist before VertexUpdate writes into
    /// them. chicun is still null during that first VertexUpdate, so the dimension refresh inside
    /// CheckWallVertArray is skipped until the end of the constructor.
    /// </summary>
    public WallController(Wall wall, GameObject view, GameObject chicunObj)
    {
        Model = wall;
        Obj = view;
        Obj.layer = GlobalValue.layerTo2D;
        mat = Obj.GetComponent<MeshRenderer>().sharedMaterial;
        wallFaceMat = Resources.Load<Material>("Line/Materials/wall");
        // A fresh mesh replaces whatever the prefab's filter held, so the outline geometry belongs
        // to this controller only.
        mesh = new Mesh();
        Obj.GetComponent<MeshFilter>().mesh = mesh;
        mesh.name = "wall";

        //墙面标记
        selectObj = new GameObject(
            "_select",
            typeof(MeshFilter),
            typeof(MeshRenderer)
            );
        selectObj.layer = GlobalValue.layerTo2D;
        selectObj.transform.parent = Obj.transform;
        selectObj.transform.position = Vector3.zero;
        // Gets its own copy of WallManager's wallMat, so the selection color set in OnSelect does
        // not tint other walls.
        selectObj.GetComponent<MeshRenderer>().material = new Material(Singleton<WallManager>.Instance.wallMat);
        selectObj.SetActive(false);

        doorways = new List<DoorwayController>();

        // Outline and bottom arrays have six slots matching the fan layout; outWallArray has four
        // slots for the top and bottom of two corners.
        wallVertArray = new Vector3[6];
        downSideVertArray = new Vector3[6];
        outWallArray = new Vector3[4];
        // Slots 1, 2, 4 and 5 start unmapped (-1) until ResetPoint assigns Vert indexes.
        this.vertDic = new Dictionary<int, int>()
        {
            { 1,-1},{ 2,-1},{ 4,-1},{ 5,-1}
        };
        // The array index is the face index used everywhere else: 0 lf, 1 bk, 2 rt, 3 fr.
        string[] meshname = new string[4] { "lf", "bk", "rt", "fr" };
        wallBoundMesh = new MeshFilter[meshname.Length];
        GameObject go = null;
        for (int i = 0, count = wallBoundMesh.Length; i < count; i++)
        {
            go = new GameObject(meshname[i], typeof(MeshRenderer), typeof(MeshFilter));

            go.layer = GlobalValue.layerToQM;

            go.transform.parent = Obj.transform;
            go.GetComponent<MeshRenderer>().material = new Material(wallFaceMat);
            wallBoundMesh[i] = go.GetComponent<MeshFilter>();
            wallBoundMesh[i].mesh = new Mesh();

            // Without OldWall only face 3, which carries a MyPlane, stays active; faces 0, 1 and 2
            // are hidden. With OldWall all four faces start hidden. In both modes face 1 casts
            // two-sided shadows.
            if (!HousePlanHelper.OldWall)
            {
                if (i == 1)
                {
                    go.GetComponent<MeshRenderer>().shadowCastingMode = ShadowCastingMode.TwoSided;
                    go.SetActive(false);
                }
                else if (i == 3)
                {
                    go.AddComponent<MyPlane>();
                }
                else
                {
                    go.SetActive(false);
                }
            }
            else
            {
                if (i == 1)
                {
                    go.GetComponent<MeshRenderer>().shadowCastingMode = ShadowCastingMode.TwoSided;
                

                }
                else if (i == 3)
                {
                    go.AddComponent<MyPlane>();
                }
                go.SetActive(false);
            }

        }
        polygon_fr = new List<Polygon>();
        polygon_bk = new List<Polygon>();

        // Computes corners, outline, plan mesh, collider and the AB markers from the current
        // endpoint positions.
        VertexUpdate();

        // Reads the filter's mesh back into the field: sharedMesh when
        // DataController.executeEditor is set, mesh otherwise.
        if (DataController.executeEditor)
        {
            mesh = Obj.GetComponent<MeshFilter>().sharedMesh;
        }
        else
        {
            mesh = Obj.GetComponent<MeshFilter>().mesh;
        }

        // Applies the color and height rules for the wall's stored type and rebuilds the collider.
        // This is why the material and mesh have to be ready before this point.
        SetType(wall.Type);

        chicunObj.name = "_" + chicunObj.name;
        chicun = chicunObj.GetComponent<ChiCunController>();
        // Arrays are references, so the dimension controller sees every later write into
        // wallVertArray without being handed the array again.
        chicun.wallVertArray = this.wallVertArray;
        chicun.chicunType = chicunType = ChiCunController.ChiCunType.Mid;

        // Hides the dimension by moving it to GlobalValue.initVec2.
        ShowChicun = false;

    }

    /// <summary>
    /// Looked up from the plan on every access, so these always reflect the current vertex
    /// positions rather than a cached copy.
    /// </summary>
    public Vector2 StartData
    {
        get { return HousePlanHelper.Plan.GetVertexData(Model.StartId); }
    }

    public Vector2 EndData
    {
        get { return HousePlanHelper.Plan.GetVertexData(Model.EndId); }
    }

    /// <summary>
    /// The setter clamps the width to 0.01–0.4, so 0.5 becomes 0.4. It then passes the width to
    /// every doorway, recomputes Vert, and asks DataController to rebuild all wall meshes. The
    /// outline slots are not touched directly.
    /// </summary>
    public float WallWidth
    {
        get
        {
            return Model.Width;
        }
        set
        {
            Model.Width = value;
            Model.Width = Mathf.Clamp(Model.Width, 0.01f, 0.4f);
            for (int i = 0; i < doorways.Count; i++)
            {
                doorways[i].SetWidgetWidth(Model.Width);
            }
            if (mesh != null)
            {
                Vert = MyMesh.LineVertices(StartData, EndData, this.Model.Height, this.Model.Width);
                Singleton<DataController>.Instance.AdjustWallMesh();
            }
        }
    }

    /// <summary>
    /// Sets the type, the plan color and, except for 矮墙, resets the height to FloorHeight. 矮墙 keeps
    /// its current height and deletes every hosted doorway. The list is walked from the last index
    /// down, so the remaining indexes stay valid if a delete shrinks it.
    /// </summary>
    public void SetType(int type)
    {
        Model.Type = type;
        if (Model.Type == (int)HousePlanHelper.WallMaterialType.重要墙体)
        {
            CurColor = GlobalValue.main2DWallColor;
            Model.Height = HousePlanHelper.FloorHeight;
        }
        else if (Model.Type == (int)HousePlanHelper.WallMaterialType.矮墙)
        {
            CurColor = GlobalValue.low2DWallColor;

            if (doorways != null && doorways.Count > 0)
            {
                for (int i = doorways.Count - 1; i >= 0; i--)
                {
                    Singleton<DoorwayManager>.Instance.ExecuteDelete(doorways[i].Model);
                }
            }
        }
        else
        {
            CurColor = GlobalValue.normal2DWallColor;
            Model.Height = HousePlanHelper.FloorHeight;
        }
        // Pushes the new height into every outline slot. The array is reassigned to mesh.vertices
        // because Unity copies vertex data on assignment, so editing the array alone does not
        // change the mesh.
        for (int i = 0; i < wallVertArray.Length; i++)
        {
            wallVertArray[i].y = Model.Height;
        }
        mesh.vertices = wallVertArray;
        UpdateCollider(Obj.transform);
    }

    /// <summary>
    /// Applies the same type rules to another wall. It finds that wall's scene object by Id,
    /// recolors its shared material, and resets its height unless the type is 矮墙. It then re-runs
    /// the vertex adjustment through RefreshMesh instead of touching this controller's outline.
    /// </summary>
    public void SetType(int type, Wall item)
    {
        GameObject pl = GameObject.Find(item.Id);
        Material material = pl.GetComponent<MeshRenderer>().sharedMaterial;
        item.Type = type;

        if (item.Type == (int)HousePlanHelper.WallMaterialType.重要墙体)
        {
            material.SetColor("_Color", GlobalValue.main2DWallColor);
            item.Height = HousePlanHelper.FloorHeight;
        }
        else if (item.Type == (int)HousePlanHelper.WallMaterialType.矮墙)
        {
            material.SetColor("_Color", GlobalValue.low2DWallColor);
        }
        else
        {
            material.SetColor("_Color", GlobalValue.normal2DWallColor);
            item.Height = HousePlanHelper.FloorHeight;
        }
        RefreshMesh(item);
    }

    public Color CurColor
    {
        get { return curColor; }
        // Stores the color and writes it to the _Color property of the plan material.
        set
        {
            curColor = value;
            mat.SetVector("_Color", this.curColor);
        }
    }

    public bool ShowChicun
    {
        get { return showchicun; }
        // Showing places the dimension at the wall midpoint with the wall angle; hiding sends it
        // to GlobalValue.initVec2.
        set
        {
            showchicun = value;
            if (chicun != null)
            {
                if (showchicun)
                {
                    chicun.UpdateInfo(MidVert2, Angle_360, chicunType);
                }
                else
                {
                    chicun.UpdateInfo(GlobalValue.initVec2, Angle_360, chicunType);
                }
            }
        }
    }

    /// <summary>
    /// 反转墙体
    /// </summary>
    public void Reverse()
    {
        // Swaps the wall's endpoints in the plan, then recomputes all derived geometry from the
        // new direction.
        HousePlanHelper.ReverseWall(Model.Id);
        VertexUpdate();
        CheckWallVertArray();
    }

    /// <summary>
    /// 数据更新时更新顶点数据
    /// </summary>
    public void VertexUpdate()
    {
        Vector2 v0 = StartData;
        Vector2 v1 = EndData;
        // Provisional center points. CheckWallVertArray overwrites slots 0 and 3 with the
        // midpoints of the side corners.
        wallVertArray[0] = Helper.Vec2ToVec3(v0, Model.Height);
        wallVertArray[3] = Helper.Vec2ToVec3(v1, Model.Height);
        Vert = MyMesh.LineVertices(v0, v1, Model.Height, Model.Width);
        // For example, the endpoints (0,0) and (4,2) give MidVert2 = (2,1), and MidVert3 places it
        // at wall height.
        MidVert2 = new Vector2((v0.x + v1.x) * 0.5f, (v0.y + v1.y) * 0.5f);
        MidVert3 = new Vector3(MidVert2.x, Model.Height, MidVert2.y);
        // Angle comes from MyMathf.GetDegree and is used by UpdateCollider. Angle_360 is the
        // full-circle angle used for the offset and the dimension.
        Model.Angle = MyMathf.GetDegree(v0, v1, Vector2.right);
        Angle_360 = MyMathf.GetDegree_360(v0, v1, Vector2.right);
        wallOffset = new Vector3(-0.005f * Mathf.Sin(Angle_360 * Mathf.Deg2Rad), 0, 0.005f * Mathf.Cos(Angle_360 * Mathf.Deg2Rad));
        if (doorways != null && doorways.Count > 0)
        {
            for (int i = 0; i < doorways.Count; i++)
            {
                // Openings re-derive their positions from the wall's new endpoints.
                doorways[i].CalaWantedPos();
            }
        }
        // Refills both ends of the outline from the new corners, then normalizes the slot sides
        // and rebuilds the mesh.
        ResetPoint(true, true);
        CheckWallVertArray();       
        UpdateAB();
    }

    /// <summary>
    /// 墙体顶点更新
    /// </summary>
    /// <param name="p"></param>
    public void UpdateWallVertArray(Vector3 p)
    {
        // Moves the outline slot that currently holds the corner nearest to p onto p. For 矮墙 the
        // point is first raised to wall height.
        if (Model.Type == (int)HousePlanHelper.WallMaterialType.矮墙)
        {
            p.y = Model.Height;
        }
        // The line through Vert[0] and Vert[2] splits the plane. A ClassifyPoint result of 0 means
        // p is checked against those two corners; any other result means it is checked against
        // Vert[1] and Vert[3].
        Line2D l = new Line2D(Helper.Vec3ToVec2(Vert[0]), Helper.Vec3ToVec2(Vert[2]));
        int i = -1;
        float dis0 = 0;
        float dis1 = 0;
        if (l.ClassifyPoint(Helper.Vec3ToVec2(p)) == 0)
        {
            //左侧
            dis0 = Vector3.Distance(p, Vert[0]);
            dis1 = Vector3.Distance(p, Vert[2]);
            // Example: if p is 0.1 from Vert[0] and 2.9 from Vert[2], i becomes 0 and the slot
            // whose vertDic value is 0 receives p. If no slot maps to i, for instance before
            // ResetPoint has run, nothing changes.
            if (dis0 < dis1)
            {
                i = 0;
            }
            else
            {
                i = 2;
            }

            foreach (KeyValuePair<int, int> kv in vertDic)
            {
                if (kv.Value == i)
                {
                    wallVertArray[kv.Key] = p;
                    break;
                }
            }

        }
        else
        {
            //右侧
            dis0 = Vector3.Distance(p, Vert[1]);
            dis1 = Vector3.Distance(p, Vert[3]);
            if (dis0 < dis1)
            {
                i = 1;
            }
            else
            {
                i = 3;
            }

            foreach (KeyValuePair<int, int> kv in vertDic)
            {
                if (kv.Value == i)
                {
                    wallVertArray[kv.Key] = p;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Fills outline slots from Vert by distance to the start point. The nearer corner of the
    /// chosen left pair goes to slot 1 and the farther to slot 2. The nearer corner of the other
    /// pair goes to slot 5 and the farther to slot 4. updateStart controls slots 1 and 5, and
    /// updateEnd controls slots 2 and 4, so one end can be refreshed while the other keeps its
    /// values.
    /// </summary>
    public void ResetPoint(bool updateStart, bool updateEnd)
    {
        leftIndex = 0;
        // Decides which corner pair counts as the left side for this wall's direction.
        if (MyMathf.PointLeftSideLine(StartData, EndData, Helper.Vec3ToVec2(Vert[0])))
        {
            leftIndex = 0;
        }
        else
        {
            leftIndex = 1;
        }

        Vector2 startPos = StartData;
        // The distances of each corner to the start point decide which corner of each pair belongs
        // to the start end.
        float d0 = Vector2.Distance(startPos, Helper.Vec3ToVec2(Vert[0]));
        float d2 = Vector2.Distance(startPos, Helper.Vec3ToVec2(Vert[2]));
        float d1 = Vector2.Distance(startPos, Helper.Vec3ToVec2(Vert[1]));
        float d3 = Vector2.Distance(startPos, Helper.Vec3ToVec2(Vert[3]));
        if (leftIndex == 0)
        {
            // 02 31
            //起点
            if (d0 < d2)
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
            //终点
            if (d1 < d3)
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
            //13 30
            //起点
            if (d1 < d3)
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
            //终点
            if (d0 < d2)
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
    /// 更新顶点数组
    /// </summary>    
    public void CheckWallVertArray()
    {
        //纠正墙面顶点方向和墙横截面索引顺序
        Vector2 startPos = StartData;
        Vector2 endPosx = EndData;
        // For a wall shorter than 0.05, the outline mesh is cleared and handed to the overlay when
        // selectObj exists. The method returns before any slot reordering, collider or dimension
        // update. For example, endpoints 0.03 apart stop here.
        if (Vector2.Distance(StartData, endPosx) < 0.05f)
        {
            if (selectObj)
            {
                Mesh m = mesh;
                m.Clear();
                selectObj.GetComponent<MeshFilter>().mesh = m;
            }
            return;
        }

        // Slots 1 and 2 must lie left of the start-to-end line. When a slot lies on the right, it
        // is swapped with its partner on the same end (1 with 5, 2 with 4), so the fan stays
        // consistently wound.
        if (!MyMathf.PointLeftSideLine(startPos, endPosx, Helper.Vec3ToVec2(wallVertArray[1])))
        {
            Vector3 temp = wallVertArray[1];
            wallVertArray[1] = wallVertArray[5];
            wallVertArray[5] = temp;
        }

        if (!MyMathf.PointLeftSideLine(startPos, endPosx, Helper.Vec3ToVec2(wallVertArray[2])))
        {
            Vector3 temp = wallVertArray[2];
            wallVertArray[2] = wallVertArray[4];
            wallVertArray[4] = temp;
        }
        // Centers are rebuilt as midpoints of each end's corners. For example, slots 1 (0,3,0.1)
        // and 5 (0,3,-0.1) give slot 0 at (0,3,0).
        wallVertArray[0] = (wallVertArray[1] + wallVertArray[5]) / 2;
        wallVertArray[3] = (wallVertArray[2] + wallVertArray[4]) / 2;

        if (wallVertArray.Length == 6)
        {
            for (int i = 0; i < 6; i++)
            {
                // Ground-level copies for the face builders.
                downSideVertArray[i] = new Vector3(wallVertArray[i].x, 0, wallVertArray[i].z);
            }

            mesh.vertices = wallVertArray;

            // UV and uv2 both come from the outline shape, and normals and bounds are recomputed
            // after the vertices are replaced.
            mesh.uv = MyMesh.PloygonUV(wallVertArray);
            mesh.uv2 = mesh.uv;
            // Fan from the start center through the corners: 0-1-2, 0-2-3, 0-3-4, 0-4-5 covers the
            // hexagonal footprint.
            mesh.triangles = new int[]
                {
                        0,1,2,
                        0,2,3,
                        0,3,4,
                        0,4,5
                };
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
        }
        // A zero-width wall or active copy mode only refreshes the collider and skips the
        // dimension and overlay updates.
        if (Model.Width == 0 || GlobalValue.copySetting)
        {
            UpdateCollider(this.Obj.transform);
            return;
        }
        if (chicun != null)
        {
            if (ShowChicun)
            {
                chicun.UpdateInfo(MidVert2, Angle_360, chicunType);
            }
            else
            {
                chicun.UpdateInfo(GlobalValue.initVec2, Angle_360, chicunType);
            }
        }
        if (selectObj)
        {
            // The overlay shares the outline mesh, so the selection highlight follows shape
            // changes.
            selectObj.GetComponent<MeshFilter>().mesh = mesh;
        }
        UpdateCollider(this.Obj.transform);

    }
    /// <summary>
    /// 更新外墙数组
    /// </summary>
    /// <param name="i"></param>

    public void AmendWall(int i)
    {
        // An argument of 1 records the top and ground points of Vert[0] in slots 0 and 1; any
        // other value records Vert[2] in slots 2 and 3. Only x and z are copied for the ground
        // points, and y is set to 0.
        if (i == 1)
        {
            outWallArray[0] = Vert[0];
            outWallArray[1] = new Vector3(Vert[0].x, 0, Vert[0].z);
        }
        else
        {
            outWallArray[2] = Vert[2];
            outWallArray[3] = new Vector3(Vert[2].x, 0, Vert[2].z);

        }
    }

    #region 空心墙体组件

    public void WallFaceReset()
    {
        // Hole lists are emptied on every reset, so stale openings are not cut into the next face
        // build.
        polygon_bk.Clear();
        polygon_fr.Clear();
        // In OldWall mode face 3 is always shown and the wall is never added to outWall.
        if (HousePlanHelper.OldWall)
        {
            //重置显示所有的里墙面
            wallBoundMesh[3].transform.gameObject.SetActive(true);
            return;
        }
        // The wall counts as an outer wall, gets listed in DataController.outWall and shows face 3
        // only when exactly one wall is found between its endpoints. With two or more, face 3 is
        // hidden.
        if (DataController.GetWall(new MyVector2<Vector2>((Vector2)Model.StartVertex.Data, (Vector2)Model.EndVertex.Data)).Count == 1)
        {
            DataController.outWall.Add(this);
            wallBoundMesh[3].transform.gameObject.SetActive(true);
        }
        else
        {
            wallBoundMesh[3].transform.gameObject.SetActive(false);
        }
    }

    public void WallFaceClear()
    {

        // Empties the four face meshes but keeps the mesh objects, so CreateWallFace can refill
        // them.
        Mesh m = wallBoundMesh[0].mesh;
        m.Clear();
        m = wallBoundMesh[1].mesh;
        m.Clear();
        m = wallBoundMesh[2].mesh;
        m.Clear();
        m = wallBoundMesh[3].mesh;
        m.Clear();
    }

    /// <summary>
    /// 创建墙面
    /// </summary>
    public void CreateWallFace()
    {
        // Re-applies the model height to every outline slot and rebuilds the ground copies, so the
        // faces span from y 0 to the wall height.
        for (int i = 0; i < 6; i++)
        {
            wallVertArray[i].y = Model.Height;
            downSideVertArray[i] = new Vector3(wallVertArray[i].x, 0, wallVertArray[i].z);
        }

        // These are the face meshes of the child objects, not the plan outline mesh held in the
        // field of the same name.
        Mesh mesh = wallBoundMesh[0].sharedMesh;
        //左侧墙面
        mesh.Clear();
        // Face 0 is the start cap between slots 5 and 1, as two triangles wound 0-2-1 and 0-3-2
        // over the top and bottom points.
        mesh.vertices = new Vector3[]
         {
                    wallVertArray[5],
                    wallVertArray[1],
                    downSideVertArray[1],
                    downSideVertArray[5]
         };
        mesh.uv = DelaunayHelper.PolygonUV(mesh.vertices, MidVert3);
        mesh.uv2 = mesh.uv;
        mesh.triangles = new int[]
        {
                    0,2,1,
                    0,3,2
        };
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        // Passing false keeps the mesh data readable after the upload, so the vertices can be read
        // or rebuilt later.
        mesh.UploadMeshData(false);

        mesh = wallBoundMesh[1].sharedMesh;
        mesh.Clear();
        List<Polygon> list_0 = new List<Polygon>();//多边形四个顶点
        // Face 1 covers the side between slots 1 and 2. The polygon_bk holes are appended after
        // the outer outline before triangulation.
        Vector3[] polygonVertex3 = new Vector3[]
         {
                    wallVertArray[1],
                    wallVertArray[2],
                    downSideVertArray[2],
                    downSideVertArray[1]
         };//多边形四个顶点
        Polygon polygon0 = new Polygon(polygonVertex3);
        list_0.Add(polygon0);

        if (polygon_bk != null && polygon_bk.Count > 0)
        {
            list_0.AddRange(polygon_bk);
        }

        // The returned indexes are used against a vertex list made by concatenating each polygon's
        // vertex3 in the same order as list_0. Both lists have to be built in matching order.
        int[] indexArray = Delaunay.Instance.CreateDelaunary(list_0, MidVert3).ToArray();//创建三角形
        // When triangulation yields nothing, face 1 stays cleared.
        if (indexArray != null && indexArray.Length > 0)
        {
            List<Vector3> verts = new List<Vector3>();
            foreach (Polygon poly in list_0)
            {
                verts.AddRange(poly.vertex3);
            }
            mesh.vertices = verts.ToArray();
            mesh.uv = DelaunayHelper.PolygonUV(mesh.vertices, MidVert3);
            mesh.uv2 = mesh.uv;
            mesh.triangles = indexArray;
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            mesh.UploadMeshData(false);

        }
        //右侧墙面
        mesh = wallBoundMesh[2].sharedMesh;
        mesh.Clear();
        mesh.vertices = new Vector3[]
         {
                    wallVertArray[2],
                    wallVertArray[4],
                    downSideVertArray[4],
                    downSideVertArray[2]
         };
        mesh.uv = DelaunayHelper.PolygonUV(mesh.vertices, MidVert3);
        mesh.uv2 = mesh.uv;
        mesh.triangles = new int[]
        {
                    0,2,1,
                    0,3,2
        };
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.UploadMeshData(false);

        //内侧墙面
        mesh = wallBoundMesh[3].sharedMesh;
        mesh.Clear();
        List<Polygon> list = new List<Polygon>();
        Vector3[] v = null;
        //洞补偿

        CheckWallOffset(out v);
        Polygon polygon = new Polygon(v);
        list.Add(polygon);

        if (polygon_fr != null && polygon_fr.Count > 0)
        {
            list.AddRange(polygon_fr);

        }

        int[] indexes = Delaunay.Instance.CreateDelaunary(list, MidVert3).ToArray();//创建三角形
        if (indexes != null && indexes.Length > 0)
        {
            List<Vector3> l2 = new List<Vector3>();
            foreach (Polygon poly in list)
            {
                l2.AddRange(poly.vertex3);
            }
            mesh.vertices = l2.ToArray();
            mesh.uv = DelaunayHelper.PolygonUV(mesh.vertices, MidVert3);
            mesh.uv2 = mesh.uv;
            mesh.triangles = indexes;
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            // The MyPlane on face 3 is defined by the first triangle of the new mesh.
            wallBoundMesh[3].GetComponent<MyPlane>().SetPlane(mesh.vertices[mesh.triangles[0]], mesh.vertices[mesh.triangles[1]], mesh.vertices[mesh.triangles[2]]);
            mesh.UploadMeshData(false);
        }
        // Read even when triangulation produced no triangles, in which case it keeps the plane
        // from the previous build.
        this.normal = wallBoundMesh[3].GetComponent<MyPlane>().normal;

    }
    /// <summary>
    /// 检测墙体门洞补偿
    /// </summary>
    /// <param name="v"></param>
    private void CheckWallOffset(out Vector3[] v)
    {
        // OldWall uses the slot 4 and 5 corners shifted by wallOffset. Otherwise set out-wall
        // points take over: slots 0 and 1 stand in for the slot 5 corner, and slots 2 and 3 stand
        // in for the slot 4 corner. When neither is set, the plain slot 4 and 5 corners are used.
        if (HousePlanHelper.OldWall)
        {
            v = new Vector3[]
                {
                    wallVertArray[4] + wallOffset,
                    wallVertArray[5] + wallOffset,
                    downSideVertArray[5] + wallOffset,
                    downSideVertArray[4] + wallOffset
                };
        }
        else
        {
            // Brings the top out-wall points to the current height before they are used.
            CheckOutWallArray();
            if (outWallArray[0] != Vector3.zero && outWallArray[2] != Vector3.zero)
            {
                v = new Vector3[]
                    {
                    outWallArray[0],outWallArray[2],outWallArray[3],outWallArray[1]
                    };
            }
            else if (outWallArray[0] != Vector3.zero)
            {
                v = new Vector3[]
                    {
                    outWallArray[0],wallVertArray[4],downSideVertArray[4],outWallArray[1]
                    };
            }
            else if (outWallArray[2] != Vector3.zero)
            {
                v = new Vector3[]
                    {
                    wallVertArray[5],outWallArray[2],outWallArray[3],downSideVertArray[5]
                    };
            }
            else
            {
                v = new Vector3[]
                    {
                    wallVertArray[4],wallVertArray[5],downSideVertArray[5],downSideVertArray[4]
                    };
            }
        }
    }

    /// <summary>
    /// 外墙顶点高度同步
    /// </summary>
    private void CheckOutWallArray()
    {
        // Only slots holding a point are updated, because zero marks an unset slot. The ground
        // points in slots 1 and 3 already sit at y 0.
        if (outWallArray[0] != Vector3.zero)
        {
            outWallArray[0] = new Vector3(outWallArray[0].x, Model.Height, outWallArray[0].z);
        }
        if (outWallArray[2] != Vector3.zero)
        {
            outWallArray[2] = new Vector3(outWallArray[2].x, Model.Height, outWallArray[2].z);
        }
    }
    #endregion

    /// <summary>
    /// 墙面可视化状态开关
    /// </summary>
    /// <param name="isActive"></param>
    public void Wall3DEnabled(bool isActive)
    {
        // Toggles all four face objects together.
        wallBoundMesh[0].gameObject.SetActive(isActive);
        wallBoundMesh[1].gameObject.SetActive(isActive);
        wallBoundMesh[2].gameObject.SetActive(isActive);

        wallBoundMesh[3].gameObject.SetActive(isActive);

    }

    /// <summary>
    /// 侧墙面可视化状态开关
    /// </summary>
    /// <param name="isActive"></param>
    public void UnVisibleWallEnabled(bool isActive)
    {
        // Toggles only the two cap faces. The Collider on face 3 is removed with Destroy, which in
        // Unity takes effect at the end of the frame.
        wallBoundMesh[0].gameObject.SetActive(isActive);
        wallBoundMesh[2].gameObject.SetActive(isActive);
        MonoBehaviour.Destroy(wallBoundMesh[3].gameObject.GetComponent<Collider>());
    }

    /// <summary>
    /// Tests the point against the footprint polygon formed by the Vert corners, projected onto x
    /// and z.
    /// </summary>
    public bool PointInWall(Vector2 position)
    {
        Vector2[] vert2 = new Vector2[this.Vert.Length];
        for (int i = 0; i < vert2.Length; i++)
        {
            vert2[i] = Helper.Vec3ToVec2(Vert[i]);
        }
        return MyMathf.PointInPolygon(position, vert2);
    }

    public float GetWallLengthInner()
    {
        // Distance between the start and end corners on the left side, that is slots 1 and 2 after
        // CheckWallVertArray.
        return Vector3.Distance(wallVertArray[1], wallVertArray[2]);
    }

    public MyVector2<Vector2> GetWallInner()
    {
        Vector2 v0 = new Vector2(wallVertArray[1].x, wallVertArray[1].z);
        Vector2 v1 = new Vector2(wallVertArray[2].x, wallVertArray[2].z);
        return new MyVector2<Vector2>(v0, v1);
    }

    /// <summary>
    /// 获取墙长度
    /// </summary>
    /// <returns></returns>
    public float GetWallLength()
    {
        // Inner measures slots 1 to 2, Mid measures the centers at slots 0 and 3, and Outer
        // measures slots 4 and 5. Any other type returns 0.
        float dis = 0;
        switch (chicunType)
        {
            case ChiCunController.ChiCunType.Inner:
                dis = Vector3.Distance(wallVertArray[1], wallVertArray[2]);

                break;
            case ChiCunController.ChiCunType.Mid:
                dis = Vector3.Distance(wallVertArray[0], wallVertArray[3]);

                break;
            case ChiCunController.ChiCunType.Outer:
                dis = Vector3.Distance(wallVertArray[4], wallVertArray[5]);

                break;
        }
        return dis;
    }

    /// <summary>
    /// 获取墙体高度
    /// </summary>
    /// <returns></returns>
    public float GetWallHeight()
    {
        // Slot 0 carries the height that SetType, UpdateHeight or Height last wrote.
        return wallVertArray[0].y;
    }

    //添加物件
    public void AddWidget(DoorwayController widget)
    {
        // Adding the same controller again has no effect.
        if (!doorways.Contains(widget))
        {
            doorways.Add(widget);
        }
    }
    /// <summary>
    /// 移除物件
    /// </summary>
    public void RemoveWidget(string widgetId)
    {
        // Removes only the first doorway whose Model.Id matches. An unknown id leaves the list
        // unchanged.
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
    /// 改变墙长度
    /// </summary>
    /// <param name="value"></param>
    /// <param name="type"></param>
    private void SetLength(float value, AdjustType type)
    {
        // Stretches or shrinks the wall to the requested length, then lets connected vertices and
        // one coincident wall follow. The length is clamped to 0.3–100. dis is the change: from 3
        // to 4 gives dis = 1.
        Vector2 start = StartData;
        Vector2 end = EndData;

        value = Mathf.Clamp(value, 0.3f, 100);
        float dis = value - Vector2.Distance(start, end);

        float x = end.x - start.x;
        float y = end.y - start.y;

        // Atan keeps the angle within -90 to 90 degrees, so (cos, sin) always points toward +x.
        // When x is 0 the direction is taken straight up, toward +y.
        float angle = 0;
        if (x == 0)
        {
            angle = Mathf.PI / 2;
        }
        else
        {
            angle = Mathf.Atan(y / x);
        }

        bool xHasValue = false;

        // xHasValue tells whether the end lies in that direction from the start. When it does not,
        // the signs below flip, so the moved end still grows outward. For example, start (0,0) and
        // end (-3,0) with value 4 and End moves the end to (-4,0). Both moves start to (0.5,0) and
        // end to (-3.5,0).
        if (x > 0)
        {
            xHasValue = true;
        }
        else if (x == 0)
        {
            if (y > 0)
            {
                xHasValue = true;
            }
            else
            {
                xHasValue = false;
            }
        }
        else
        {
            xHasValue = false;
        }


        if (xHasValue)
        {
            switch (type)
            {
                case AdjustType.Start:
                    {
                        start -= new Vector2(dis * Mathf.Cos(angle), dis * Mathf.Sin(angle));
                    }
                    break;
                case AdjustType.End:
                    {
                        end += new Vector2(dis * Mathf.Cos(angle), dis * Mathf.Sin(angle));
                    }
                    break;
                case AdjustType.Both:
                    {
                        start -= new Vector2(dis * 0.5f * Mathf.Cos(angle), dis * 0.5f * Mathf.Sin(angle));
                        end += new Vector2(dis * 0.5f * Mathf.Cos(angle), dis * 0.5f * Mathf.Sin(angle));
                    }
                    break;

            }
        }
        else
        {
            switch (type)
            {
                case AdjustType.Start:
                    {

                        start += new Vector2(dis * Mathf.Cos(angle), dis * Mathf.Sin(angle));
                    }
                    break;
                case AdjustType.End:
                    {
                        end -= new Vector2(dis * Mathf.Cos(angle), dis * Mathf.Sin(angle));
                    }
                    break;
                case AdjustType.Both:
                    {
                        start += new Vector2(dis * 0.5f * Mathf.Cos(angle), dis * 0.5f * Mathf.Sin(angle));
                        end -= new Vector2(dis * 0.5f * Mathf.Cos(angle), dis * 0.5f * Mathf.Sin(angle));

                    }
                    break;
            }
        }

        // The original endpoints are kept so that the movement offsets passed to FollowLength can
        // be computed.
        Vector2 originStart = HousePlanHelper.Plan.GetVertexData(Model.StartId);
        Vector2 originEnd = HousePlanHelper.Plan.GetVertexData(Model.EndId);

        // vertexMoves is captured only on the first length edit after Select, so an undo step from
        // Close returns to the state before that first edit.
        List<Vertex> luv =  Singleton<DataController>.Instance.PrepareEdgeAdjustLength(new string[] { Model.StartId, Model.EndId });
        if (vertexMoves == null)
        {
            vertexMoves = luv;
        }
        // CheckWallMove may change the new endpoints through ref before they are applied.
        Singleton<DataController>.Instance.CheckWallMove(Model, ref start, ref end);
        Singleton<DataController>.Instance.EdgeAdjustLength(new Vector2[] { start, end });
        Singleton<DataController>.Instance.FollowLength(vertexMoves, new List<Vector2>() { start - originStart, end - originEnd }, Model);

        //改变了长度   墙面跟进
        List<Wall> luw = DataController.GetWall(new MyVector2<Vector2>(originStart, originEnd));
        if (luw.Contains(Model))
        {
            luw.Remove(Model);
        }
        if (luw.Count > 0)
        {
            //清除之前的跟随移动状态
            Singleton<DataController>.Instance.MoveInfoClear();
            // When the other wall's start is within 0.1 of this wall's original start, its ids are
            // passed in start, end order; otherwise they are reversed. This pairs its ids with the
            // same new positions.
            if (Vector2.Distance((Vector2)luw[0].StartVertex.Data, originStart) < 0.1f)
            {
                luv = Singleton<DataController>.Instance.PrepareEdgeAdjustLength(new string[] { luw[0].StartId, luw[0].EndId });
            }
            else
            {
                luv = Singleton<DataController>.Instance.PrepareEdgeAdjustLength(new string[] { luw[0].EndId, luw[0].StartId });
            }
            Singleton<DataController>.Instance.EdgeAdjustLength(new Vector2[] { start, end });
            Singleton<DataController>.Instance.FollowLength(luv, new List<Vector2>() { start - originStart, end - originEnd }, luw[0]);

        }

        //更新墙体
        Singleton<DataController>.Instance.AdjustWallMesh();
        Singleton<DataGenerator>.Instance.UpdateAllVertexList();
        Singleton<DataController>.Instance.UpdateCollider(Singleton<DataController>.Instance.FloorParent);
        //清除之前的跟随移动状态
        Singleton<DataController>.Instance.MoveInfoClear();
    }

    private void UpdateCollider(Transform trf)
    {
        // Both collider kinds are removed immediately before one is re-added, so at most one of
        // them remains.
        GameObject.DestroyImmediate(Obj.GetComponent<MeshCollider>());
        GameObject.DestroyImmediate(trf.GetComponent<BoxCollider>());
        // Angles within 1 degree above a multiple of 90 get a BoxCollider on trf. For example,
        // 180.4 % 90 = 0.4 gives a box, while 45 gives a MeshCollider on Obj using the outline
        // mesh.
        if (Mathf.Abs(Model.Angle % 90.0f) < 1.0f)
        {
            if (trf != null)
            {
                trf.gameObject.AddComponent<BoxCollider>();
            }
        }
        else
        {
            Obj.gameObject.AddComponent<MeshCollider>();
            MeshCollider mCollider = Obj.GetComponent<MeshCollider>();
            mCollider.sharedMesh = mesh;
        }
    }

    #region 选中

    public void OnSelect()
    {
        // Ignored in copy mode and when the wall is already selected.
        if (GlobalValue.copySetting || selected)
        {
            return;
        }
        ShowChicun = true;

        // A destroyed overlay makes selection delete the wall instead.
        if (selectObj == null)
        {
            Singleton<WallManager>.Instance.DeleteWall(Model);
            return;
        }

        MeshRenderer selectRender = selectObj.GetComponent<MeshRenderer>();
        if (selectRender != null)
        {
            // renderer.material returns this renderer's own instance, so the selection color does
            // not leak. The overlay shows the outline mesh lifted 0.02 on y, and both endpoint
            // markers are selected.
            selectRender.material.SetVector("_Color", GlobalValue.selectWallColor);
            selectObj.GetComponent<MeshFilter>().mesh = mesh;
            selectObj.transform.position = new Vector3(0, 0.02f, 0);
            selectObj.SetActive(true);

            Singleton<VertexManager>.Instance.vertexs[HousePlanHelper.PlanInfo.Id][Model.StartId].Select();
            Singleton<VertexManager>.Instance.vertexs[HousePlanHelper.PlanInfo.Id][Model.EndId].Select();

            selected = true;
        }
    }

    public void OnUnSelect()
    {
        // Ignored in copy mode and when the wall is not selected.
        if (GlobalValue.copySetting || !selected)
        {
            return;
        }
        ShowChicun = false;

        selectObj.SetActive(false);
        selectObj.transform.position = new Vector3(0, 0, 0);

        selected = false;

        // Only the start id is checked before both endpoint markers are unselected.
        if (Singleton<VertexManager>.Instance.vertexs[HousePlanHelper.PlanInfo.Id].ContainsKey(Model.StartId))
        {

            Singleton<VertexManager>.Instance.vertexs[HousePlanHelper.PlanInfo.Id][Model.StartId].UnSelect();
            Singleton<VertexManager>.Instance.vertexs[HousePlanHelper.PlanInfo.Id][Model.EndId].UnSelect();
        }
        // Passing GlobalValue.initVec3 for both points hides the AB markers.
        Singleton<WallManager>.Instance.ShowAB(Model.Id, GlobalValue.initVec3, GlobalValue.initVec3);
    }

    /// <summary>
    /// 显示墙体AB点高度信息
    /// </summary>
    public void ShowAB()
    {
        // Places the A and B markers over the endpoints at a fixed height of 3.
        Vector3 posA = Helper.Vec2ToVec3(StartData, 3);
        Vector3 posB = Helper.Vec2ToVec3(EndData, 3);
        Singleton<WallManager>.Instance.ShowAB(Model.Id, posA, posB);
    }
    /// <summary>
    /// 更新墙体AB点高度信息坐标
    /// </summary>
    public void UpdateAB()
    {
        Vector3 posA = Helper.Vec2ToVec3(StartData, 3);
        Vector3 posB = Helper.Vec2ToVec3(EndData, 3);
        Singleton<WallManager>.Instance.UpdateAB(Model.Id, posA, posB);
    }


    /// <summary>
    /// Unselects every wall in the current plan except the one with the given id. Passing
    /// string.Empty, as Close does, unselects them all.
    /// </summary>
    public static void SelectCheck(string id)
    {
        foreach (KeyValuePair<string, WallController> kv in Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id])
        {
            if (kv.Key != id)
            {
                kv.Value.OnUnSelect();
            }
        }
    }

    public void ForceSetColor(Color color)
    {
        // Writes the material color directly, so curColor and the CurColor getter keep the
        // previous value.
        mat.SetVector("_Color", color);
    }

    public void Modify(Wall wall)
    {
    }

    /// <summary>
    /// 更新墙体高度
    /// </summary>
    /// <param name="height"></param>
    public void UpdateHeight(float height)
    {
        // Updates the model and the outline height and rebuilds the collider. Unlike Height, it
        // does not run RefreshMesh or touch shared walls.
        Model.Height = height;
        for (int i = 0; i < wallVertArray.Length; i++)
        {
            wallVertArray[i].y = height;
        }
        mesh.vertices = wallVertArray;
        UpdateCollider(Obj.transform);
    }

    /// <summary>
    /// 删除
    /// </summary>
    [ActionName("Delete")]
    public void Delete()
    {
        // Ignored while a line drag is in progress. Model is nulled after deletion, so a later
        // Close skips the change check.
        if (LineDraw.draging)
        {
            return;
        }
        ViewHelper.Close();

        Singleton<WallManager>.Instance.ExecuteDelete(Model);
        Model = null; //除掉这个墙体

    }

    [ActionName("Close")]
    public void Close()
    {
        // Ends the edit session. If the Model JSON differs from the snapshot taken in Select, a
        // modify operation is recorded from the parsed snapshot to the current Model, and the
        // first room whose IsRoomWall returns a non-empty id is queued for modification.
        // Otherwise, if vertices were moved, an undo step is added from their saved positions to
        // their current ones.
        SelectCheck(string.Empty);
        if (Model != null)
        {
            string json = JsonMapper.ToJson(Model);
            if (json != source)
            {
                Singleton<WallManager>.Instance.ExecuteModify(JsonMapper.ToObject<Wall>(source), Model);

                string id = string.Empty;
                foreach (KeyValuePair<string, RoomController> kv in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
                {
                    id = kv.Value.IsRoomWall(Model.Id);
                    if (id != string.Empty)
                    {
                        Singleton<OperationHandler>.Instance.AddHandleDic(id, new OperationHandler.Param(Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][id].Model, OperationHandler.HouseStruct.Room, OperationHandler.Operation.Modify));
                        break;
                    }
                }
            }
            else if (vertexMoves != null && vertexMoves.Count > 0)
            {
                // Current positions are read from the plan for each saved vertex id, forming the
                // after state of the undo step.
                List<Vertex> luv = new List<Vertex>();
                foreach (Vertex v in vertexMoves)
                {
                    luv.Add(new Vertex()
                    {
                        Id = v.Id,
                        Data = (IVector2)HousePlanHelper.Plan.GetVertexData(v.Id)
                    });
                }
                //创建操作
                Step<List<Vertex>> s = new Step<List<Vertex>>(vertexMoves, luv, Singleton<DataController>.Instance.MoveVertexAction, true);
                HousePlanHelper.UndoRedo.AddStep(s);
            }
        }
    }

    /// <summary>
    /// 刷新墙体
    /// </summary>
    /// <param name="item"></param>
    private void RefreshMesh(Wall item)
    {
        // Snapshots the wall's endpoint vertices into vertexMoves, re-applies the adjustment at
        // the current endpoint positions, rebuilds all wall meshes, and clears move state.
        List<Vertex> luv = Singleton<DataController>.Instance.PrepareEdgeAdjustLength(new string[] { item.StartId, item.EndId });
        vertexMoves = luv;
        Singleton<DataController>.Instance.EdgeAdjustLength(new Vector2[] { (Vector2)item.StartVertex.Data, (Vector2)item.EndVertex.Data });
        Singleton<DataController>.Instance.AdjustWallMesh();
        Singleton<DataController>.Instance.MoveInfoClear();

    }

    private void AddHandler(Wall wall)
    {
        // Queues a modify operation for the first room whose wall list contains the wall, if any
        // room does.
        Room room = HousePlanHelper.Plan.Rooms.Find((Room r) => r.Walls.Contains(wall));
        if (room != null)
        {
            Singleton<OperationHandler>.Instance.AddHandleDic(room.Id, new OperationHandler.Param(room, OperationHandler.HouseStruct.Room, OperationHandler.Operation.Modify));
        }
    }
    #endregion

    #region 选择接口
    public void UnSelect()
    {
        OnUnSelect();
    }

    public void Select()
    {
        // Selecting an already selected wall closes the property view instead. A new selection
        // resets vertexMoves, snapshots the Model as JSON, opens the view, unselects the other
        // walls and then highlights this one.
        if (selected)
        {
            ViewHelper.Close();
        }
        else
        {
            if (GlobalValue.copySetting) return;


            vertexMoves = null;


            source = JsonMapper.ToJson(Model);
            ViewHelper.Open(this, Model);
            SelectCheck(Model.Id);
            OnSelect();
        }

    }

    [ActionName("Type")]
    public void Type(int type)
    {
        // The new type is applied to every wall found between these endpoints. Each wall's surface
        // model gets the type, and for any type other than 矮墙 it is reset to FloorHeight. This
        // wall goes through SetType(int), other walls through the overload, and each is then
        // refreshed.
        List<Wall> list = DataController.GetWall(new MyVector2<Vector2>(HousePlanHelper.Plan.GetVertexData(Model.StartId), HousePlanHelper.Plan.GetVertexData(Model.EndId)));

        WallSurfacesController wsc=null; 
        foreach (Wall item in list)
        {
            wsc = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][item.WallFaceId];
            wsc.Model.Type = type;
            if (type != (int)HousePlanHelper.WallMaterialType.矮墙)
                wsc.Model.Height = HousePlanHelper.FloorHeight;

            if ((object)item == Model)
            {
                SetType(type);
            }
            else
            {
                SetType(type, item);
            }

            RefreshMesh(item);

        }        
    }

    [ActionName("Thickness")]
    public void Thickness(float value)
    {
        // The value is clamped to 0.01–0.4 and then rounded to two decimals through the F2 string:
        // 0.237 becomes 0.24. The early return compares the clamped value before rounding.
        value = Mathf.Clamp(value, 0.01f, 0.4f);
        string valueStr = value.ToString("F2");
        List<Wall> list = DataController.GetWall(new MyVector2<Vector2>(HousePlanHelper.Plan.GetVertexData(Model.StartId), HousePlanHelper.Plan.GetVertexData(Model.EndId)));
        if (WallWidth == value)
        {
            return;
        }

        // With no walls found between the endpoints, only this wall's width is set.
        if (list.Count == 0)
        {
            WallWidth = float.Parse(valueStr);
        }
        else
        {
            foreach (Wall item in list)
            {             
                // Each wall found gets its surface width set. This wall uses WallWidth. Other
                // walls are changed, queued and refreshed only when their width differs. The first
                // room containing each wall then has its area recalculated.
                DataController.CheckShareWallFace(item);
                Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][item.WallFaceId].Model.Width = float.Parse(valueStr);

                if (item == Model)
                {
                    WallWidth = float.Parse(valueStr);
                    
                    Room room = HousePlanHelper.Plan.Rooms.Find(r => r.Walls.Contains(item));
                    if (room != null)
                    {
                        Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][room.Id].CalArea();
                        Singleton<DataController>.Instance.UpdateArea();
                    }
                   
                }
                else
                {
                    if (item.Width != value)
                    {
                        AddHandler(item);
                        item.Width = float.Parse(valueStr);
                        RefreshMesh(item);
                    }

                   

                    Room room = HousePlanHelper.Plan.Rooms.Find(r => r.Walls.Contains(item));
                    if (room != null)
                    {
                        Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][room.Id].CalArea();
                        Singleton<DataController>.Instance.UpdateArea();
                    }
                }
            }
        }
    }

    [ActionName("Length")]
    public void Length(float value,int type)
    {
        AdjustType adjustType;
        // 1 maps to Start and 2 maps to End; any other number, including 0, stretches both ends.
        // The first room containing the wall is queued for modification afterwards.
        if(type==1|| type == 2)
        {
            adjustType = (AdjustType)type;
        }
        else
        {
            adjustType = AdjustType.Both;
        }
        SetLength(value, adjustType);
        Room room = HousePlanHelper.Plan.Rooms.Find(r => r.Walls.Contains(Model));
        if (room != null)
        {
            Singleton<OperationHandler>.Instance.AddHandleDic(room.Id, new OperationHandler.Param(room, OperationHandler.HouseStruct.Room, OperationHandler.Operation.Modify));
        }
    }

    [ActionName("Height")]
    public void Height(float value)
    {
        // Height is not clamped. With no walls found between the endpoints, this wall is updated
        // alone and refreshed. Otherwise each wall's surface height is set, this wall's outline is
        // raised in place, and other walls are queued and given the new height before each is
        // refreshed.
        List<Wall> list = DataController.GetWall(new MyVector2<Vector2>(HousePlanHelper.Plan.GetVertexData(Model.StartId), HousePlanHelper.Plan.GetVertexData(Model.EndId)));
        WallSurfacesController wsc=null;
        if (list.Count == 0)
        {
            Model.Height = value;
            for (int i = 0, count = wallVertArray.Length; i < count; i++)
            {
                wallVertArray[i].y = value;
            }
            mesh.vertices = wallVertArray;
            UpdateCollider(Obj.transform);
            //墙高改变，重新布局
            RefreshMesh(Model);
            return;
        }



        foreach (Wall item in list)
        {
            DataController.CheckShareWallFace(item);
            wsc = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][item.WallFaceId];
            wsc.Model.Height = value;
            if (item == Model)
            {
                Model.Height = value;
                for (int i = 0, count = wallVertArray.Length; i < count; i++)
                {
                    wallVertArray[i].y = value;
                }

                mesh.vertices = wallVertArray;

                UpdateCollider(Obj.transform);
            }
            else
            {
                AddHandler(item);
                item.Height = value;                
            }
            //墙高改变，重新布局
            RefreshMesh(item);
        }
    }
    #endregion
}
