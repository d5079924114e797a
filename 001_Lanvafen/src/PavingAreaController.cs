using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// 一块铺装区域：按区域轮廓在平面上生成网格(墙面、顶面的区域之后再转到所附着的面上)，
/// 同一面上后画的区域压在先画的区域上，高一层
/// </summary>
public class PavingAreaController : ISelect
{
    public PavingArea Model;
    public GameObject Obj;

    /// <summary>
    /// 各边的控制器，与Model.Lines一一对应
    /// </summary>
    public LineSegController[] wallArray;

    /// <summary>
    /// 墙面底层区域上的门窗洞(按tileValue缩放后的坐标)
    /// </summary>
    public List<Polygon> polygon_bk = new List<Polygon>();

    /// <summary>
    /// 门窗洞坐标与平面坐标的比例
    /// </summary>
    public Vector2 tileValue = Vector2.one;

    /// <summary>
    /// 压在下面的区域(同一面上先画的区域，波打线为它所在的区域)，每一块高一层
    /// </summary>
    private readonly List<PavingAreaController> includes = new List<PavingAreaController>();

    /// <summary>
    /// 下一次重建网格时抬高(拖动中的区域显示在其它区域上面)
    /// </summary>
    private bool special;

    private const float LayerHeight = 0.002f;
    private const float SpecialLift = 0.01f;

    private Mesh mesh;
    private bool selected;

    public PavingAreaController(PavingArea area, GameObject view)
    {
        Model = area;
        Obj = view;
        Obj.layer = GlobalValue.layerToPH;
        wallArray = new LineSegController[area.Lines.Count];
        foreach (PavingAreaController other in Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id].Values)
        {
            if (other.Model.AttachId == Model.AttachId || other.Model.Id == Model.AttachId)
            {
                includes.Add(other);
            }
        }
        mesh = new Mesh();
        Obj.GetComponent<MeshFilter>().mesh = mesh;
        if (!PavingGenerator.IfWave(area.PavingWay))
        {
            Obj.AddComponent<MeshCollider>();
        }
        ResetMesh();
    }

    /// <summary>
    /// 区域网格的高度
    /// </summary>
    public float PavingHeight
    {
        get { return Model.Height + (includes.Count + 1) * LayerHeight + (special ? SpecialLift : 0); }
    }

    /// <summary>
    /// 按当前顶点重建网格；墙面的底层区域同时取墙上的门窗洞
    /// </summary>
    public void ResetMesh()
    {
        Vector2[] points = Singleton<PavingGenerator>.Instance.PavingAreaPoins(Model);
        if (points.Length < 3)
            return;
        Vector3[] vertices = new Vector3[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            vertices[i] = Helper.Vec2ToVec3(points[i], PavingHeight);
        }
        int[] triangles = WELDAREX.Extand.MeshTriangles.Instance.AntiTrianglesList(points);
        // 三角形朝下时整体反转
        if (triangles.Length >= 3 && Vector3.Cross(vertices[triangles[1]] - vertices[triangles[0]], vertices[triangles[2]] - vertices[triangles[0]]).y < 0)
        {
            System.Array.Reverse(triangles);
        }
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = points;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        special = false;
        MeshCollider collider = Obj.GetComponent<MeshCollider>();
        if (collider)
        {
            collider.sharedMesh = mesh;
        }
        UpdateOpenings();
    }

    private void UpdateOpenings()
    {
        polygon_bk.Clear();
        WallSurfacesController wall;
        if (includes.Count > 0 || !Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id].TryGetValue(Model.AttachId, out wall))
            return;
        foreach (Polygon opening in wall.polygon_bk)
        {
            Vector3[] vertexs = Singleton<PavingGenerator>.Instance.WallAreaBK(wall, opening, tileValue);
            if (vertexs != null)
            {
                polygon_bk.Add(new Polygon(vertexs));
            }
        }
    }

    /// <summary>
    /// 下面的区域删除后，本区域降一层
    /// </summary>
    public void DeleteInclude(PavingAreaController area)
    {
        if (includes.Remove(area))
        {
            ResetMesh();
        }
    }

    /// <summary>
    /// 下一次重建网格时抬高一次
    /// </summary>
    public void SpecialHeight(bool lift)
    {
        special = lift;
    }

    /// <summary>
    /// 铺上砖：第一块砖(水刀拼花有底图时用底图)的贴图、法线和金属度、光滑度，按单元尺寸(厘米)重复
    /// </summary>
    public void Paving(string pavingWay, List<Texture> textures, List<Vector2> effects, List<Texture> bumpMaps, Texture baseTex)
    {
        Obj.SetActive(true);
        MeshRenderer renderer = Obj.GetComponent<MeshRenderer>();
        renderer.enabled = true;
        Material material = renderer.material;
        material.mainTexture = baseTex != null ? baseTex : textures[0];
        material.SetTexture("_BumpMap", bumpMaps[0]);
        material.SetFloat("_Metallic", effects[0].x);
        material.SetFloat("_Glossiness", effects[0].y);
        if (baseTex == null && Model.CellSize != null && Model.CellSize.X > 0 && Model.CellSize.Y > 0)
        {
            material.mainTextureScale = new Vector2(100f / Model.CellSize.X, 100f / Model.CellSize.Y);
        }
    }

    /// <summary>
    /// 选中时显示顶点和边，再次选中取消
    /// </summary>
    public void Select()
    {
        if (selected)
        {
            UnSelect();
            return;
        }
        selected = true;
        ShowHandles(true);
    }

    public void UnSelect()
    {
        selected = false;
        ShowHandles(false);
    }

    private void ShowHandles(bool show)
    {
        Transform vertexs = DataController.Instance.AreaVertexsParent.Find(Model.Id);
        if (vertexs)
            vertexs.gameObject.SetActive(show);
        foreach (LineSegController line in wallArray)
        {
            if (line == null)
                continue;
            if (show)
                line.OnSelect();
            else
                line.OnUnSelect();
        }
    }
}
