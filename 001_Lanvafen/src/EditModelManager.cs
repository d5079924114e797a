/*
 * Builds and maintains the editing helpers around the model held in
 * UploadModelManager.Instance.model. Awake finds template objects under this component and binds
 * the lamp and lamp-axis lists to their templates. It also clones the axis indicator and fits a
 * BoxCollider to the model, recording its size and center both here and on UploadModelManager.
 * Bounds come from averaging renderer centers and then enclosing every renderer box; the longest
 * side scales the attach plane and point, which are placed in model space and then moved under the
 * "aider" root. The view-open methods switch between a root collider with a ModelController and
 * per-renderer MeshColliders without one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Awake reads UploadModelManager.Instance.model, so the model must be loaded before this component
/// wakes, and each path passed to Find there must exist or the .gameObject access throws.
/// </summary>
public class EditModelManager : MonoBehaviour
{
    #region 单例
    /// <summary>
    /// Set in Awake without checks, so with several instances the last one to wake is the one
    /// reached here; the Reput methods also go through this field for AiderRoot.
    /// </summary>
    public static EditModelManager instance;
    /// <summary>
    /// 选中的型材ID
    /// </summary>
    public int modelID=0;

    #endregion
    /// <summary>
    /// 灯
    /// </summary>
    public GameObject lamp;
    /// <summary>
    /// 灯轴
    /// </summary>
    public GameObject lampAxis;
    /// <summary>
    /// 辅助平面模板
    /// </summary>
    public GameObject attachPlanePrefab;
    /// <summary>
    /// 挂载点
    /// </summary>
    public GameObject attachPointPrefab;
    /// <summary>
    /// 对象池的父节点
    /// </summary>
    public Transform poolRoot;
    /// <summary>
    /// 挂载点
    /// </summary>
    public GameObject attachPoint;
    /// <summary>
    /// 辅助平面
    /// </summary>
    public GameObject  attachPlane;
    /// <summary>
    /// 灯对象池
    /// </summary>
    public List<GameObject> lampPool = new List<GameObject>();
    /// <summary>
    /// 灯轴对象池
    /// </summary>
    public List<GameObject> lampAxisPool = new List<GameObject>();
    /// <summary>
    /// 字典对象池
    /// </summary>
    Dictionary<List<GameObject>, GameObject> dicPool = new Dictionary<List<GameObject>, GameObject>();
    /// <summary>
    /// 挂载方式
    /// </summary>
    public ModelAttachType modelAttachType = ModelAttachType.Floor;

    /// <summary>
    /// 之前点击的灯
    /// </summary>
    GameObject selectedLight;
    /// <summary>
    /// 灯的集合
    /// </summary>
    public List<GameObject> lightsList = new List<GameObject>();

    /// <summary>
    /// 辅助轴坐标系的父对象
    /// </summary>
    Transform aiderRoot;
    /// <summary>
    /// 辅助坐标轴
    /// </summary>
    public GameObject positiveObj;
    public GameObject clickPlane;
    public GameObject AttachmentTx;
    public GameObject upsideDown;
    public GameObject leftAndRight;
    /// <summary>
    /// Made on first read under the model's parent and named "aider"; because of Unity's overloaded
    /// null comparison, a destroyed root is recreated on the next read.
    /// </summary>
    public Transform AiderRoot
    {
        get
        {
            if (null == aiderRoot)
            {
                GameObject go = new GameObject();
                go.transform.SetParent(UploadModelManager.Instance.model.transform.parent);
                go.name = "aider";
                aiderRoot = go.transform;
            }
            return aiderRoot;
        }
    }

    void Awake()
    {
        instance = this;
        AttachmentTx = this.transform.Find("AdjustOrientationPanel/AttachmentTx").gameObject;
        upsideDown = this.transform.Find("AdjustOrientationPanel/upsideDownBtn").gameObject;
        leftAndRight = this.transform.Find("AdjustOrientationPanel/leftAndRightBtn").gameObject;
        lamp = this.transform.Find("Templates/Lamp").gameObject;
        lampAxis = this.transform.Find("Templates/LampAxis").gameObject;
        attachPlanePrefab = this.transform.Find("Templates/AssistPlane").gameObject;
        attachPointPrefab = this.transform.Find("Templates/AttachPoint").gameObject;
        clickPlane = this.transform.Find("Templates/ClickObj").gameObject;
        poolRoot = transform.Find("PoolRoot");
        // The list objects themselves are the dictionary keys, compared by reference, so
        // GetFromPool only finds a template when given these exact instances.
        BindPool(lamp, lampPool);
        BindPool(lampAxis, lampAxisPool);
        AddPositive();
        AddParentCollider(UploadModelManager.Instance.model);

    }

    void Start()
    {
       
    }

    public Vector3 moldSize = Vector3.zero;
    /// <summary>
    /// Base offsets in the model's local space; the Reput methods multiply them, so a multiple of 2
    /// doubles the distance from the model's pivot.
    /// </summary>
    public Vector3 oldLocalPointPos = Vector3.zero;
    public Vector3 oldLocalPlanePos = Vector3.zero;
    /// <summary>
    /// 添加X轴创建物体
    /// </summary>
    public GameObject arrowObjX;
    void AddArrowObjX()
    {
        // All three arrows clone the same resource and differ only in the rotation added
        // afterwards: 0,90,90 here, none for Y, and 90,0,90 for Z.
        arrowObjX = Instantiate(Resources.Load<GameObject>("EditModel/jiantou02"));
        arrowObjX.name = "ArrowObjX";
        // Child 0 is the object that gets the collider in ArrowObjSetInfo, so renaming it makes a
        // hit on that collider report the axis name.
        arrowObjX.transform.GetChild(0).name = "ArrowObjX";
        arrowObjX.transform.eulerAngles += new Vector3(0, 90, 90);
        ArrowObjSetInfo(arrowObjX);
    }

    /// <summary>
    /// 添加Y轴创建物体
    /// </summary>
    public GameObject arrowObjY;
    
    void AddArrowObjY()
    {
        arrowObjY = Instantiate(Resources.Load<GameObject>("EditModel/jiantou02"));
        arrowObjY.name = "ArrowObjY";
        arrowObjY.transform.GetChild(0).name = "ArrowObjY";
        ArrowObjSetInfo(arrowObjY);
    }

    /// <summary>
    /// 轴向Z指示箭头
    /// </summary>
    public GameObject arrowObjZ;
    /// <summary>
    /// 添加Z轴创建物体
    /// </summary>
    void AddArrowObjZ()
    {
        arrowObjZ = Instantiate(Resources.Load<GameObject>("EditModel/jiantou02"));
        arrowObjZ.name = "ArrowObjZ";
        arrowObjZ.transform.GetChild(0).name = "ArrowObjZ";
        arrowObjZ.transform.eulerAngles += new Vector3(90, 0, 90);
        ArrowObjSetInfo(arrowObjZ);
    }
    void ArrowObjSetInfo(GameObject obj)
    {
        obj.layer = LayerMask.NameToLayer("Goods");
        obj.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("Goods");
        if (UploadModelManager.Instance.renderType.Equals(RenderType.Map))
        {
            // In Map render type the arrow is still fully configured but left inactive.
            obj.SetActive(false);
        }
        // Scale is set before parenting; SetParent keeps the world pose by default, so the 0.002
        // world scale stays and the local scale absorbs the parent's scale.
        obj.transform.localScale = Vector3.one / 500;
        obj.transform.SetParent(UploadModelManager.Instance.model.transform.parent);
        MeshCollider collider = obj.transform.GetChild(0).gameObject.AddComponent<MeshCollider>();
        collider.convex = true;
        // Reading .material gives this renderer its own material instance, so the recolor to
        // (14,153,210) leaves the prefab's shared material unchanged.
        Material material = obj.transform.GetChild(0).GetComponent<MeshRenderer>().material;
        Color color = new Color32(14, 153, 210, 255);
        material.SetColor("_Color", color);
    }
    /// <summary>
    /// 添加轴创建物体
    /// </summary>
    void AddPositive()
    {
      positiveObj=Instantiate(transform.Find("Templates/Positive").gameObject);
        positiveObj.layer = LayerMask.NameToLayer("Goods");
        positiveObj.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("Goods");
        // The clone is handed to UploadModelManager, through which EditModelView shows and hides
        // it per tab.
        UploadModelManager.Instance.positiveObj = positiveObj;
        if (UploadModelManager.Instance.renderType.Equals(RenderType.Map))
        {
            UploadModelManager.Instance.positiveObj.SetActive(false);
        }
        // Placed 70 world units along +Z from the model at half scale; the true flag keeps that
        // world placement when reparenting.
        positiveObj.transform.position = UploadModelManager.Instance.model.transform.position+new Vector3(0,0,70);
        positiveObj.transform.localScale = Vector3.one / 2;
        positiveObj.transform.SetParent(UploadModelManager.Instance.model.transform.parent, true);
    }

    #region 放回对象池
    /// <summary>
    /// 放回对象到对象池中
    /// </summary>
    /// <param name="child"></param>
    /// <param name="pool"></param>
    public void PutIntoPool(GameObject child, List<GameObject> pool)
    {
        // The local pose is kept, now relative to poolRoot, and the object stays active; the
        // Contains check stops one object from being listed, and later handed out, twice.
        child.transform.SetParent(poolRoot.transform, false);
        if (!pool.Contains(child))
        {
            pool.Add(child);
        }
    }
    #endregion

    #region 从对象池中拿
    /// <summary>
    /// 从对象池中拿出来
    /// </summary>
    /// <param name="pool"></param>
    /// <returns></returns>
    public GameObject GetFromPool(List<GameObject> pool)
    {
        GameObject go = null;
        // Objects are reused from the front while PutIntoPool appends at the back; an empty list
        // clones its bound template without a parent, and a list that was never bound throws
        // KeyNotFoundException.
        if (pool.Count > 0)
        {
            go = pool[0];
            pool.RemoveAt(0);
        }
        else
        {
            //克隆
            go = Instantiate(dicPool[pool]);
        }
        return go;
    }
    #endregion

    #region 绑定对象池
    /// <summary>
    /// 绑定对象池
    /// </summary>
    void BindPool(GameObject  template,List<GameObject> pool)
    {
        // Rebinding a list swaps its template and keeps the objects already stored in it.
        if (dicPool.ContainsKey(pool))
        {
            dicPool[pool] = template;
        }
        else
        {
            dicPool.Add(pool, template);
        }
    }

    #endregion

    #region 计算模型的中心点

    /// <summary>
    /// 计算模型的中心点
    /// </summary>
    /// <returns></returns>
    public Vector3 GetCenter(GameObject modelParent)
    {
        // Unweighted mean of the world-space centers of the active renderers: boxes centered at
        // (0,0,0) and (4,0,0) give (2,0,0) whatever their sizes.
        Vector3 pos = Vector3.zero;
        Renderer[] renderers = modelParent.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            pos += renderers[i].bounds.center;
        }
        //计算总体位置的平均值
        pos /= renderers.Length;
        return pos;
    }

    #endregion

    #region 获取模型的尺寸

    /// <summary>
    /// 获取模型的尺寸
    /// </summary>
    /// <returns></returns>
    public Vector3 GetSize(GameObject modelParent)
    {
        return GetBounds(modelParent).size;
    }

    #endregion
    #region 计算模型的包围盒

    /// <summary>
    /// 计算模型的包围盒
    /// </summary>
    /// <returns></returns>
    public Bounds GetBounds(GameObject modelParent)
    {
        // The mean center lies inside the union of the renderer boxes, so enclosing each box
        // yields exactly that union: x ranges [0,2] and [4,6] give a mean of 3 and a result
        // spanning [0,6], size 6.
        Vector3 pos = GetCenter(modelParent);
        //我们得到所有子物体的包围盒
        Bounds bounds = new Bounds(pos, Vector3.zero);
        Renderer[] renderers = modelParent.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            bounds.Encapsulate(renderers[i].bounds);
        }
        return bounds;

    }

    #endregion

    #region 给自身子级添加MeshCollider组件
    /// <summary>
    /// 给自身子级添加MeshCollider组件
    /// </summary>
    public void AddChildCollider(GameObject modelParent)
    {
        Renderer[] rs = modelParent.GetComponentsInChildren<Renderer>();
        foreach (Renderer child in rs)
        {
            //检测孩子是否已经带有碰撞器
            Collider collider = child.gameObject.GetComponent<Collider>();

            if (collider != null)
            {
                // Destroy is deferred to the end of the frame, so the old collider and the new
                // MeshCollider coexist until then; only one collider per object is found and
                // removed.
                GameObject.Destroy(collider);
            }
            child.gameObject.AddComponent<MeshCollider>();
        }
    }

    #endregion 

    #region 给父级添加boxcollider
    /// <summary>
    /// 给父级添加boxcollider
    /// </summary>
    public void AddParentCollider(GameObject modelParent)
    {
        // Fits one BoxCollider on the root in the model's own frame and publishes its size and
        // center to this class and to UploadModelManager.
        Transform tow = modelParent.transform;
         //记录下每级的信息
        Vector3 oldPosition = tow.position;
        Quaternion oldRotation = tow.rotation;
        Vector3 oldScale = tow.localScale;
        // 把每级上的物体归0 ，目的是为了把大小求出来后 我在把他们都设置回去
        tow.position = Vector3.zero; // 把模型的位置设为原点
        // Renderer bounds are world-space axis-aligned boxes; measuring with the root at the
        // origin and unrotated keeps the current rotation from enlarging the box.
        tow.rotation = Quaternion.Euler(Vector3.zero);
        tow.localScale = Vector3.one;

        // 先把所有的碰撞器移除掉，以免碰撞器超出业务的模型客户Bound
        Collider[] cs = tow.GetComponentsInChildren<Collider>();
        foreach (Collider c in cs)
        {
          // Removed at once, child MeshColliders included, so the BoxCollider added below is the
          // only collider left.
          DestroyImmediate(c);
        }
        Vector3 pos  = Vector3.zero;
        Renderer[] rs = tow.GetComponentsInChildren<Renderer>();
        //累加所有模型的中心点
        foreach (Renderer r in rs)
        {
            pos += r.bounds.center;
        }
        //求出每个模型的平均中心点
        pos /= tow.GetComponentsInChildren<Renderer>().Length;
        //bounds 是一个关于中心点的包围盒
        Bounds bounds = new Bounds(pos, Vector3.zero);

        //包含了模型的信息
        foreach (Renderer r in rs)
        {
            //找到右上角的情况，右上角的值赋值给bounds.m_Extents
            bounds.Encapsulate(r.bounds);
        }
        //tow这个对象增加一个盒子属性盒子包含的范围就是bounds计算的
        BoxCollider box = tow.gameObject.AddComponent<BoxCollider>();
        // tow.position is zero at this point, so the center equals bounds.center; as local values,
        // the size and center follow the model once its pose is restored.
        box.center = bounds.center - tow.position;
        box.size = bounds.size;
        moldSize = bounds.size;
        UploadModelManager.Instance.modelSize = bounds.size;
        PanelCenter = box.center;
        UploadModelManager.Instance.Center = box.center;
        //还原之前的值
        tow.position = oldPosition;
        tow.rotation = oldRotation;
        tow.localScale = oldScale;


    }
    #endregion


    public Vector3 PanelCenter = Vector3.zero;

    /// <summary>
    /// 重新生成辅助平面  
    /// </summary>
    public void ReputAttachPlane(float multiple)
    {
        GameObject model = UploadModelManager.Instance.model;
        if (model == null || attachPlane == null) return;

        float maxSide = GetModelMaxSide();

        // Parenting to the model first puts the scale and position below in model space; moving
        // under AiderRoot with the world pose kept then stops later model moves from carrying it
        // along. A longest side of 10 gives a 12 by 12, nearly flat plane.
        attachPlane.transform.SetParent(model.transform,true);
        attachPlane.transform.localScale = new Vector3(1.2f * maxSide, 0.000001f, 1.2f * maxSide);
        attachPlane.transform.localPosition = oldLocalPlanePos*multiple;

        attachPlane.transform.SetParent(instance.AiderRoot,true);
    }

    public void ReputAttachPoint(float multiple)
    {
        GameObject model = UploadModelManager.Instance.model;
        if (model == null || attachPoint == null) return;
        float maxSide = GetModelMaxSide();
        attachPoint.transform.SetParent(model.transform, true);
        attachPoint.transform.localPosition = oldLocalPointPos * multiple;
        // Same parent round trip as the plane; a longest side of 10 gives a point scale of 0.5 on
        // each axis.
        attachPoint.transform.localScale = new Vector3(0.05f * maxSide, 0.05f* maxSide, 0.05f* maxSide);
        attachPoint.transform.SetParent(instance.AiderRoot, true);
    }
    /// <summary>
    /// 得到模型的最长边
    /// </summary>
    public float GetModelMaxSide()
    {
        // Uses world-space bounds, so the model's rotation and scale count; a size of (3,8,5)
        // gives 8.
        Vector3 size = GetBounds(UploadModelManager.Instance.model).size;
        float[] array = new float[3];
        array[0] = size.x;
        array[1] = size.y;
        array[2] = size.z;
        return array.Max();
    }

    /// <summary>
    /// Clears child colliders through UploadModelManager, enables the root collider, and adds or
    /// re-enables the ModelController; OnTypeViewOpen reverses each of these steps.
    /// </summary>
    public void OnOrientationViewOpen()
    {
        GameObject go = UploadModelManager.Instance.model;
        UploadModelManager.Instance.ClearChildCollider(go);
        EnabelModelParentCollider(go);
        AddModelController();
        ShowPlaneAndPoint();
    }

    public void OnLightViewOpen()
    {
        DestroyModelController();
        HidePlaneAndPoint();
    }

    public void OnTypeViewOpen()
    {
        GameObject go = UploadModelManager.Instance.model;
        DisableModelParentCollider(go);
        AddChildCollider(go);
        DestroyModelController();
        HidePlaneAndPoint();
    }

    public void DestroyModelController()
    {
        // DestroyImmediate removes it at once, so a GetComponent call later in the same frame, as
        // in AddModelController, no longer finds it.
        GameObject go = UploadModelManager.Instance.model;
        ModelController controller = go.GetComponent<ModelController>();
        if (controller != null)
            DestroyImmediate(controller);
    }

    public void AddModelController()
    {
        GameObject go = UploadModelManager.Instance.model;
        ModelController controller = go.GetComponent<ModelController>();
        // An existing controller, possibly disabled, is re-enabled instead of a second one being
        // added.
        if (controller == null)
        {
            go.AddComponent<ModelController>();
        }
        else
        {
            controller.enabled = true;
        }
    }

    /// <summary>
    /// 隐藏辅助平面和点
    /// </summary>
    public void HidePlaneAndPoint()
    {
        // Acts only when both exist; if either is missing, neither is hidden.
        if (attachPoint != null && attachPlane != null)
        {
            attachPlane.SetActive(false);
            attachPoint.SetActive(false);
        }
    }

    /// <summary>
    /// 显示辅助平面和点
    /// </summary>
    public void ShowPlaneAndPoint()
    {
        if (attachPoint != null && attachPlane != null)
        {
        }
    }

    /// <summary>
    /// 允许模型的父级上的碰撞器可用
    /// </summary>
    /// <param name="modelParent"></param>
    public void EnabelModelParentCollider(GameObject modelParent)
    {
        // Only the first Collider on the object itself is touched; child colliders keep their
        // state.
        Collider collider = modelParent.GetComponent<Collider>();
        if (collider != null) collider.enabled = true;
    }

    /// <summary>
    /// 禁用模型的父级上的碰撞器可用
    /// </summary>
    /// <param name="modelParent"></param>
    public void DisableModelParentCollider(GameObject modelParent)
    {
        Collider collider = modelParent.GetComponent<Collider>();
        if (collider != null) collider.enabled = false;
    }
}
