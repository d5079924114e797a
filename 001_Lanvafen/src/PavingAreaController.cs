/*
 * Builds and updates one paving area's mesh, collider and material, and applies the edits from its
 * settings view to the area's model. The constructor takes the matching areas found in the manager
 * as the layers beneath it, then calls ResetMesh, which rebuilds the mesh from the generator's
 * outline one height step higher per layer. Paving keeps the brick data it is given so PavingWay
 * and ChangeBrick can repave later, and each ActionName method writes the model before Changed
 * marks the plan modified.
 */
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

    /// <summary>
    /// One layer step: with two areas beneath, the mesh sits at Model.Height + 3 × 0.002 =
    /// Model.Height + 0.006.
    /// </summary>
    private const float LayerHeight = 0.002f;
    /// <summary>
    /// Added on top of the layers for a single rebuild after SpecialHeight(true).
    /// </summary>
    private const float SpecialLift = 0.01f;

    private Mesh mesh;
    private bool selected;

    /// <summary>
    /// 铺上的砖(贴图、金属度与光滑度、法线)和水刀拼花的底图，换铺法、换砖时重新铺
    /// </summary>
    private List<Texture> brickTextures = new List<Texture>();
    private List<Vector2> brickEffects = new List<Vector2>();
    private List<Texture> brickBumpMaps = new List<Texture>();
    private Texture baseMap;

    public PavingAreaController(PavingArea area, GameObject view)
    {
        Model = area;
        Obj = view;
        Obj.layer = GlobalValue.layerToPH;
        wallArray = new LineSegController[area.Lines.Count];
        // Reads the manager's areas for the current plan once, at construction; an area counts if
        // it shares this one's AttachId or is the area this one is attached to, and includes only
        // shrinks afterwards, through DeleteInclude.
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
        // Example: Height 0.1 with one area beneath and the lift pending gives 0.1 + 2 × 0.002 +
        // 0.01 = 0.114.
        get { return Model.Height + (includes.Count + 1) * LayerHeight + (special ? SpecialLift : 0); }
    }

    /// <summary>
    /// 按当前顶点重建网格；墙面的底层区域同时取墙上的门窗洞
    /// </summary>
    public void ResetMesh()
    {
        Vector2[] points = Singleton<PavingGenerator>.Instance.PavingAreaPoins(Model);
        // With fewer than three points there is no polygon; the previous mesh, openings and
        // pending lift stay as they were.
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
        // UV equals the plane coordinates, so textures tile in plan units across the area.
        mesh.uv = points;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        special = false;
        MeshCollider collider = Obj.GetComponent<MeshCollider>();
        if (collider)
        {
            // Reassigned after every rebuild so the collider takes the new shape.
            collider.sharedMesh = mesh;
        }
        UpdateOpenings();
    }

    private void UpdateOpenings()
    {
        polygon_bk.Clear();
        WallSurfacesController wall;
        // Openings are taken only for the bottom area, the one with nothing beneath, and only when
        // its AttachId names a wall surface of the current plan; otherwise polygon_bk stays empty.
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
        // Remove gives false when the area was not beneath this one, and then the mesh is left
        // alone; otherwise this area drops one layer step.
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
        // Only sets the flag; it takes effect when ResetMesh next runs, which then clears it.
        special = lift;
    }

    /// <summary>
    /// 铺上砖：按铺法取材质(Paving/Materials/铺法)，第i块砖的贴图、法线、金属度和光滑度放进材质的第i组属性，
    /// 水刀拼花的底图放进第一张模板
    /// </summary>
    public void Paving(string pavingWay, List<Texture> textures, List<Vector2> effects, List<Texture> bumpMaps, Texture baseTex)
    {
        // The lists are kept by reference, so Repave reuses them and ChangeBrick, Metallic and
        // Gloss write into them.
        brickTextures = textures;
        brickEffects = effects;
        brickBumpMaps = bumpMaps;
        baseMap = baseTex;
        MeshRenderer renderer = Obj.GetComponent<MeshRenderer>();
        Material pattern = Resources.Load<Material>("Paving/Materials/" + pavingWay);
        // Without a material asset for this way, the renderer's current material is changed in
        // place.
        Material material = pattern != null ? new Material(pattern) : renderer.material;
        // Stops at the shorter of textures and the shader's slots; effects and bumpMaps are read
        // at the same index, so they must be at least as long.
        for (int i = 0; i < textures.Count && i < PavingWayType.diffuse.Count; i++)
        {
            material.SetTexture(PavingWayType.diffuse[i], textures[i]);
            material.SetTexture(PavingWayType.normalMaps[i], bumpMaps[i]);
            material.SetFloat(PavingWayType.metallic[i], effects[i].x);
            material.SetFloat(PavingWayType.gloss[i], effects[i].y);
        }
        if (baseTex != null)
        {
            material.SetTexture(PavingWayType.baseMap[0], baseTex);
        }
        renderer.material = material;
        renderer.enabled = true;
        Obj.SetActive(true);
    }

    private void Repave()
    {
        // Repaves with the model's current way and the stored brick data, then marks the plan
        // changed.
        Paving(Model.PavingWay, brickTextures, brickEffects, brickBumpMaps, baseMap);
        Changed();
    }

    private static void Changed()
    {
        HousePlanHelper.PlanInfo.Modified = true;
        HousePlanHelper.Plan.Changed = true;
    }

    [ActionName("PavingWay")]
    public void PavingWay(string pavingWay)
    {
        Model.PavingWay = pavingWay;
        Repave();
    }

    /// <summary>
    /// 第index块砖换成goods，载入它的材质后重新铺
    /// </summary>
    [ActionName("ChangeBrick")]
    public void ChangeBrick(int index, GoodsItem goods)
    {
        Brick brick = new Brick { Id = goods.Id, Name = goods.Name, Size = goods.Size, Bundle = goods.Bundle, StyleId = goods.StyleId, ModelConfig = goods.ModelConfig };
        Model.Bricks[index] = brick;
        // The model takes the new brick at once; the textures change only when the load calls back
        // with a material and index lies within the stored lists, so not before Paving has filled
        // them.
        MaterialControl.LoadAsset(HousePlanHelper.Plan.Id, Model.Id, brick, assetObject =>
        {
            Material material = (Material)assetObject;
            if (material == null || index >= brickTextures.Count)
                return;
            brickTextures[index] = material.mainTexture;
            brickBumpMaps[index] = material.GetTexture("_BumpMap");
            brickEffects[index] = new Vector2(brick.Metallic, brick.Gloss);
            Repave();
        });
    }

    [ActionName("Delete")]
    public void Delete()
    {
        ViewHelper.Close();
        Singleton<PavingAreaManager>.Instance.ExecuteDelete(Model);
    }

    /// <summary>
    /// 铺贴方向转90度
    /// </summary>
    [ActionName("Rotate")]
    public void Rotate()
    {
        // Example: 270 gives (270 + 90) % 360 = 0; only the model changes, not the mesh.
        Angle((Model.Angle + 90) % 360);
    }

    [ActionName("XPanner")]
    public void XPanner(float value)
    {
        // A null Panner is read as 0 on the other axis; otherwise that axis keeps its value.
        Model.Panner = new IVector2(value, Model.Panner == null ? 0 : Model.Panner.Y);
        Changed();
    }

    [ActionName("YPanner")]
    public void YPanner(float value)
    {
        Model.Panner = new IVector2(Model.Panner == null ? 0 : Model.Panner.X, value);
        Changed();
    }

    [ActionName("Angle")]
    public void Angle(float value)
    {
        Model.Angle = value;
        Changed();
    }

    /// <summary>
    /// 铺砖的高度
    /// </summary>
    [ActionName("Raise")]
    public void Raise(float value)
    {
        Model.Height = value;
        // Height moves the vertices, so unlike the other settings this rebuilds the mesh.
        ResetMesh();
        Changed();
    }

    [ActionName("SeamSize")]
    public void SeamSize(float value)
    {
        Model.SeamSize = value;
        Changed();
    }

    [ActionName("SeamColor")]
    public void SeamColor(Color color)
    {
        Model.SeamColor = new IColor { R = color.r, G = color.g, B = color.b, A = color.a };
        Changed();
    }

    /// <summary>
    /// 标出正在设置的砖：第几块(从1起)，0为不标
    /// </summary>
    [ActionName("SelectBrick")]
    public void SelectBrick(int brick)
    {
        // Sets the live material only; nothing is written to the model and Changed is not called.
        Obj.GetComponent<MeshRenderer>().material.SetFloat("_SelectBrick", brick);
    }

    [ActionName("Metallic")]
    public void Metallic(int index, float value)
    {
        // Updates model, stored effects and live material together, so a later repave keeps the
        // value; index must be valid for all three.
        Model.Bricks[index].Metallic = value;
        brickEffects[index] = new Vector2(value, brickEffects[index].y);
        Obj.GetComponent<MeshRenderer>().material.SetFloat(PavingWayType.metallic[index], value);
        Changed();
    }

    [ActionName("Gloss")]
    public void Gloss(int index, float value)
    {
        Model.Bricks[index].Gloss = value;
        brickEffects[index] = new Vector2(brickEffects[index].x, value);
        Obj.GetComponent<MeshRenderer>().material.SetFloat(PavingWayType.gloss[index], value);
        Changed();
    }

    /// <summary>
    /// 砖(铺贴单元)的长宽，厘米
    /// </summary>
    [ActionName("BrickSize")]
    public void BrickSize(Vector2 size)
    {
        // Only recorded in the model; the material is not updated here, unlike AngleBrickSize.
        Model.CellSize = new IVector2(size.x, size.y);
        Changed();
    }

    /// <summary>
    /// 角砖的长宽，厘米
    /// </summary>
    [ActionName("AngleBrickSize")]
    public void AngleBrickSize(Vector2 size)
    {
        Model.AngleBrickSize = new IVector2(size.x, size.y);
        Obj.GetComponent<MeshRenderer>().material.SetVector("_AngleBrickSize", new Vector4(size.x, size.y, 0, 0));
        Changed();
    }

    [ActionName("Close")]
    public void Close()
    {
        UnSelect();
    }

    /// <summary>
    /// 选中时显示顶点和边并打开区域的设置界面，再次选中取消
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
        ViewHelper.Open(this, Model, Obj.GetComponent<MeshRenderer>().material);
    }

    public void UnSelect()
    {
        selected = false;
        ShowHandles(false);
    }

    private void ShowHandles(bool show)
    {
        // The vertex handles are a child named by the area Id; a missing one is skipped.
        Transform vertexs = DataController.Instance.AreaVertexsParent.Find(Model.Id);
        if (vertexs)
            vertexs.gameObject.SetActive(show);
        foreach (LineSegController line in wallArray)
        {
            // Entries can be null because the constructor only sizes the array.
            if (line == null)
                continue;
            if (show)
                line.OnSelect();
            else
                line.OnUnSelect();
        }
    }
}
