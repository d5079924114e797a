/*
 * Static raycast helpers for picking. Most overloads cast from Camera.main through
 * InputPag.Instance.InputPosition(), up to Distance units. Some overloads store the result in
 * shared statics (HitObj, HitTram, Hitpoint, Hitnormal, Hitdistance), while others only return it.
 * The shared layerMask is set per view state by LayerInit, or persistently by overloads that take
 * a mask. InputManager calls LayerInit, then RayHit, then reads HitObj.
 */
using System.Collections;
using UnityEngine;

public class PickerManager
{
    private static PickerManager instance;
    /// <summary>
    /// Maximum ray length for every overload that takes no explicit distance.
    /// </summary>
    static float Distance = 200f;

    private static Transform hitTram;

    public static Transform HitTram
    {
        get { return hitTram; }
        set { hitTram = value; }
    }
    private static GameObject hitObj;

    public static GameObject HitObj
    {
        get { return hitObj; }
        set { hitObj = value; }
    }
    private static Vector3 hitnormal;

    public static Vector3 Hitnormal
    {
        get { return hitnormal; }
        set { hitnormal = value; }
    }

    public static float Hitdistance
    {
        get;
        private set;
    }

    private static Vector3 hitpiont;
    public static Vector3 Hitpoint
    {
        get { return hitpiont; }
        set { hitpiont = value; }
    }
    /// <summary>
    /// Shared by RayHit() and RayHit(Ray); RayHit(int), RayHit(int, Ray) and RayHit(int, Vector3,
    /// Vector3) overwrite it, and the new mask keeps affecting later calls.
    /// </summary>
    private static int layerMask;
    public static int LayerMask
    {
        get { return layerMask; }
        set { layerMask = value; }
    }
    bool drawray;

    /// <summary>
    /// The static members work without an instance; one is only needed for the instance GetNearby
    /// overloads and DrawRay.
    /// </summary>
    public PickerManager()
    {
        LayerInit();
    }
    public static PickerManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PickerManager();
            }
            return instance;
        }
    }


    /// <summary>
    /// VBottomView hits only layers 2 and 14 (4 | 16384 = 16388). The overlook group hits every
    /// layer except 2, 9, 22 and 28, so layer-22 group containers are never hit directly. Layout
    /// and first-interface views hit only 2 and 9 (516). Any other view state keeps the previous
    /// mask.
    /// </summary>
    public static void LayerInit()
    {
        switch (Main.CurState)
        {
            case ViewState.VBottomView:
                layerMask = 1 << 2 | 1 << 14;
                break;
            case ViewState.VOverlook:
            case ViewState.VFspView:
            case ViewState.VTopView:
            case ViewState.VCloseUpView:
            case ViewState.VVrView:
            case ViewState.VMobileView:
                layerMask = 1 << 2 | 1 << 9 | 1 << 22 | 1 << 28;
                layerMask = ~layerMask;
                break;
            case ViewState.VLayoutView:
            case ViewState.VFirInterface:
                layerMask = 1 << 2 | 1 << 9;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Without a main camera, returns a default hit and leaves the shared statics unchanged.
    /// </summary>
    public static RaycastHit RayHit()
    {
        if (Camera.main == null)
        {
            return new RaycastHit();
        }
        Ray ray = Camera.main.ScreenPointToRay(InputPag.Instance.InputPosition());

        return RayHit(ray);
    }

    /// <summary>
    /// Returns every hit along the ray, in no guaranteed order, without touching the shared
    /// statics.
    /// </summary>
    public static RaycastHit[] RayhitAll(int layermask)
    {
        Ray ray = Camera.main.ScreenPointToRay(InputPag.Instance.InputPosition());

        RaycastHit[] _hit = Physics.RaycastAll(ray, Distance, layermask);

        return _hit;
    }

    /// <summary>
    /// Updates only Hitpoint, and only on a hit.
    /// </summary>
    public static GameObject RayHit(Camera cam, int layerMask)
    {
        Ray ray = cam.ScreenPointToRay(InputPag.Instance.InputPosition());
        RaycastHit hit;
        Physics.Raycast(ray, out hit, Distance, layerMask);
        if (hit.transform)
        {
            hitpiont = hit.point;
            return hit.transform.gameObject;
        }
        return null;
    }
    /// <summary>
    /// Returns the raw hit without touching the shared statics.
    /// </summary>
    public static RaycastHit RayHit(Camera cam, int layerMask, int i = 0)
    {
        Ray ray = cam.ScreenPointToRay(InputPag.Instance.InputPosition());
        RaycastHit hit;
        Physics.Raycast(ray, out hit, Distance, layerMask);
        return hit;
    }
    /// <summary>
    /// The shared writer: point, normal and distance come straight from the hit struct, and on a
    /// miss HitTram and HitObj become null.
    /// </summary>
    public static RaycastHit RayHit(Ray ray)
    {
        RaycastHit hit;
        Physics.Raycast(ray, out hit, Distance, layerMask);
        hitpiont = hit.point;
        hitnormal = hit.normal;
        Hitdistance = hit.distance;
        if (hit.transform)
        {
            hitTram = hit.transform;
            hitObj = hit.transform.gameObject;
        }
        else
        {
            hitTram = null;
            hitObj = null;
        }
        return hit;
    }
    public static Transform RayHit(int _layerMask)
    {
        layerMask = _layerMask;
        RayHit();

        return hitTram;
    }


    #region 设备改造中

    /// <summary>
    /// Same as RayHit() but also hands back the hit struct; returns null without a main camera.
    /// </summary>
    public static Transform RayHit(out RaycastHit hit)
    {
        if (Camera.main == null)
        {
            hit = new RaycastHit();
            return null;
        }
        Ray ray = Camera.main.ScreenPointToRay(InputPag.Instance.InputPosition());

        hit = RayHit(ray);

        return hitTram;
    }
    /// <summary>
    /// The mask applies to this call only; updates HitObj, Hitpoint and Hitnormal but not HitTram
    /// or Hitdistance.
    /// </summary>
    public static Transform RayHit(int _layerMask, out RaycastHit hit)
    {
        if (Camera.main == null)
        {
            hit = new RaycastHit();
            return null;
        }
        Ray ray = Camera.main.ScreenPointToRay(InputPag.Instance.InputPosition());
        Physics.Raycast(ray, out hit, Distance, _layerMask);
        hitpiont = hit.point;
        hitnormal = hit.normal;
        if (hit.transform)
        {
            hitObj = hit.transform.gameObject;
        }
        else
        {
            hitObj = null;
        }
        return hit.transform;
    }

    /// <summary>
    /// Without a main camera, returns null before the mask is stored or the given ray is cast.
    /// </summary>
    public static Transform RayHit(int _layerMask, Ray ray)
    {
        if (Camera.main == null)
        {
            return null;
        }
        layerMask = _layerMask;
        RayHit(ray);

        return HitTram;
    }
    /// <summary>
    /// Leaves layerMask and Hitdistance unchanged.
    /// </summary>
    public static Transform RayHit( int _layerMask, Ray ray, out RaycastHit hit)
    {
        if (Camera.main == null)
        {
            hit = new RaycastHit();
            return null;
        }
        Physics.Raycast(ray, out hit, Distance, _layerMask);
        hitpiont = hit.point;

        hitnormal = hit.normal;

        if (hit.transform)
        {
            hitTram = hit.transform;

            hitObj = hit.transform.gameObject;
        }
        else
        {
            hitTram = null;
            hitObj = null;
        }

        return hit.transform;
    }
    #endregion

    /// <summary>
    /// Neither this overload nor the next one touches shared state.
    /// </summary>
    public static Transform RayHit(int _layerMask, Vector3 ori, Vector3 dir, out RaycastHit hit)
    {
        Ray ray = new Ray(ori, dir);
        Physics.Raycast(ray, out hit, Distance, _layerMask);

        return hit.transform;
    }
    public static Transform RayHit(int _layerMask, Vector3 ori, Vector3 dir, float dis, out RaycastHit hit)
    {
        Ray ray = new Ray(ori, dir);
        Physics.Raycast(ray, out hit, dis, _layerMask);

        return hit.transform;
    }
    public static Transform RayHit(int _layerMask, Vector3 ori, Vector3 dir)
    {

        layerMask = _layerMask;
        Ray ray = new Ray(ori, dir);
        RayHit(ray);

        return HitTram;
    }
    /// <summary>
    /// On a miss the zero normal still overwrites Hitnormal.
    /// </summary>
    public static Vector3 GetNormal(int _layerMask, Vector3 ori, Vector3 dir)
    {
        RaycastHit hit;
        Ray ray = new Ray(ori, dir);

        Physics.Raycast(ray, out hit, Distance, _layerMask);

        hitnormal = hit.normal;

        return hitnormal;
    }

    /// <summary>
    /// Casts straight down onto layer 10 only, from 1 unit above and dis units along +z from the
    /// object; for example, an object at (0,0,0) with dis 2 casts from (0,1,2).
    /// </summary>
    public static Transform GetNearby(GameObject cenob, float dis)
    {
        RaycastHit hit1;

        Vector3 _ori1 = cenob.transform.position + new Vector3(0, 1, 1 * dis);

        RayHit(1 << 10, _ori1, new Vector3(0, -100, 0), out hit1);

        return hit1.transform;
    }


    /// <summary>
    /// Falls back to the object named "Main" when nothing is hit.
    /// </summary>
    public Transform GetNearby(int layermask, Vector3 ori, Vector3 dir)
    {
        RaycastHit _hit;

        RayHit(layermask, ori, dir, out _hit);

        if (_hit.transform == null)
        {
            return GameObject.Find("Main").transform;
        }

        return _hit.transform;
    }

    public Transform GetNearby(int layermask, Vector3 ori, Vector3 dir, float dis)
    {
        RaycastHit _hit;

        RayHit(layermask, ori, dir, dis, out _hit);

        return _hit.transform;
    }


    /// <summary>
    /// Restarts drawing: the coroutine draws a red line of length 1 along dir every frame while
    /// drawray stays false.
    /// </summary>
    public void DrawRay(Vector3 ori, Vector3 dir)
    {
        drawray = false;
        Common.Coroutine(DrawRay1(ori, dir, 1));
    }

    IEnumerator DrawRay1(Vector3 ori, Vector3 dir, float dis)
    {
        while (!drawray)
        {
            yield return null;
            Debug.DrawRay(ori, dir.normalized * dis, Color.red);
        }

    }

}
