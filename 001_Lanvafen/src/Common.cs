using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// 通用方法: the current plan, coroutines run by General, point sets, child lookup and material
/// setup. Plan positions lie on the x-z plane.
/// </summary>
public static class Common
{
    public static HomePlan CurPlan
    {
        get { return ISingleton<PlansManager>.Instance.curplan; }
    }

    public static HomePlan GetPlan(string planid)
    {
        return ISingleton<PlansManager>.Instance.FindPlan(planid);
    }

    public static string SetID()
    {
        return GUIDUtility.GUID;
    }

    #region 协程

    public static Coroutine Coroutine(IEnumerator routine)
    {
        return General.Instance.StartCoroutine(routine);
    }

    /// <summary>
    /// Runs the action in the next frame.
    /// </summary>
    public static void Coroutine(Action action)
    {
        General.Instance.Startd(action);
    }

    /// <summary>
    /// Runs the action after the given number of frames.
    /// </summary>
    public static void Coroutine(int frames, Action action)
    {
        General.Instance.Startd(action, frames);
    }

    /// <summary>
    /// Calls step once a frame for duration seconds with the part done, from just above 0 up to
    /// 1 in the last call.
    /// </summary>
    public static void InvokeTimer(float duration, Action<float> step)
    {
        General.Instance.StartCoroutine(Timer(duration, step));
    }

    private static IEnumerator Timer(float duration, Action<float> step)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            yield return null;
            elapsed += Time.deltaTime;
            step(Mathf.Clamp01(elapsed / duration));
        }
    }

    #endregion

    #region 点集

    /// <summary>
    /// 顶点的平均位置
    /// </summary>
    public static Vector3 GetCenter(Vector3[] points)
    {
        Vector3 sum = Vector3.zero;
        foreach (Vector3 point in points)
        {
            sum += point;
        }
        return sum / points.Length;
    }

    public static Vector3 Vec2ToVec3(this Vector2 vec, float y)
    {
        return Helper.Vec2ToVec3(vec, y);
    }

    public static Vector2 Vec3ToVec2(this Vector3 vec)
    {
        return Helper.Vec3ToVec2(vec);
    }

    /// <summary>
    /// The flat extent of the points: x and z, with y left 0.
    /// </summary>
    public static Vector3 GetSize(this Vector3[] points)
    {
        Vector3 size = GetSize1(points);
        size.y = 0f;
        return size;
    }

    /// <summary>
    /// 包围盒中心
    /// </summary>
    public static Vector3 GetCenter1(Vector3[] points)
    {
        return (Min(points) + Max(points)) * 0.5f;
    }

    /// <summary>
    /// 包围盒大小
    /// </summary>
    public static Vector3 GetSize1(Vector3[] points)
    {
        return Max(points) - Min(points);
    }

    private static Vector3 Min(Vector3[] points)
    {
        return new Vector3(points.Min(point => point.x), points.Min(point => point.y), points.Min(point => point.z));
    }

    private static Vector3 Max(Vector3[] points)
    {
        return new Vector3(points.Max(point => point.x), points.Max(point => point.y), points.Max(point => point.z));
    }

    public static Vector3 V2ToV3(Vector2 vector)
    {
        return Helper.Vec2ToVec3(vector, 0f);
    }

    /// <summary>
    /// Whether the point lies inside the polygon on the x-z plane.
    /// </summary>
    public static bool IsInsidePolygon(Vector3 point, Vector3[] polygon)
    {
        return MyMathf.PointInPolygon(Helper.Vec3ToVec2(point), polygon.Select(Helper.Vec3ToVec2).ToArray());
    }

    /// <summary>
    /// From a position relative to a box (1 is half the size from the centre) to the world.
    /// </summary>
    public static Vector3 CaculateRealPos(Vector3 relative, Vector3 center, Vector3 size)
    {
        return center + relative.Mul(size * 0.5f);
    }

    /// <summary>
    /// From the world to a position relative to a box, the inverse of CaculateRealPos.
    /// </summary>
    public static Vector3 InCaculateRealPos(Vector3 position, Vector3 center, Vector3 size)
    {
        return (position - center).Div(size * 0.5f);
    }

    #endregion

    #region 物体

    public static GameObject Instantiate(string path)
    {
        return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path));
    }

    /// <summary>
    /// The first object of that name below parent, at any depth.
    /// </summary>
    public static Transform FindChild(Transform parent, string name)
    {
        return FindAllChild(parent, name).FirstOrDefault();
    }

    /// <summary>
    /// Every object of that name below parent, at any depth.
    /// </summary>
    public static List<Transform> FindAllChild(Transform parent, string name)
    {
        return parent.GetComponentsInChildren<Transform>(true).Where(child => child != parent && child.name == name).ToList();
    }

    /// <summary>
    /// Turns the mesh's texture coordinates by angle degrees about the origin.
    /// </summary>
    public static void RotateUV(GameObject go, float angle)
    {
        Mesh mesh = go.GetComponent<MeshFilter>().mesh;
        Quaternion rotation = Quaternion.Euler(0f, 0f, angle);
        mesh.uv = mesh.uv.Select(uv => (Vector2)(rotation * uv)).ToArray();
    }

    /// <summary>
    /// Turns the selection outline on the main camera on or off, e.g. while materials are swapped.
    /// </summary>
    public static void SwitchHightLight(bool enable)
    {
        HighlightingEffect highlighting = Camera.main.GetComponent<HighlightingEffect>();
        if (highlighting)
        {
            highlighting.enabled = enable;
        }
    }

    /// <summary>
    /// Sets the Standard shader's blend state for the mode. Blend factors: 0 Zero, 1 One,
    /// 5 SrcAlpha, 10 OneMinusSrcAlpha.
    /// </summary>
    public static void SetupMaterialWithBlendMode(Material material, BlendMode blendMode)
    {
        material.SetFloat("_Mode", (float)blendMode);
        bool blended = blendMode == BlendMode.Fade || blendMode == BlendMode.Transparent;
        material.SetInt("_SrcBlend", blendMode == BlendMode.Fade ? 5 : 1);
        material.SetInt("_DstBlend", blended ? 10 : 0);
        material.SetInt("_ZWrite", blended ? 0 : 1);
        SetKeyword(material, "_ALPHATEST_ON", blendMode == BlendMode.Cutout);
        SetKeyword(material, "_ALPHABLEND_ON", blendMode == BlendMode.Fade);
        SetKeyword(material, "_ALPHAPREMULTIPLY_ON", blendMode == BlendMode.Transparent);
    }

    private static void SetKeyword(Material material, string keyword, bool enable)
    {
        if (enable)
        {
            material.EnableKeyword(keyword);
        }
        else
        {
            material.DisableKeyword(keyword);
        }
    }

    #endregion
}
