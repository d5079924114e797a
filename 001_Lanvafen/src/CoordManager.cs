/*
 * Static wrapper that drives the CoordinateAxis gizmo for the picked object. InitCoordinate puts
 * the gizmo in move mode, builds and refreshes it, and attaches the CoordsCam camera to the main
 * camera. ChangeSelector cycles the shared selected index through three modes and rebuilds the
 * gizmo. OnDisable detaches and disables the camera, resets the index and destroys the gizmo.
 */
using UnityEngine;
using WELDAREX.Extand;

public class CoordManager
{
    public static GameObject cam;

    public static CoordinateAxis coordaxis;


    public static void InitCoordinate()
    {
        //旋转数据按照顺序传---- : 平移  旋转 缩放轴 
        CoordinateXYZ.CurSelector = SelectType.move;
        CoordinateAxis.Selectedor = SelectType.move;
        InstantiateCoord(string.Empty);

        UpdataCoordinate();
        SetCoordinateCamera(0);
        CoordinateAxis.CamInit();
    }

    private static void InstantiateCoord(string path)
    {
        // Builds the gizmo for the mode held in selected.
        CoordinateAxis.InstantiateCoord(selected);
    }

    public static void UpdataCoordinate()
    {
        //坐标轴状态
        CoordinateAxis.UpdataCoordinate();
    }

    public static void Update()
    {
        CoordinateAxis.LaterUpdate();
    }

    #region 坐标轴UI控制

    public static void SetCoordinateCamera(int state)
    {
        // The camera is found by path once and cached in the static cam field.
        if (!cam) cam = GameObject.Find("Main/CoordsCam");

        cam.GetComponent<Camera>().orthographic = false;
        cam.GetComponent<Camera>().enabled = true;
        // Zero local offset and rotation and a matching field of view keep the gizmo camera on the
        // main camera's viewpoint.
        cam.transform.parent = Camera.main.transform;
        cam.transform.localPosition = Vector3.zero;
        cam.transform.localEulerAngles = Vector3.zero;
        cam.GetComponent<Camera>().fieldOfView = Camera.main.fieldOfView;
        // Top and bottom views switch to orthographic and copy the main camera's orthographic
        // size; other views stay perspective.
        if (Main.CurState == ViewState.VTopView || Main.CurState == ViewState.VBottomView)
        {
            cam.GetComponent<Camera>().orthographic = true;
            cam.GetComponent<Camera>().orthographicSize = Camera.main.orthographicSize;
        }
    }

    /// <summary>
    ///     切换坐标轴状态
    /// </summary>
    public static void ChangeSelector()
    {
        // The old axis is destroyed before the mode advances, so only one gizmo exists at a time.
        Destroy();

        // Cycles 0, 1, 2, 0: from 2 the increment gives 3, which wraps to 0.
        selected++;
        if (selected >= 3)
            selected = 0;
        CoordinateXYZ.CurSelector = (SelectType)selected;
        CoordinateAxis.Selectedor = (SelectType) selected;
        InstantiateCoord(string.Empty);

        UpdataCoordinate();
        CoordinateAxis.CamInit();
    }

    #endregion

    internal static void Destroy()
    {
        CoordinateAxis.Destroy();
    }

    internal static void OnDisable()
    {
        if (cam)
        {
            // Moving the camera back under Main stops it from following the main camera while
            // unused.
            cam.transform.parent = GameObject.Find("Main").transform;
            cam.GetComponent<Camera>().enabled = false;
        }

        selected = 0;
        Destroy();
    }
    /// <summary>
    /// Mode index cast to SelectType in ChangeSelector; it stays in 0..2.
    /// </summary>
    static int selected = 0;
}
