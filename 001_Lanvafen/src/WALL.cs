/*
 * Base wall model. It holds a wall's parameters copied from a Map_Side, its GameObject, its mesh
 * vertices sorted into six side index lists, and a front and a back WallFace. InitWallParm must
 * run before the faces are built. SetWallFace needs the wall object and vertex lists in place,
 * since each face takes its centre from bottom vertices and its normal from the opposite face.
 * CornerProgress visits both end nodes of the side; where exactly two sides meet, it shifts the
 * end vertices of this wall and of the neighbour in their vertices arrays so the two walls meet.
 * WallFace also wraps standalone face objects for material and wallpaper changes.
 */
using System.Collections.Generic;
using UnityEngine;
using House.Wall;

#region 墙体
public class WALL
{
    public static int WallIndex = 0;
    public const float WallHeight = 2.9f;
    public const float WallWidth = 0.2f;
    public WallParameter wpm;
    public GameObject wall;
    public Map_Side mside, inside;
    public Vector3 wallposition;
    public float walllenth;
    public float wallwidth;
    public float wallheight;
    public float angle;
    public float doorheight = 1;
    public float doorwidth;
    /// <summary>
    /// Wall mesh vertices in local space; the six lists below index into it, and AdjustWallCorner
    /// edits it in place.
    /// </summary>
    public Vector3[] vertices;

    public List<int> left = new List<int>();
    public List<int> right = new List<int>();
    public List<int> top = new List<int>();
    public List<int> bottom = new List<int>();
    public List<int> front = new List<int>();
    public List<int> back = new List<int>();
    public WallFace f_face, b_face;
    public static int SideLength = 512;

    public WALL()
    {
        wpm = new WallParameter();
    }
    public virtual void CreateWall() { }
    public virtual void Destroy()
    {
        GameObject.DestroyImmediate(wall);
    }
    /// <summary>
    /// The faces are only allocated here; SetWallFace fills them in later.
    /// </summary>
    public void InitWallParm(Map_Side ms)
    {
        mside = ms;
        wpm = ms.wpm;
        wpm.type = ms.wpm.type;
        angle = ms.wpm.angle;
        wallposition = ms.wpm.position;
        walllenth = ms.wpm.length;
        wallwidth = ms.wpm.width;
        wallheight = ms.wpm.height;
        f_face = new WallFace();
        b_face = new WallFace();
    }
    public void SetWallFace()
    {
        // Both face centres must exist before either normal is computed, and each normal is taken
        // relative to the opposite face's centre.
        f_face.Init(this, WallFaceType.FR);
        b_face.Init(this, WallFaceType.BK);
        f_face.GetNormal(b_face.facecenter);
        b_face.GetNormal(f_face.facecenter);
    }

    /// <summary>
    /// Uses only the first two indices: bottom vertices (-2,0,0.1) and (2,0,0.1) give (0,0,0.1),
    /// converted to world space. b needs at least two entries.
    /// </summary>
    public Vector3 GetFaceCenter(List<int> b)
    {
        Vector3 v = (vertices[b[0]] + vertices[b[1]]) / 2;
        return wall.transform.TransformPoint(v);
    }
    /// <summary>
    /// Probes one unit up and 0.1 out along each face normal, straight down onto layer mask
    /// 1&lt;&lt;10. It returns the face whose hit is named floor_ plus roomid, checking the front
    /// face first, or null when neither matches.
    /// </summary>
    public WallFace IsRoomFace(string roomid)
    {
        var ray = f_face.facecenter + new Vector3(0, 1, 0) + f_face.Normal * 0.1f;
        Transform tf = PickerManager.RayHit(1 << 10, ray, Vector3.down);
        if (tf != null && tf.name == ("floor_" + roomid))
            return f_face;
        ray = b_face.facecenter + new Vector3(0, 1, 0) + b_face.Normal * 0.1f;
        tf = PickerManager.RayHit(1 << 10, ray, Vector3.down);
        if (tf != null && tf.name == ("floor_" + roomid))
            return b_face;
        return null;
    }

    public void CornerProgress()
    {
        // Each node is trimmed once across all walls: IsT is set on the first visit, so the
        // neighbour skips it.
        Map_Node[] mns = new Map_Node[2] { mside.mapnode1, mside.mapnode2 };
        for (int i = 0; i < 2; i++)
        {
            var mn = mns[i];
            if (mn.IsT)
                continue;
            // Only nodes shared by exactly two sides are trimmed.
            if (mn.belongtos.Count == 2)
            {
                mn.IsT = true;
                var otherside = mn.belongtos[0] == mside ? mn.belongtos[1] : mn.belongtos[0];
                // The neighbour's WALL is reached through the WallItem on the scene object named
                // by its id under Walls.
                var otherWall = GameObject.Find("Walls/" + otherside.wpm.id).GetComponent<WallItem>().wall;
                Vector3 s_v1 = GetSideVector(mside, mn).normalized;
                Vector3 s_v2 = GetSideVector(otherside, mn).normalized;
                float angle = Vector3.Angle(s_v1, s_v2);
                // Collinear sides need no trim; this returns from the whole method, so the second
                // node of this side is not visited in that call.
                if (angle == 180)
                    return;
                AdjustWallCorner(mn.vertex, s_v2, otherWall.wallwidth, angle);//向形体外侧移动
                otherWall.AdjustWallCorner(mn.vertex, s_v1, wallwidth, angle);//向形体外侧移动
            }
        }
    }
    public void AdjustWallCorner(Vector3 nodepoint, Vector3 normal2, float wall2width, float wallangle)
    {
        List<int> front_Nodes = new List<int>();
        List<int> back_Nodes = new List<int>();
        // Map node vertices keep ground coordinates in x and y; they are moved to x and z with y
        // set to 0 to match world space.
        nodepoint.z = nodepoint.y;
        nodepoint.y = 0;
        // The sign of the node's local x picks the end of the wall: right-side vertices for
        // positive x, left-side otherwise, each then split into front and back.
        if (wall.transform.InverseTransformPoint(nodepoint).x > 0)
            for (int i = 0; i < right.Count; i++)
            {
                if (front.Contains(right[i]))
                    front_Nodes.Add(right[i]);
                else if (back.Contains(right[i]))
                    back_Nodes.Add(right[i]);
            }
        else
            for (int i = 0; i < left.Count; i++)
            {
                if (front.Contains(left[i]))
                    front_Nodes.Add(left[i]);
                else if (back.Contains(left[i]))
                    back_Nodes.Add(left[i]);
            }
        // Flattened direction from the first back vertex to the first front vertex at that end;
        // its angle to the other side's direction picks which face grows and which shrinks.
        Vector3 wNV1 = (VAlign(wall.transform.TransformPoint(vertices[front_Nodes[0]])) - VAlign(wall.transform.TransformPoint(vertices[back_Nodes[0]]))).normalized;
        float WNV1V2 = Vector3.Angle(wNV1, normal2);
        // Trim length is half the other wall's width over tan of half the corner angle: at 90
        // degrees with width 0.2 it is 0.1 / 1 = 0.1.
        float tan = Mathf.Tan(wallangle / 2 * Mathf.Deg2Rad);
        float length = wall2width / 2 / tan;
        // Under 90 degrees, front vertices move toward x = 0 and back vertices away from it;
        // otherwise the reverse. With length 0.1, front x 2 becomes 1.9 and back x 2 becomes 2.1.
        if (WNV1V2 >= 0 && WNV1V2 < 90)
        {
            foreach (int i in front_Nodes)
            {
                vertices[i].x += (vertices[i].x > 0 ? -length : length);
            }
            foreach (int i in back_Nodes)
            {
                vertices[i].x += (vertices[i].x > 0 ? length : -length);
            }
        }
        else
        {
            foreach (int i in front_Nodes)
            {
                vertices[i].x += (vertices[i].x > 0 ? length : -length);
            }
            foreach (int i in back_Nodes)
            {
                vertices[i].x += (vertices[i].x > 0 ? -length : length);
            }
        }
    }
    private Vector3 VAlign(Vector3 v3)
    {
        Vector3 v3_ = v3;
        v3_.y = 0;
        return v3_;
    }
    /// <summary>
    /// Vector from the node to the side's other end, in x/z; zero when the node is not on the side.
    /// </summary>
    private Vector3 GetSideVector(Map_Side side, Map_Node node)
    {
        Vector3 swvect = Vector3.zero;
        if (side.mapnode1 == node)
        {
            swvect = side.mapnode2.vertex - node.vertex;
        }
        else if (side.mapnode2 == node)
        {
            swvect = side.mapnode1.vertex - node.vertex;
        }
        swvect.z = swvect.y;
        swvect.y = 0;
        return swvect;
    }

    /// <summary>
    /// Returns the first material with exactly that name, or null; Unity names material instances
    /// with an " (Instance)" suffix, which WallFace.Init matches.
    /// </summary>
    public Material GetMaterial(GameObject hitob, string ma_name)
    {
        foreach (var ma in hitob.GetComponent<Renderer>().materials)
            if (ma.name == ma_name)
                return ma;
        return null;
    }

    /// <summary>
    /// The named material must exist on the wall's renderer.
    /// </summary>
    public void SetMaterial(string ma_name)
    {
        var ma = GetMaterial(wall, ma_name);
        ma.shader = Shader.Find("Standard");
    }

    public void SetWallpater(Vector3 size, Texture itemtex, Material wallma)
    {
        // Tiling is wall size over item size, times 90: a 4 by 2.9 wall with a 100 by 100 item
        // gives (3.6, 2.61).
        wallma.mainTextureScale = new Vector2(walllenth / size.x, wallheight / size.y) * 100f * 0.9f;
        // The default wall texture clears the texture; a null itemtex leaves the current one in
        // place.
        if (itemtex != null && itemtex.name == Global.defaultwalltex)
            wallma.mainTexture = null;
        else if (itemtex != null)
            wallma.mainTexture = itemtex;
    }
}

public class WallFace
{
    #region 属性
    public string wallid;
    Vector3 normal;
    public Vector3 facecenter;
    public Vector3 facesize;
    public GameObject faceobj;
    public Material facemal;
    public Texture2D wallpaper;
    public WALL ownwall;
    public WallFaceType facetype;
    /// <summary>
    /// After Init this is the wall's own front or back list, not a copy.
    /// </summary>
    public List<int> points = new List<int>();
    public Vector3 Normal { get => normal; set => normal = value; }
    #endregion
    public WallFace() { }

    public void Init(WALL _wall, WallFaceType type)
    {
        ownwall = _wall;
        wallid = _wall.wpm.id;
        facetype = type;
        if (type == WallFaceType.FR)
        {
            facemal = _wall.GetMaterial(_wall.wall, "FR (Instance)");
            points = _wall.front;
        }
        else
        {
            facemal = _wall.GetMaterial(_wall.wall, "BK (Instance)");
            points = _wall.back;
        }
        // facecenter is the midpoint of the face's first two bottom vertices, so it lies at floor
        // level.
        List<int> _b = new List<int>();
        foreach (int p in points)
            if (_wall.bottom.Contains(p))
                _b.Add(p);
        facecenter = _wall.GetFaceCenter(_b);
    }
    /// <summary>
    /// 初始化单侧立面
    /// </summary>
    /// <param name="wall">归属于的墙体</param>
    /// <param name="_wallface">墙体</param>
    /// <param name="_type">墙体类型</param>
    public void Init1(WALL _wall,GameObject _wallface, WallFaceType _type )
    {
        ownwall = _wall;
        faceobj = _wallface;
        facetype = _type;
        wallid = _wall.wpm.id;
        facemal = _wallface.GetComponent<Renderer>().material;
        facemal.shader = Shader.Find("Standard");
        Vector3 _center = Common.GetCenter(_wallface.GetComponent<MeshFilter>().mesh.vertices);
        facecenter = _wallface.transform.TransformPoint(_center);
        facesize = new Vector3(ownwall.walllenth, ownwall.wallheight, 1);
    }
    /// <summary>
    /// For a face not tied to a wall: the size comes from the mesh extent, with its z used as
    /// height, and the normal comes from the mesh because faceobj is set.
    /// </summary>
    public void Init2(GameObject _wallface, WallFaceType _type)
    {
        faceobj = _wallface;
        facetype = _type;
        wallid = string.Empty;
        facemal = _wallface.GetComponent<Renderer>().material;
        Vector3 _center = Common.GetCenter(_wallface.GetComponent<MeshFilter>().mesh.vertices);
        facecenter = _wallface.transform.TransformPoint(_center);
        facesize = Common.GetSize(_wallface.GetComponent<MeshFilter>().mesh.vertices);
        facesize = new Vector3(facesize.x,facesize.z, 1);
        GetNormal(Vector3.zero);
    }
    /// <summary>
    /// Without a face object, the normal points from _center to facecenter. With one whose mesh has
    /// normals, it takes the first non-zero normal; otherwise normal keeps its previous value, and
    /// zero is logged.
    /// </summary>
    public void GetNormal(Vector3 _center)
    {
        // A face without its own object points away from the opposite face centre.
        if (faceobj == null)
            normal = (facecenter - _center).normalized;
        var MF = faceobj != null ? faceobj.GetComponent<MeshFilter>() : null;
        if (MF && MF.mesh.normals.Length != 0)
        {
            for (int n = 0; n < MF.mesh.normals.Length; n++)
            {
                Vector3 v3 = MF.mesh.normals[n];
                if (v3 != Vector3.zero)
                {
                    normal = v3;
                    break;
                }
            }
        }

        if (normal== Vector3.zero)
        {
            Debug.Log("Normal Error");
        }
    }

    public void SetWallpater(Vector3 size, Texture itemtex)
    {
        ownwall.SetWallpater(size, itemtex, facemal);
    }

    internal void SetMaterial(Vector3 size, Material itemmat)
    {
        // The given material replaces the renderer's and becomes the one that SetMaterialOffset
        // and SetWallpater edit.
        faceobj.GetComponent<Renderer>().material = itemmat;
        facemal = itemmat;
    }
    internal void SetMaterialOffset(Vector2 s)
    {
        facemal.mainTextureOffset = s;
    }
}
#endregion 墙体
