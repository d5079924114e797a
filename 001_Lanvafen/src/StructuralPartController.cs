/*
 * Builds and maintains the geometry and selection look of one structural part (wall, beam, flue,
 * column, radiator) from its StructuralPart model. SetPosition is the placement entry point. For
 * beams, it stretches the part between walls of the room under it (BeamLength, LimitLength,
 * LimitWidth). For flues, columns and radiators, it snaps the part onto room corner points
 * (PosCheck). It then calls UpdateMesh. UpdateMesh rebuilds the top quad, which is shared by the
 * main object and the "children" overlay, then the four side faces and the bottom face, refitting
 * a BoxCollider on each. Selection toggles the overlay's colour or icon, and SelectCheck clears
 * the flag on every other controller registered in StructuralPartManager for the current plan.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StructuralPartController : ISelect
{
    public StructuralPart Model;
    public GameObject Obj;

    private StructuralPartView view;
    private Material mat;
    private Mesh mesh;

    /// <summary>
    /// Top-face corners in the order LU, LD, RD, RU; CreateFace reads them, so it is only valid
    /// after MeshVertexs has filled this array.
    /// </summary>
    private Vector3[] meshVertex;
    /// <summary>
    /// The same four corners moved down by Model.Size.Z, rebuilt on every CreateFace call.
    /// </summary>
    private Vector3[] downSideVertArray;
    /// <summary>
    /// Indices 0–3 hold the side faces and index 4 holds the bottom face; each is a separate child
    /// GameObject with its own collider.
    /// </summary>
    private MeshFilter[] boundMesh;

    public bool selected;

    private bool isDock;

    public Transform children;
    /// <summary>
    /// Textures keyed by asset name; SelectChangeResetTex looks up "c_N" or "c_L" followed by the
    /// type number.
    /// </summary>
    private static Dictionary<string, Texture> icons;
    /// <summary>
    /// One UV per quad corner, in the same LU, LD, RD, RU order as the vertex arrays.
    /// </summary>
    List<Vector2> uv;

    /// <summary>
    /// Runs once for the type and loads every texture in the folder; Dictionary.Add throws if two
    /// textures share a name.
    /// </summary>
    static StructuralPartController()
    {
        Texture[] textures = Resources.LoadAll<Texture>("Line/Textures/structuralPart");
        icons = new Dictionary<string, Texture>();
        for (int i = 0; i < textures.Length; i++)
        {
            icons.Add(textures[i].name, textures[i]);
        }
    }

    /// <summary>
    /// The view GameObject must already carry a MeshRenderer and a StructuralPartView, because both
    /// are fetched here before any geometry exists.
    /// </summary>
    public StructuralPartController(StructuralPart part, GameObject view)
    {
        Model = part;
        Obj = view;

        this.view = Obj.GetComponent<StructuralPartView>();
        meshVertex = new Vector3[4];
        downSideVertArray = new Vector3[4];
        boundMesh = new MeshFilter[5];
        // A fresh copy of the wall material per controller, shared by the main object and its five
        // face objects.
        mat = new Material(Resources.Load<Material>("Line/Materials/wall"));

        Obj.GetComponent<MeshRenderer>().sharedMaterial = mat;

        GameObject go = new GameObject("children", typeof(MeshRenderer), typeof(MeshFilter));
        children = go.transform;
        go.transform.parent = Obj.transform;

        // The overlay sits 0.5 above the part for beams and 1 above for every other type, in the
        // parent's local units.
        if (Model.Type == GlobalValue.BeamType)
        {
            go.transform.localPosition = new Vector3(0, 0.5f, 0);
        }
        else
        {
            go.transform.localPosition = new Vector3(0, 1, 0);
        }

        go.layer = GlobalValue.layerTo2D;

        // Creates the five face objects that CreateFace fills; beams and all other types go to
        // different layers.
        for (int i = 0, size = boundMesh.Length; i < size; i++)
        {
            go = new GameObject(i.ToString(), typeof(MeshRenderer), typeof(MeshFilter));
            go.transform.parent = Obj.transform;

            if (Model.Type == GlobalValue.BeamType)
            {
                go.layer = GlobalValue.layerToDD;
            }
            else
            {
                go.layer = GlobalValue.layerToQM;
            }
            go.GetComponent<MeshRenderer>().sharedMaterial = mat;
            boundMesh[i] = go.GetComponent<MeshFilter>();
            boundMesh[i].mesh = new Mesh();
        }

        uv = new List<Vector2>{
            new Vector2(0,0),
            new Vector2(0,1),
            new Vector2(1,1),
            new Vector2(1,0),
        };

        // Geometry is built at the end, once the view, overlay, face objects and uv list are all
        // in place.
        UpdateMesh();
    }

    /// <summary>
    /// Each call allocates a new Mesh and assigns the same instance to both the view's filter and
    /// the overlay's filter, so the two always show identical geometry.
    /// </summary>
    public void UpdateMesh()
    {
        meshVertex = MeshVertexs();

        Mesh newMesh = new Mesh();
        view.GetComponent<MeshFilter>().mesh = newMesh;
        mesh = newMesh;

        mesh.vertices = meshVertex;

        mesh.uv = uv.ToArray();
        mesh.uv2 = mesh.uv;

        Vector2[] currentvertex = new Vector2[meshVertex.Length];
        for (int i = 0; i < currentvertex.Length; i++)
        {
            currentvertex[i] = Helper.Vec3ToVec2(meshVertex[i]);
        }


        // Splits the quad along the LU–RD diagonal; the bottom face in CreateFace uses the reverse
        // winding, so it faces the opposite way.
        mesh.triangles = new int[] { 0, 2, 1, 0, 3, 2 };
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();


        // The collider is recreated after the vertices change so that it is sized to the new mesh.
        UpdateCollider(Obj.transform);
        children.GetComponent<MeshFilter>().mesh = mesh;
        // Renderer.material gives the overlay its own material instance, so the colour and texture
        // changes made later do not affect the shared wall material.
        children.GetComponent<Renderer>().material.shader = Shader.Find("Custom/Line/SimpleTransparent");

        // The colour or icon is refreshed first, then CreateFace runs with the meshVertex array
        // that was just rebuilt.
        SelectChangeResetTex();
        CreateFace();
    }

    /// <summary>
    /// Walls put the top at y = Size.Z − 0.015; other types use Position.Y. Beams grow each
    /// half-extent by 0.005. At an angle that is a multiple of 180, the length runs along X. Any
    /// other angle swaps the half-extents, so the part runs along Z. Example: Position (2, y, 3),
    /// Size (3, 0.4, …), beam at 90 gives w = 1.505 and h = 0.205, so LU = (1.795, y, 4.505).
    /// </summary>
    private Vector3[] MeshVertexs()
    {
        float x = Model.Position.X;
        float y = Model.Position.Y;
        if (Model.Type == GlobalValue.MainWallType ||
            Model.Type == GlobalValue.LowWallType ||
            Model.Type == GlobalValue.NormalWallType)
        {
            y = Model.Size.Z - 0.015f;
        }
        float z = Model.Position.Z;
        float w = Model.Size.X * 0.5f; // width: x 沿 z
        float h = Model.Size.Y * 0.5f; // height: y 沿 x

        if (Model.Type == GlobalValue.BeamType)
        {
            w += 0.005f;
            h += 0.005f;
        }

        bool angle = Model.Angle % 180 == 0;

        if (angle)
        {
            return new Vector3[]{
                new Vector3(x - w, y, z + h),   //LU
                new Vector3(x - w, y, z - h),   //LD
                new Vector3(x + w, y, z - h),   //RD
                new Vector3(x + w, y, z + h)       //RU
            };
        }

        return new Vector3[]{
            new Vector3(x - h, y, z + w),   //LU
            new Vector3(x - h, y, z - w),   //LD
            new Vector3(x + h, y, z - w),   //RD
            new Vector3(x + h, y, z + w)       //RU
        };
    }

    /// <summary>
    /// Odd faces get the uv list as is. Even faces rotate it by one corner, e.g. face 0 gets (0,1),
    /// (1,1), (1,0), (0,0).
    /// </summary>
    private Vector2[] MakeUV(int i)
    {
        if (i % 2 == 1)
        {
            return uv.ToArray();
        }
        else
        {
            return new Vector2[] { uv[1], uv[2], uv[3], uv[0] };
        }
    }


    /// <summary>
    /// Side face i joins top corners i and i+1 (wrapping through %4, so face 3 closes back to
    /// corner 0) with the lowered copies of those corners. For example, face 1 uses LD, LD', RD',
    /// RD. It depends on meshVertex, so it must follow MeshVertexs.
    /// </summary>
    public void CreateFace()
    {
        float height = Model.Size.Z;
        for (int i = 0; i < 4; i++)
        {
            downSideVertArray[i] = new Vector3(meshVertex[i].x, meshVertex[i].y - height, meshVertex[i].z);
        }

        Mesh m;
        for (int i = 0, size = boundMesh.Length - 1; i < size; i++)
        {
            m = boundMesh[i].mesh;
            // Clear drops the previous vertices, triangles and uvs before the new four-vertex quad
            // is assigned.
            m.Clear();
            m.vertices = new Vector3[] {
                meshVertex[i],
                downSideVertArray[i],
                downSideVertArray[(i+1)%4],
                meshVertex[(i+1)%4]
            };

            m.uv = MakeUV(i);

            m.triangles = new int[] { 0, 2, 1, 0, 3, 2 };

            m.RecalculateNormals();
            m.RecalculateBounds();

            UpdateCollider(boundMesh[i].transform);
        }


        // The bottom face uses only the lowered corners and the opposite winding from the top
        // face.
        m = boundMesh[4].mesh;
        m.Clear();
        m.vertices = new Vector3[] {
            downSideVertArray[0],
            downSideVertArray[1],
            downSideVertArray[2],
            downSideVertArray[3]
        };

        m.uv = uv.ToArray();
        m.uv2 = m.uv;

        m.triangles = new int[] { 0, 1, 2, 0, 2, 3 };

        m.RecalculateNormals();
        m.RecalculateBounds();

        UpdateCollider(boundMesh[4].transform);

    }

    /// <summary>
    /// Walks rooms in plan order and takes the first room that yields a span. The beam's length
    /// becomes the span width, and its centre on X (at 0/180) or Z (otherwise) moves to the span
    /// midpoint. Example: limits (1.2, 4.8) give Size.X = 3.6 and centre 3.0. If no room yields a
    /// span, the last miss leaves AttachId null and Size.X reset to 3. With no rooms, the model is
    /// unchanged.
    /// </summary>
    private void BeamLength(Vector2 _2DWorldPos)
    {
        Vector2 limit = Vector2.zero;

        bool angle = Model.Angle % 180 == 0;

        foreach (var room in HousePlanHelper.Plan.Rooms)
        {
            if (angle)
            {
                limit = LimitLength(_2DWorldPos, room);
                if (limit != Vector2.zero)
                {
                    float length = limit.y - limit.x;
                    Model.Size = new IVector3(length, Model.Size.Y, Model.Size.Z);
                    length = (limit.y + limit.x) * 0.5f;
                    Model.Position = new IVector3(length, Model.Position.Y, Model.Position.Z);
                    Model.AttachId = room.Id;
                    break;
                }
                else
                {
                    Model.AttachId = null;
                    Model.Size = new IVector3(3, Model.Size.Y, Model.Size.Z);
                }
            }
            else
            {
                limit = LimitWidth(_2DWorldPos, room);
                if (limit != Vector2.zero)
                {
                    float length = limit.y - limit.x;
                    Model.Size = new IVector3(length, Model.Size.Y, Model.Size.Z);
                    length = (limit.y + limit.x) * 0.5f;
                    Model.Position = new IVector3(Model.Position.X, Model.Position.Y, length);
                    Model.AttachId = room.Id;
                    break;
                }
                else
                {
                    Model.AttachId = null;
                    Model.Size = new IVector3(3, Model.Size.Y, Model.Size.Z);
                }
            }
        }

    }

    /// <summary>
    /// Casts a horizontal line through pos and intersects it with each inner wall segment of the
    /// room. Walls are skipped if pos lies within 0.01 of them, if they are horizontal, or if pos.y
    /// falls outside the half-open range [min y, max y). The nearest hit on each side becomes the
    /// left or right limit. Both sides must be found; otherwise Vector2.zero is returned.
    /// </summary>
    private Vector2 LimitLength(Vector2 pos, Room room)
    {
        float xLimit_L = float.MinValue;
        float xLimit_R = float.MaxValue;

        for (int i = 0, size = room.Walls.Count; i < size; i++)
        {
            Vector2 v1 = WallManager.Instance.walls[HousePlanHelper.PlanInfo.Id][room.Walls[i].Id].GetWallInner().x;
            Vector2 v2 = WallManager.Instance.walls[HousePlanHelper.PlanInfo.Id][room.Walls[i].Id].GetWallInner().y;

            if (MyMathf.PointToLineSegment(v1, v2, pos) < 0.01f)
            {
                continue;
            }

            if (v1.y == v2.y)
            {
                continue;
            }
            if (pos.y < Mathf.Min(v1.y, v2.y))
            {
                continue;
            }
            if (pos.y >= Mathf.Max(v1.y, v2.y))
            {
                continue;
            }
            // Linear interpolation along the wall at height pos.y. Example: wall (5,0)–(5,4), pos
            // (2,1) gives xpos = 5, so the right limit becomes 5.
            float xpos = ((pos.y - v1.y) * (v2.x - v1.x) / (v2.y - v1.y) + v1.x);

            if (xpos > pos.x && xpos < xLimit_R)
            {
                xLimit_R = xpos;
            }
            else if (xpos < pos.x && xpos > xLimit_L)
            {
                xLimit_L = xpos;
            }
        }

        if (xLimit_L != float.MinValue && xLimit_R != float.MaxValue)
        {
            // Perpendicular beams (Angle 90) already attached to this room shorten the span. One
            // between the current left limit and this beam's X moves the left limit to its far
            // edge; one on the other side moves the right limit to its near edge.
            List<StructuralPart> tempList = HousePlanHelper.Plan.StructuralParts.FindAll((s) => { return s.AttachId == room.Id; });

            float ypos = pos.y;

            foreach (var item in tempList)
            {
                if (item.Angle == 90 && item.Type == GlobalValue.BeamType)
                {
                    if (item.Position.Z + item.Size.X * 0.5f < ypos - Model.Size.Y * 0.5f ||
                        item.Position.Z - item.Size.X * 0.5f > ypos - Model.Size.Y * 0.5f)
                    {
                        continue;
                    }
                    if (item.Position.X < Model.Position.X &&
                        item.Position.X > xLimit_L)
                    {
                        xLimit_L = item.Position.X + item.Size.Y * 0.5f;
                    }
                    else if (item.Position.X > Model.Position.X &&
                        item.Position.X < xLimit_R)
                    {
                        xLimit_R = item.Position.X - item.Size.Y * 0.5f;
                    }
                }
            }
            return new Vector2(xLimit_L, xLimit_R);
        }

        return Vector2.zero;
    }

    /// <summary>
    /// Mirror of LimitLength with the axes swapped: the line runs along Z (pos.y), vertical walls
    /// are skipped, and beams with Angle 0 clip the span.
    /// </summary>
    private Vector2 LimitWidth(Vector2 pos, Room room)
    {
        float yLimit_L = float.MinValue;
        float yLimit_R = float.MaxValue;


        for (int i = 0, size = room.Walls.Count; i < size; i++)
        {
            Vector2 v1 = WallManager.Instance.walls[HousePlanHelper.PlanInfo.Id][room.Walls[i].Id].GetWallInner().x;
            Vector2 v2 = WallManager.Instance.walls[HousePlanHelper.PlanInfo.Id][room.Walls[i].Id].GetWallInner().y;

            if (MyMathf.PointToLineSegment(v1, v2, pos) < 0.01f)
            {
                continue;
            }

            if (v1.x == v2.x)
            {
                continue;
            }
            if (pos.x < Mathf.Min(v1.x, v2.x))
            {
                continue;
            }
            if (pos.x >= Mathf.Max(v1.x, v2.x))
            {
                continue;
            }
            float ypos = ((pos.x - v1.x) * (v2.y - v1.y) / (v2.x - v1.x) + v1.y);

            if (ypos > pos.y && ypos < yLimit_R)
            {
                yLimit_R = ypos;
            }
            else if (ypos < pos.y && ypos > yLimit_L)
            {
                yLimit_L = ypos;
            }
        }

        if (yLimit_L != float.MinValue && yLimit_R != float.MaxValue)
        {
            List<StructuralPart> tempList = HousePlanHelper.Plan.StructuralParts.FindAll((s) => { return s.AttachId == room.Id; });

            float xpos = pos.x;

            foreach (var item in tempList)
            {
                if (item.Angle == 0 && item.Type == GlobalValue.BeamType)
                {
                    if (item.Position.X + item.Size.X * 0.5f < xpos - Model.Size.Y * 0.5f ||
                        item.Position.X - item.Size.X * 0.5f > xpos - Model.Size.Y * 0.5f)
                    {
                        continue;
                    }
                    if (item.Position.Z < Model.Position.Z &&
                        item.Position.Z > yLimit_L)
                    {
                        yLimit_L = item.Position.Z + item.Size.Y * 0.5f;
                    }
                    else if (item.Position.Z > Model.Position.Z &&
                        item.Position.Z < yLimit_R)
                    {
                        yLimit_R = item.Position.Z - item.Size.Y * 0.5f;
                    }
                }
            }

            return new Vector2(yLimit_L, yLimit_R);
        }
        return Vector2.zero;

    }

    /// <summary>
    /// Snaps a flue, column or radiator to room points. Example: a 0.4 × 0.4 part gives underLimit
    /// = 1.5 × √0.08 ≈ 0.424, halfX = halfY = 0.2. Outer points are checked before inner points,
    /// room by room, and the first point within reach wins. If none qualifies, pos is returned as
    /// is.
    /// </summary>
    private Vector2 PosCheck(Vector2 pos)
    {
        float underLimit = Mathf.Sqrt(Model.Size.X * Model.Size.X * 0.25f + Model.Size.Y * Model.Size.Y * 0.25f) * 1.5f;
        bool alongX = Model.Angle % 180 == 0;
        float halfX = (alongX ? Model.Size.X : Model.Size.Y) * 0.5f;
        float halfY = (alongX ? Model.Size.Y : Model.Size.X) * 0.5f;
        List<Vector2> L1List, L2List;
        foreach (Room item in HousePlanHelper.Plan.Rooms)
        {
            L1List = RoomManager.Instance.GetRoomInner(item);
            L2List = RoomManager.Instance.GetRoomOut(item);
            foreach (Vector2 item1 in L2List)
            {
                if (Vector2.Distance(pos, item1) < underLimit)
                {
                    // Only outer points snap the centre exactly onto the point, and only when
                    // closer than 0.2.
                    if (Vector2.Distance(pos, item1) < 0.2f)
                    {
                        return item1;
                    }
                    // Offsets the centre by the half extents toward pos so that a corner of the
                    // part sits on the point. Example: point (5,5), pos (4.8,4.7) with 0.2 halves
                    // gives (4.8,4.8).
                    if (item1.x >= pos.x)
                    {
                        if (item1.y >= pos.y)
                        {
                            return new Vector2(item1.x - halfX, item1.y - halfY);
                        }
                        else
                        {
                            return new Vector2(item1.x - halfX, item1.y + halfY);
                        }
                    }
                    else
                    {
                        if (item1.y >= pos.y)
                        {
                            return new Vector2(item1.x + halfX, item1.y - halfY);
                        }
                        else
                        {
                            return new Vector2(item1.x + halfX, item1.y + halfY);
                        }
                    }
                }
            }
            foreach (Vector2 item1 in L1List)
            {
                if (Vector2.Distance(pos, item1) < underLimit)
                {
                    if (item1.x >= pos.x)
                    {
                        if (item1.y >= pos.y)
                        {
                            return new Vector2(item1.x - halfX, item1.y - halfY);
                        }
                        else
                        {
                            return new Vector2(item1.x - halfX, item1.y + halfY);
                        }
                    }
                    else
                    {
                        if (item1.y >= pos.y)
                        {
                            return new Vector2(item1.x + halfX, item1.y - halfY);
                        }
                        else
                        {
                            return new Vector2(item1.x + halfX, item1.y + halfY);
                        }
                    }
                }
            }
        }
        return pos;
    }

    /// <summary>
    /// Attaches the part to the first room whose outer polygon contains its position. A miss on
    /// every room leaves AttachId null, and with no rooms AttachId is left untouched.
    /// </summary>
    public void AttachCheck()
    {
        foreach (Room item in HousePlanHelper.Plan.Rooms)
        {
            List<Vector2> roomPoints = RoomManager.Instance.GetRoomOut(item);
            if (DataGenerator.Instance.PtInPolygon(Helper.Vec3ToVec2((Vector3)Model.Position), roomPoints))
            {
                Model.AttachId = item.Id;
                break;
            }
            else
            {
                Model.AttachId = null;
            }
        }
    }

    private Vector2 LimitPos(Vector2 pos, Room room)
    {

        List<Vector2> limits = new List<Vector2>();
        foreach (var wall in room.WallSurfaces)
        {
            limits.Add(WallManager.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][wall.Id].wallVertArray[4]);
        }
        return pos;
    }

    /// <summary>
    /// Clicking an already selected part only closes the panel through ViewHelper; this branch does
    /// not clear the selected flag. Otherwise the panel opens, every other part is deselected, and
    /// then this one is marked selected.
    /// </summary>
    public void Select()
    {
        if (selected)
        {
            ViewHelper.Close();
        }
        else
        {
            if (Model.Type == GlobalValue.MainWallType ||
                Model.Type == GlobalValue.LowWallType ||
                Model.Type == GlobalValue.NormalWallType)
            {
                ViewHelper.Open(this, "SingleWall", Model);
            }
            else
            {
                ViewHelper.Open(this, Model);
            }

            SelectCheck(Model.Id);

            OnSelect();
        }
    }

    /// <summary>
    /// 与其他控制器冲突选中
    /// </summary>
    public void SelectCheck(string id)
    {
        // Indexing by the current plan id throws if no dictionary was created for that plan. An id
        // that matches no key deselects every part.
        foreach (var item in StructuralPartManager.Instance.parts[HousePlanHelper.PlanInfo.Id])
        {
            if (item.Key != id)
            {
                item.Value.OnUnSelect();
            }
        }
    }

    public void UnSelect()
    {
        OnUnSelect();
    }

    private void OnUnSelect()
    {
        // The flag is set before the refresh because SelectChangeResetTex reads it.
        selected = false;
        SelectChangeResetTex();
    }

    private void OnSelect()
    {
        selected = true;
        SelectChangeResetTex();
    }

    /// <summary>
    /// Walls and beams are tinted, using the selection colour or their own type colour. Every other
    /// type swaps the overlay texture instead. For example, a selected type 3 looks up "c_L3", and
    /// a missing key makes the indexer throw.
    /// </summary>
    private void SelectChangeResetTex()
    {
        if (Model.Type == GlobalValue.MainWallType ||
            Model.Type == GlobalValue.LowWallType ||
            Model.Type == GlobalValue.NormalWallType ||
            Model.Type == GlobalValue.BeamType)
        {
            if (!selected)
            {
                switch (Model.Type)
                {
                    case GlobalValue.BeamType:
                        children.GetComponent<Renderer>().material.color = GlobalValue.structuralPartColor;
                        break;

                    case GlobalValue.NormalWallType:
                        children.GetComponent<Renderer>().material.color = GlobalValue.normal2DWallColor;
                        break;

                    case GlobalValue.MainWallType:
                        children.GetComponent<Renderer>().material.color = GlobalValue.main2DWallColor;
                        break;

                    case GlobalValue.LowWallType:
                        children.GetComponent<Renderer>().material.color = GlobalValue.low2DWallColor;
                        break;
                }
            }
            else
            {
                children.GetComponent<Renderer>().material.color = GlobalValue.selectWallColor;
            }
        }
        else
        {
            string state = "c_N";
            if (selected)
            {
                state = "c_L";
            }
            children.GetComponent<Renderer>().material.mainTexture = icons[state + Model.Type];
        }

    }

    internal void UpdatePosition(Vector3 pos)
    {
        SetPosition(pos);
    }

    /// <summary>
    /// Beams are pinned 0.01 below the floor height, and BeamLength then refits their length and
    /// centre. Flues, columns and radiators are snapped by PosCheck and sit at Size.Z − 0.008. All
    /// other types sit at Size.Z − 0.015. The incoming y is ignored in every branch, and the mesh
    /// is rebuilt afterwards.
    /// </summary>
    public void SetPosition(Vector3 vector3)
    {
        //顶梁 暖气片
        if (Model.Type == GlobalValue.BeamType)
        {
            Model.Position = new IVector3(vector3.x, HousePlanHelper.Plan.FloorHeight - 0.01f, vector3.z);
            BeamLength(new Vector2(vector3.x, vector3.z));
        }
        else if (Model.Type == GlobalValue.FlueType || Model.Type == GlobalValue.ColumnType || Model.Type == GlobalValue.RadiatorType)
        {
            Vector2 SetVec2 = PosCheck(new Vector2(vector3.x, vector3.z));
            Model.Position = new IVector3(SetVec2.x, Model.Size.Z - 0.008f, SetVec2.y);
        }
        else
        {
            Model.Position = new IVector3(vector3.x, Model.Size.Z - 0.015f, vector3.z);
        }

        UpdateMesh();
    }

    private void UpdateCollider(Transform trf)
    {
        // DestroyImmediate removes the old collider at once, so only the new one, sized to the
        // current mesh, remains.
        UnityEngine.Object.DestroyImmediate(trf.GetComponent<BoxCollider>());

        if (trf != null)
        {
            trf.gameObject.AddComponent<BoxCollider>();
        }
    }

    public virtual void OnRotate()
    {
        // Flips between 0 and 90: (0+90)%180 = 90 and (90+90)%180 = 0. SetPosition then reapplies
        // placement along the new axis, which refits beams and re-snaps other parts.
        Model.Angle = (Model.Angle + 90) % 180;

        SetPosition((Vector3)Model.Position);
    }

    [ActionNameAttribute("Rotate")]
    public void Rotate()
    {
        OnRotate();
    }

    [ActionNameAttribute("Delete")]
    public void Delete()
    {
        // Deletion goes through the manager so that the plan, the scene object and the operation
        // history stay in step.
        StructuralPartManager.Instance.ExecuteDelete(Model);
    }

    [ActionNameAttribute("Length")]//单面墙 长宽高
    public void Length(float value)
    {
        // Only UpdateMesh runs, so a beam is not refitted to walls and PosCheck snapping is not
        // reapplied until the next SetPosition.
        Model.Size = new IVector3(value, Model.Size.Y, Model.Size.Z);
        UpdateMesh();
    }

    /// <summary>
    /// Sets Size.Y, the cross extent, which MeshVertexs swaps with the length when the part is
    /// rotated.
    /// </summary>
    [ActionNameAttribute("Width")]
    public void Width(float value)
    {
        Model.Size = new IVector3(Model.Size.X, value, Model.Size.Z);
        UpdateMesh();
    }

    /// <summary>
    /// Sets Size.Z, which drives the side-face depth and, for walls, the top height.
    /// </summary>
    [ActionNameAttribute("Height")]
    public void Height(float value)
    {
        Model.Size = new IVector3(Model.Size.X, Model.Size.Y, value);
        UpdateMesh();
    }

    //设置墙体 暖气样式
    [ActionNameAttribute("Type")]
    public void Type(int type)
    {
        // Only the model changes; the mesh, colour and icon keep their old look until the next
        // UpdateMesh or selection change.
        Model.Type = type;
    }

    [ActionNameAttribute("Close")]
    public void Close()
    {
        // An empty id matches no registered part, so every part, including this one, is
        // deselected.
        SelectCheck(string.Empty);
    }

}
