/*
 * Static state for the poly plan. Create starts an empty plan with a GUID id, and Plan stays null
 * until then. UpdatePolysSize rebuilds a map from each plan entry's id to its combined mesh bounds
 * size, which LowPolyMade's snapping reads. UpdateAlign rebuilds the four bottom edges of every
 * poly's bounds as point pairs. Both methods replace their collection each time, so results
 * reflect the plan at the moment of the call.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 户型辅助
/// </summary>
public class LowPolyPlanHelper
{
    static List<MyVector2<Vector3>> align;
    static Lanvafen.MelvoVio.Models.LowPolyPlan plan;
    public static Dictionary<string, Vector3> polysSize;

    /// <summary>
    /// 贴纸周围坐标轴对齐线的首尾坐标
    /// </summary>
    public static List<MyVector2<Vector3>> Align
    {
        get
        {
            return align;
        }
    }

    public static Lanvafen.MelvoVio.Models.LowPolyPlan Plan
    {
        get { return LowPolyPlanHelper.plan; }
    }

    public static void Create()
    {
        plan = new Lanvafen.MelvoVio.Models.LowPolyPlan()
        {
            Id = GUIDUtility.GUID,
            LowPolys = new List<Lanvafen.MelvoVio.Models.LowPoly>()
        };
    }

    //每次操作结束之后，更新一下贴纸大小
    public static void UpdatePolysSize()
    {
        // Unlike UpdateAlign, there is no ContainsKey check here, so every plan entry must already
        // have a controller in LowPolyManager.polys.
        polysSize = new Dictionary<string, Vector3>();
        foreach (Lanvafen.MelvoVio.Models.LowPoly item in plan.LowPolys)
        {
            LowPolyController poly = LowPolyManager.Instance.polys[item.Id];
            Bounds bounds = CombineMeshes.GetBounds(poly.Obj);
            polysSize.Add(item.Id, bounds.size);
        }
    }

    //每次操作结束之后，跟新一下用来吸附的坐标轴坐标
    public static void UpdateAlign()
    {
        // Plan entries without a controller are skipped.
        align = new List<MyVector2<Vector3>>();
        foreach (Lanvafen.MelvoVio.Models.LowPoly item in plan.LowPolys)
        {
            if (LowPolyManager.Instance.polys.ContainsKey(item.Id))
            {
                LowPolyController poly = LowPolyManager.Instance.polys[item.Id];
                Bounds poly_UpSurface = CombineMeshes.GetBounds(poly.Obj);
                Vector3[] point = new Vector3[4];
                // Corners of the bounds' bottom face, taken counter-clockwise when viewed from
                // above with +z up: (+x,+z), (-x,+z), (-x,-z), (+x,-z). Example: centre (0, 0.5,
                // 0) and size (2, 1, 2) give point0 = (1, 0, 1). Consecutive pairs close the loop.
                point[0] = poly_UpSurface.center + new Vector3(poly_UpSurface.size.x, -poly_UpSurface.size.y, poly_UpSurface.size.z) * 0.5f;
                point[1] = poly_UpSurface.center + new Vector3(-poly_UpSurface.size.x, -poly_UpSurface.size.y, poly_UpSurface.size.z) * 0.5f;
                point[2] = poly_UpSurface.center + new Vector3(-poly_UpSurface.size.x, -poly_UpSurface.size.y, -poly_UpSurface.size.z) * 0.5f;
                point[3] = poly_UpSurface.center + new Vector3(poly_UpSurface.size.x, -poly_UpSurface.size.y, -poly_UpSurface.size.z) * 0.5f;
                align.Add(new MyVector2<Vector3>(point[0], point[1]));
                align.Add(new MyVector2<Vector3>(point[1], point[2]));
                align.Add(new MyVector2<Vector3>(point[2], point[3]));
                align.Add(new MyVector2<Vector3>(point[3], point[0]));
            }
        }
    }
}
