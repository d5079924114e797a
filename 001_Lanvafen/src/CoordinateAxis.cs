using UnityEngine;

/// <summary>
/// 选中物品的坐标轴：x、y、z三个轴柄放在物品中心，在Coords层，由坐标轴相机(Main/CoordsCam)绘制；
/// 每帧跟随物品，处理轴柄的按下、拖动和松开
/// </summary>
public class CoordinateAxis
{
    /// <summary>
    /// 当前方式：平移、旋转、缩放
    /// </summary>
    public static SelectType Selectedor;

    /// <summary>
    /// 操作方案1中按住了选中的物品(拖着物品走)
    /// </summary>
    public static bool isscheme2oper;

    /// <summary>
    /// 轴柄的长度(坐标轴离相机1米时)
    /// </summary>
    private const float AxisLength = 0.1f;

    private static GameObject coord;

    private static int Layer
    {
        get { return LayerMask.NameToLayer("Coords"); }
    }

    /// <summary>
    /// 生成坐标轴，selected为方式(0平移，1旋转，2缩放)，轴柄名为x、y、z
    /// </summary>
    public static void InstantiateCoord(int selected)
    {
        Destroy();
        coord = new GameObject("Coordinate" + selected) { layer = Layer };
        AddHandle("x", Vector3.right);
        AddHandle("y", Vector3.up);
        AddHandle("z", Vector3.forward);
    }

    private static void AddHandle(string name, Vector3 dir)
    {
        GameObject handle = GameObject.CreatePrimitive(PrimitiveType.Cube);
        handle.name = name;
        handle.layer = Layer;
        handle.transform.SetParent(coord.transform, false);
        handle.transform.localPosition = dir * 0.5f;
        handle.transform.localScale = dir * 0.9f + Vector3.one * 0.1f;
    }

    /// <summary>
    /// 坐标轴相机只画Coords层，并且不清除主相机画好的画面；主相机不画Coords层
    /// </summary>
    public static void CamInit()
    {
        int mask = 1 << Layer;
        if (CoordManager.cam)
        {
            Camera cam = CoordManager.cam.GetComponent<Camera>();
            cam.cullingMask = mask;
            cam.clearFlags = CameraClearFlags.Depth;
        }
        Camera.main.cullingMask &= ~mask;
    }

    /// <summary>
    /// 放到选中物品的中心，按离相机的距离缩放，使屏幕上的大小不变
    /// </summary>
    public static void UpdataCoordinate()
    {
        GameObject picked = GameobjectManager.Curpickedobj;
        if (!coord || !picked)
            return;
        Collider collider = picked.GetComponent<Collider>();
        coord.transform.position = collider ? collider.bounds.center : picked.transform.position;
        float distance = Vector3.Distance(Camera.main.transform.position, coord.transform.position);
        coord.transform.localScale = Vector3.one * AxisLength * distance;
    }

    /// <summary>
    /// 每帧：按下轴柄开始拖动(方案1中按下物品开始拖物品)，按住时拖动，松开时结束
    /// </summary>
    public static void LaterUpdate()
    {
        if (!coord)
            return;
        UpdataCoordinate();
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << Layer) && hit.collider.transform.parent == coord.transform)
            {
                CoordinateXYZ.Select(hit.collider.name, hit.collider.transform.localPosition.normalized);
            }
            else if (Global.OperationScheme == 1 && Physics.Raycast(ray, out hit) && hit.collider.transform.IsChildOf(GameobjectManager.Curpickedobj.transform))
            {
                isscheme2oper = true;
            }
        }
        if (Input.GetMouseButton(0))
        {
            CoordinateXYZ.Drag();
        }
        if (Input.GetMouseButtonUp(0))
        {
            CoordinateXYZ.Release();
            isscheme2oper = false;
        }
    }

    public static void Destroy()
    {
        if (coord)
        {
            Object.Destroy(coord);
        }
        coord = null;
        CoordinateXYZ.Release();
        isscheme2oper = false;
    }
}
