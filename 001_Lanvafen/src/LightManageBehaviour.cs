/*
 * Drives an orthographic camera that shows light icons as sprites on a top-down map, and lets the
 * user drag and zoom that view. Icons are taken from a queue-based pool by CreateObj and returned
 * by DequeuePool, and a dictionary keyed by light ID tracks them while they are live. Selected IDs
 * are kept in selectList and their icons are tinted. Each frame, LateUpdate reads the
 * LightManageController's IsMove and IsEnter flags to pan within the bounds set by FixPosition and
 * to zoom with the scroll wheel. FixCamera sizes the viewport from the screen resolution.
 */
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class LightManageBehaviour : MonoBehaviour
{
    #region 物体变量

    private Queue<GameObject> objQueue = new Queue<GameObject>();
    /// <summary>
    /// Write-only. Besides setting the zoom, it resets targetPositon to the current position so
    /// that a pending drag target does not pull the camera after the zoom changes.
    /// </summary>
    public float OrthographicSize { set
        {
            orthographicSize = value;
            targetPositon = transform.position;
            myCamera.orthographicSize = value;
        } }

    public float Offset { get => offset; set
        {
            offset = value;
            FixCamera();
        } }
  
    public bool needDamping;
    public Transform parentTra;
    public Camera myCamera;
    Vector3 centerPt;
    public Transform lightListTra;
    public Transform poolTra;
    public GameObject instanceObj;

    #endregion
    #region 私有变量

    float screenWidth;
    float screenHeight;
    /// <summary>
    /// These are reference layout units for FixCamera; offset is subtracted from width before
    /// scaling.
    /// </summary>
    const float width = 732;
    const float height = 800;
    public Vector3 targetPositon;
    /// <summary>
    /// This is the zoom target; LateUpdate eases myCamera.orthographicSize toward it.
    /// </summary>
    float orthographicSize = 0;
    /// <summary>
    /// With the default offset, FixCamera uses a reference width of 732 - 420 = 312.
    /// </summary>
    float offset = 420f;
    Color norColor = new Color(47 / 255f, 49 / 255f, 58 / 255f, 150 / 255f);
    Color selectColor = new Color(230 / 255f, 130 / 255f, 40 / 255f);
    Dictionary<string, GameObject> lightDict = new Dictionary<string, GameObject>();
    public List<string> selectList = new List<string>();
    /// <summary>
    /// Holds the area's extent, with x along world x and y along world z. It is set by FixPosition
    /// and used to clamp panning.
    /// </summary>
    private Vector2 size;

    #endregion
    #region Unity回调

    // Use this for initialization
    void Awake()
    {
        targetPositon = transform.position;
        // The camera must sit at least two levels below another object.
        parentTra = transform.parent.parent;
        //加入Default层
        int defaultLayer = (1 << 31);
        Camera[] cameras = transform.root.GetComponentsInChildren<Camera>(true);
        myCamera = GetComponent<Camera>();
        orthographicSize = myCamera.orthographicSize;
        // Bit 31 is turned on in this camera's culling mask and off in every other camera under
        // the same root, so objects on layer 31 render only here.
        foreach (Camera cam in cameras)
        {
            if (cam == myCamera)
            {
                cam.cullingMask |= defaultLayer;
            }
            else
            {
                cam.cullingMask &= ~defaultLayer;
            }
        }
    }
    void Update()
    {
        if (Camera.main)
        {
            Transform cameraTra = Camera.main.transform;
            // screenWidth and screenHeight start at 0, so the first frame that has a main camera
            // always runs FixCamera; after that it runs only when the resolution changes.
            if (screenWidth != Screen.width || screenHeight != Screen.height)
            {
                FixCamera();
            }
        }
        // Below a zoom target of 3, icons are tweened to 2/3 of the zoom, for example a size of
        // 1.5 gives a scale of 1. A zoom of 3 would give a scale of 2, the scale DequeuePool
        // resets to.
        if (orthographicSize < 3)
        {
            ChangeItemSize();
        }
    }

    private void ChangeItemSize()
    {
        foreach (var item in lightDict.Values)
        {
            float length = 2f / 3f * orthographicSize;
            Vector3 scale = new Vector3(length, length, item.transform.localScale.z);
            item.transform.DOScale(scale,0.2f).Play();
        }
    }

    void LateUpdate()
    {
        if ((UIManager.Instance.GetController(UIType.LightManageView) as LightManageController).IsMove)
        {
            if (MJInput.GetMouseButton())
            {
                var clickDeltaPos = MJInput.DeltaPosition;
                if (clickDeltaPos != Vector2.zero)
                {
                    // This is the world distance between two screen points 100 pixels apart at the
                    // camera's depth, divided by 100, which gives world units per pixel.
                    // Subtracting the scaled drag keeps the map under the cursor.
                    float mouseScale1 = Vector3.Distance(myCamera.ScreenToWorldPoint(new Vector3(0, 0, myCamera.WorldToScreenPoint(transform.position).z)), myCamera.ScreenToWorldPoint(new Vector3(0, 100, myCamera.WorldToScreenPoint(transform.position).z))) / 100;
                    targetPositon -= (transform.right * clickDeltaPos.x + transform.up * clickDeltaPos.y) * mouseScale1;
                    orthographicSize = myCamera.orthographicSize;
                    // The camera centre may pass the area's edge by half a view width. For
                    // example, with size.x 20, a zoom of 5 and an aspect of 1.6, x is clamped to
                    // centerPt.x ± 18. The z axis uses size.y and half the view height.
                    targetPositon.x = Mathf.Clamp(targetPositon.x, -size.x / 2 - orthographicSize * myCamera.aspect + centerPt.x, size.x / 2 + centerPt.x + orthographicSize * myCamera.aspect);
                    targetPositon.z = Mathf.Clamp(targetPositon.z, -size.y / 2 - orthographicSize + centerPt.z, size.y / 2 + orthographicSize + centerPt.z);
                }
                // With damping, the camera moves 15 × deltaTime of the way each frame, about a
                // quarter at 60 fps. This only runs while the mouse button is held.
                transform.position = needDamping ? Vector3.Lerp(transform.position, targetPositon, Time.deltaTime * 15) : targetPositon;
            }
        }
        if ((UIManager.Instance.GetController(UIType.LightManageView) as LightManageController).IsEnter)
        {
            // Scrolling up lowers the size, which zooms in. The size is clamped to 1–18 and the
            // camera eases toward it.
            orthographicSize -= MJInput.GetAxisScrollWheel() * 0.02f;

            orthographicSize = Mathf.Clamp(orthographicSize, 1, 18);
            myCamera.orthographicSize = Mathf.Lerp(myCamera.orthographicSize, orthographicSize, Time.deltaTime * 15);
        }
       
    }

    #endregion

    /// <summary>
    /// 设置相机视图位置
    /// </summary>
    public void FixPosition(Vector3 location, Vector3 size)
    {
        // The camera keeps its own height and centres on location's x and z. If this is never
        // called, centerPt and size stay zero and panning is clamped to within one half view of
        // the origin.
        targetPositon = new Vector3(location.x, transform.position.y, location.z);
        centerPt = targetPositon;
        transform.position = targetPositon;
        this.size = size;
    }
    /// <summary>
    /// 根据屏幕分辨率修改相机基类显示布局
    /// </summary>
    private void FixCamera()
    {
        // The local width and height hide the constants. For a 1920×1080 screen, height =
        // 800·1080/1536 = 562.5 and width = 312/800·562.5 ≈ 219.4. The rect is then x 0, y ≈
        // 0.479, width ≈ 0.114 and height 576/1536 = 0.375.
        float height = LightManageBehaviour.height * Screen.height / (1536f);
        float width = (LightManageBehaviour.width - offset) / (LightManageBehaviour.height) * height;
        myCamera.rect = new Rect(0f, (Screen.height - height) / (Screen.height), 1f - (Screen.width - width) / (Screen.width), 1f - (Screen.height - 576f * Screen.height / 1536f) / (Screen.height));
        screenWidth = Screen.width;
        screenHeight = Screen.height;
    }

    /// <summary>
    /// 创建灯光icon
    /// </summary>
    /// <param name="lightID"></param>
    /// <param name="type">0为点光源，1为聚光源</param>
    public void CreateLightIcon(string lightID, int type)
    {
        Vector3 pos = DataManager.GetItemPos(lightID);
        var lightIcon = CreateObj();
        lightIcon.GetComponent<SpriteRenderer>().color = norColor;
        lightIcon.transform.GetComponent<SpriteRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        // The icon sits at the light's x and z, at height 10.
        lightIcon.transform.position = new Vector3(pos.x, 10, pos.z);
        lightIcon.name = lightID;
        lightIcon.gameObject.SetActive(true);

        // Type 0 shows the pointLight child and type 1 shows the shootLight child. Any other value
        // leaves both children as they were on the pooled object.
        switch (type)
        {
            case 0:
                lightIcon.transform.Find("pointLight").gameObject.SetActive(true);
                lightIcon.transform.Find("shootLight").gameObject.SetActive(false);
                break;
            case 1:
                lightIcon.transform.Find("pointLight").gameObject.SetActive(false);
                lightIcon.transform.Find("shootLight").gameObject.SetActive(true);
                break;
            default:
                break;
        }
        // Add throws if this ID already has an icon.
        lightDict.Add(lightID, lightIcon);
    }

    /// <summary>
    ///  实时更新灯光的坐标
    /// </summary>
    public void UpdateLightsPosition()
    {
        // Only selected lights are moved. An ID in selectList that has no icon throws
        // KeyNotFoundException.
        for (int i = 0; i < selectList.Count; i++)
        {
            Vector3 pos = DataManager.GetItemPos(selectList[i]);
            lightDict[selectList[i]].transform.position = new Vector3(pos.x, 10, pos.z);
        }

    }
    /// <summary>
    /// 根据选中的灯光选择可以选择的灯头
    /// </summary>
    public void CanChooseLights(string id)
    {
        List<Lighting> lights = HousePlanHelper.GetLightingsByAttachId(id);
        List<string> ids = new List<string>();
        foreach (var light in lights)
        {
            ids.Add(light.Id);
        }

        // With LeftShift held, icons of lights attached to id are shown and all other icons are
        // hidden. The icon for id itself is shown either way.
        if (Input.GetKey(KeyCode.LeftShift))
        {
            foreach (var item in lightDict.Keys)
            {
                if (!ids.Contains(item))
                {
                    HideOtherLight(item, false);
                }
                else
                {
                    HideOtherLight(item, true);
                }
            }
        }
        HideOtherLight(id, true);
    }

    /// <summary>
    /// 开关灯光的显示或者不显示
    /// </summary>
    /// <param name="lightId"></param>
    /// <param name="isTrue"></param>
    public void HideOtherLight(string lightId, bool isTrue)
    {
        if (lightDict.ContainsKey(lightId))
        {
            lightDict[lightId].gameObject.SetActive(isTrue);
        }
    }
    void SetIconColor(GameObject obj, Color color)
    {
        obj.transform.Find("pointLight").GetComponent<SpriteRenderer>().color = color;
        obj.transform.Find("shootLight").GetComponent<SpriteRenderer>().color = color;
    }

    /// <summary>
    /// 改变选中物体颜色
    /// </summary>
    public void ChangeOneSelect(string lightID)
    {
        bool iscontain = false;
        // Each call toggles the light. The first call tints it, records it and moves it last among
        // its siblings; the next call restores norColor and removes it.
        if (selectList.Contains(lightID))
        {
            iscontain = true;
        }
        if (!iscontain)
        {
            lightDict[lightID].GetComponent<SpriteRenderer>().color = selectColor;
            selectList.Add(lightID);
            lightDict[lightID].transform.SetAsLastSibling();
        }
        else
        {
            lightDict[lightID].GetComponent<SpriteRenderer>().color = norColor;
            selectList.Remove(lightID);
        }
    }
    /// <summary>
    /// 全部取消
    /// </summary>
    public void ClearAllSelectLight()
    {
        // Each selected toggle is switched off in the UI. ResetAllLight then recolours every icon,
        // not only the selected ones.
        foreach (var item in selectList)
        {
            lightDict[item].GetComponent<SpriteRenderer>().color = norColor;
            (UIManager.Instance.GetController(UIType.LightManageView) as LightManageController).ChangeToggleIson(item, false);
        }
        selectList.Clear();
        ResetAllLight();
    }

    /// <summary>
    /// 重置所有灯光颜色
    /// </summary>
    public void ResetAllLight()
    {
        foreach (var item in lightDict.Values)
        {
            item.GetComponent<SpriteRenderer>().color = norColor;
        }
    }
    /// <summary>
    /// 销毁灯光
    /// </summary>
    /// <param name="Id"></param>
    public void DestroyLight(string Id)
    {
       
        // The whole selection list is cleared, but the remaining icons keep their colours.
        GameObject obj = lightDict[Id];
        lightDict.Remove(Id);
        DequeuePool(obj);
        selectList.Clear();
    }

    /// <summary>
    /// 销毁所有灯光
    /// </summary>
    public void DestoryAllLight()
    {
       
        // The dictionary is cleared after the loop, because removing entries while enumerating
        // Values would throw.
        foreach (var item in lightDict.Values)
        {
            DequeuePool(item);
        }
        lightDict.Clear();
        selectList.Clear();
    }
    /// <summary>
    /// 把对象放入物体池
    /// </summary>
    /// <param name="obj"></param>
    public void DequeuePool(GameObject obj)
    {
        // This enqueues the object for reuse. The scale is reset to (2, 2, 0) and the object is
        // moved under poolTra and deactivated.
        objQueue.Enqueue(obj);
        obj.transform.localScale = new Vector3(2, 2, 0);
        obj.transform.parent = poolTra;
        obj.SetActive(false);
    }

    /// <summary>
    /// 从物体池里获得物体
    /// </summary>
    /// <returns></returns>
    public GameObject CreateObj()
    {
        GameObject objCtrl;
        // A pooled object comes back inactive and keeps its old name and colours until the caller
        // sets them. CreateLightIcon does this.
        if (objQueue.Count > 0)
        {
            objCtrl = objQueue.Dequeue();
            objCtrl.transform.parent = lightListTra;
        }
        else
        {
            objCtrl = Instantiate(instanceObj, lightListTra);
        }
        return objCtrl;
    }
}
