/*
 * Shared settings for the plan editor: default sizes of walls, doors and windows, integer type
 * codes for structural parts, child object names, layer indices and colors. It also holds scene
 * transforms that are looked up or created on first use and then cached in static fields. MoveParm
 * bundles the data a move needs, and a static list hands out cached add-on goods one at a time.
 * Clear resets the current plan and the drawing tools.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
public class MoveParm
{
    public string id;
    public Vector2 movePosition;
    public GameObject obj;
    /// <summary>
    /// Filled only by the four-argument constructor; otherwise it stays null, and ToString leaves
    /// it out.
    /// </summary>
    public Dictionary<Wall, bool> edgesMove;
    public MoveParm(string id, Vector2 movePosition, GameObject obj)
    {
        this.id = id;
        this.movePosition = movePosition;
        this.obj = obj;
    }
    public MoveParm(string id, Vector2 movePosition, GameObject obj, Dictionary<Wall, bool> edgesMove)
    {
        this.id = id;
        this.movePosition = movePosition;
        this.obj = obj;
        this.edgesMove = edgesMove;
    }
    public override string ToString()
    {
        return string.Format("{0},{1},{2}", id, movePosition, obj);
    }
}

public class GlobalValue
{
    public const float initFloat = -1000;
    /// <summary>
    /// Every component is initFloat, so initVec2 is (-1000, -1000).
    /// </summary>
    public static Vector2 initVec2 = new Vector2(initFloat, initFloat);
    public static Vector3 initVec3 = new Vector3(initFloat, initFloat, initFloat);

    public const float _2DCamera_Size = 6.5f;//2D相机大小

    public const float houseYValue = -0.001f;//2D时地板的高度值

    /// <summary>
    /// Widgets sit 0.05 above points, and both are far above the floor height.
    /// </summary>
    public const float pointYValue = 6.05f;

    public const float widgetYValue = 6.1f;


    #region 墙面基础数据

    public const float wallWidth = 0.24f;//墙面宽度
    public const float wallHeight = 2.9f;//墙面高度
    public const float doorHeight = 2.2f;//门高度
    public const float doorWidth = .9f;//门宽度
    public const float doubleDoorWidth = 1.2f;//双开门宽度
    public const float moveDoorWidth = 1.6f;//推拉门宽度
    public const float windowHeight = 1.5f;//窗户高度
    public const float bayWindowHeight = 1.8f;//飘窗高度
    public const float frenchWindowHeight = 2.4f;//落地窗高度
    public const float windowWidth = 1.8f;//窗户宽度
    public const float window2floor = .9f;//窗户离地高度
    public const float bayWindow2floor = .6f;//飘窗离地高度
    public const float frenchWindow2floor = 0f;//落地窗离地高度
    #endregion

    #region 构件类型(StructuralPart.Type)
    public const int ColumnType = StructuralPartType.柱子;//柱子
    public const int FlueType = StructuralPartType.烟道;//烟道
    public const int BeamType = 3;//横梁
    public const int RadiatorType = 4;//暖气片
    /// <summary>
    /// Adds 5 to the WallType value so wall types share one integer space with the part codes; a
    /// WallType value of 0 would become 5.
    /// </summary>
    public const int NormalWallType = (int)WallType.NormalWall + 5;//普通墙
    public const int MainWallType = (int)WallType.BearingWall + 5;//承重墙
    public const int LowWallType = (int)WallType.LowWall + 5;//矮墙
    #endregion

    public const float pavingAreaOffset = .001f;//铺装区域，比墙内侧内缩区域

    #region 层级
    /// <summary>
    /// These run once, when GlobalValue is first used; NameToLayer returns -1 for a layer name the
    /// project does not define.
    /// </summary>
    public static int layerTo2D = LayerMask.NameToLayer("2D");  //2D
    public static int layerToUI = LayerMask.NameToLayer("UI");  //UI
    public static int layerToDM = LayerMask.NameToLayer("DM");  //DM
    public static int layerToQM = LayerMask.NameToLayer("QM");  //QM
    public static int layerToPH = LayerMask.NameToLayer("PH");  //PH    
    public static int layerToDD = LayerMask.NameToLayer("DD");//DD,点到屋内
    public static int layerToGoods = LayerMask.NameToLayer("Goods"); //家居本体
    #endregion

    #region 子物体

    public const string LF = "lf";
    public const string BK = "bk";
    public const string RT = "rt";
    public const string FR = "fr";

    public const string vertexsParent = "Vertexs";
    public const string wallsParent = "Walls";
    public const string wallsSurfacesParent = "WallsSurfaces";
    public const string roomsParent = "Rooms";
    public const string doorwaysParent = "Doorways";
    public const string doorwayBoxsParent = "DoorwayBoxs";
    public const string roomName = "RoomName";
    public const string chicun = "ChiCun";
    public const string pavingAreasParent = "PavingAreas";
    public const string areasParent = "Areas";
    public const string areaSidesParent = "Sides";
    /// <summary>
    /// Holds the same string as vertexsParent, so a search by name alone cannot tell the two apart.
    /// </summary>
    public const string areaVertexsParent = "Vertexs";
    public const string structuralPartParent = "StructuralPart";
    #endregion

    #region 颜色
    public static Color main2DWallColor = Color.black;//2D墙的颜色
    public static Color low2DWallColor = new Color32(240, 240, 240, 255);//低权限人员墙颜色
    public static Color selectWallColor = new Color32(80, 130, 230, 255);//墙选择时颜色
    public static Color structuralPartColor = new Color32(66, 68, 73, 255);//烟道，排污管颜色
    public static Color normal2DWallColor = new Color32(120, 120, 120, 255);//2D时墙顶部填色
    public static Color normal3DWallColor = new Color32(200, 200, 200, 255);//3D墙顶部填色
    public static Color roomNameColor = new Color32(218, 228, 187, 255);//房间名称颜色
    public static Color chicunColor = new Color32(0, 80, 255, 255);//标尺线颜色
    public static Color chicunColorInput = new Color32(0, 80, 255, 120);//标尺线颜色
    public static bool copySetting = false;//开发环境复制/粘贴开关
    /// <summary>
    /// Dividing by 255 scales the byte values into the 0 to 1 range, giving about (1, 0.235, 0.039,
    /// 1).
    /// </summary>
    public static Color selectAreaColor = new Color(255, 60, 10, 255) / 255;//区域选择时整体颜色
    #endregion

    #region transform
    //普通初始化
    private static Transform planRoot;
    public static Transform PlanRoot
    {
        get
        {
            // Unity's null check is also true for a destroyed object, so a new PlanRoot is made
            // whenever the old one is gone.
            if (planRoot == null)
            {
                planRoot = new GameObject("PlanRoot").transform;
            }
            return planRoot;
        }
    }

    //延迟初始化
    private static Transform parent;
    public static Transform _2DParent
    {
        get
        {
            if (parent == null)
            {
                // GameObject.Find only sees active objects. The first access needs an active
                // object named 2D, or reading transform throws.
                parent = GameObject.Find("2D").transform;
            }
            return parent;
        }
    }


    private static Transform bgPlane;
    public static Transform BgPlane
    {
        get
        {
            if (bgPlane == null)
            {
                bgPlane = _2DParent.Find("BgPlane").transform;
            }
            return bgPlane;
        }
    }

    private static Transform grid;
    public static void ToggleGrid(bool isOn)
    {
        if (grid == null)
        {
            // Transform.Find also finds inactive children, so the grid is still found after it has
            // been hidden.
            grid = _2DParent.Find("ToolGrid").transform;
        }
        grid.gameObject.SetActive(isOn);
    }

    private static Transform jiazhuang;
    public static Transform JZ
    {
        get
        {
            if (jiazhuang == null)
            {
                GameObject tmp = GameObject.Find(HouseType.House);
                // When the object is missing, null is returned and the search is repeated on the
                // next access; the setter overrides it.
                if (tmp)
                {
                    jiazhuang = tmp.transform;
                }
            }
            return jiazhuang;
        }
        set
        {
            jiazhuang = value;
        }
    }
    #endregion

    static List<GoodsItem> cacheAddOns = new List<GoodsItem>();
    public static GoodsItem GetAddOns(int goodsId, string styleId)
    {
        // Takes the first match by goods id and style id and removes it, so each cached item is
        // handed out once; no match returns null.
        GoodsItem g = cacheAddOns.Find(m => m.Id == goodsId && m.StyleId == styleId);
        cacheAddOns.Remove(g);
        return g;
    }
    public static void CacheAddOns(List<GoodsItem> goodsItems)
    {
        cacheAddOns.AddRange(goodsItems);
    }

    /// <summary>
    /// 清空方案
    /// </summary>
    /// <param name="clearAll">是否是全部</param>
    public static void Clear(bool clearAll)
    {
        //关闭所有打开的弹框
        ViewHelper.Close();
        //两种情况下的清空，使用的是同一个方法
        Singleton<DataGenerator>.Instance.ExecuteDelete(HousePlanHelper.Plan);
        // Needs an entry for the current plan id; the indexer throws when the plan has no handler
        // list.
        Singleton<OperationHandler>.Instance.HandleDic[HousePlanHelper.PlanInfo.Id].Clear();
        (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).ResetDrawState();
        LineDraw.State = DrawState.none;
        // Hides the background plane's renderer, found by name under the 2D parent, if it is
        // showing.
        Renderer renderer = _2DParent.Find("BgPlane").GetComponent<MeshRenderer>();
        if (renderer && renderer.enabled)
            renderer.enabled = false;
    }
}
