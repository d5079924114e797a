using System;
using UnityEngine;

/// <summary>
/// 坐标轴柄的拖动：按住一个轴柄时，按当前方式发出平移、旋转或缩放
/// </summary>
public static class CoordinateXYZ
{
    /// <summary>
    /// 当前方式：平移、旋转、缩放
    /// </summary>
    public static SelectType CurSelector;

    /// <summary>
    /// 是否按住了轴柄
    /// </summary>
    public static bool XYZIsselected;

    /// <summary>
    /// 参数与方向：平移为"coords_x"等和轴向，旋转为角度和Vector3.one，缩放为缩放值和Vector3.one * 2
    /// </summary>
    public static event Action<object, Vector3> OnTransBehaviour;

    /// <summary>
    /// 每像素转过的角度
    /// </summary>
    private const float RotateSpeed = 0.5f;

    /// <summary>
    /// 每像素缩放的倍数
    /// </summary>
    private const float ScaleSpeed = 0.005f;

    private static string axisname;
    private static Vector3 axisdir;
    private static Vector3 startmouse;
    private static float startangle;
    private static Vector3 startscale;

    /// <summary>
    /// 按下轴柄：记下轴和物品当前的角度、缩放
    /// </summary>
    internal static void Select(string name, Vector3 dir)
    {
        XYZIsselected = true;
        axisname = name;
        axisdir = dir;
        startmouse = Input.mousePosition;
        BaseItemComponent item = GameobjectManager.Furniture;
        startangle = item.GetEulerAngles(item.Axis);
        startscale = item.Scale;
    }

    /// <summary>
    /// 拖动中：鼠标从按下处移过的距离(向右、向上为正)换成角度或缩放
    /// </summary>
    internal static void Drag()
    {
        if (!XYZIsselected || OnTransBehaviour == null)
            return;
        Vector3 move = Input.mousePosition - startmouse;
        float delta = move.x + move.y;
        switch (CurSelector)
        {
            case SelectType.rotate:
                OnTransBehaviour(((startangle + delta * RotateSpeed) % 360 + 360) % 360, Vector3.one);
                break;
            case SelectType.scale:
                Vector3 factor = Vector3.one + axisdir * Mathf.Max(delta * ScaleSpeed, -0.9f);
                OnTransBehaviour(new Vector3(startscale.x * factor.x, startscale.y * factor.y, startscale.z * factor.z), Vector3.one * 2);
                break;
            default:
                OnTransBehaviour("coords_" + axisname, axisdir);
                break;
        }
    }

    internal static void Release()
    {
        XYZIsselected = false;
    }
}
