/*
 * Drives the orientation step of a model editor. Awake caches the editor camera and the model from
 * UploadModelManager, builds the helper plane, and shows either the size panel or the map panel
 * depending on renderType. Each time the panel is enabled, it narrows the camera's culling mask
 * for models, prepares the model's colliders, and rebuilds the plane if the mould type has changed
 * since the last build. Disabling it restores a Goods-only mask. Helpers are placed by briefly
 * parenting them to the model and then moving them under AiderRoot, and OnAttachPointMove steps
 * the helper point toward the model's faces in half-size steps.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class SetOrientationPanel : MonoBehaviour
{
    private GameObject forward;
    private GameObject back;
    private GameObject left;
    private GameObject right;
    private GameObject up;
    private GameObject down;

    private GameObject modelPanel;
    private GameObject mapPanel;

    private GameObject model;
    private GameObject attachPlane;     //辅助平面
    private GameObject attachPoint;     //辅助点，碰撞点，（贴图物体的碰撞点）

    private Camera goodsCamera;
    /// <summary>
    /// Mould type the plane was last built for; PlaneUpdata sets it, and OnEnable compares it to
    /// decide whether to rebuild.
    /// </summary>
    private string type = string.Empty;
    /// <summary>
    /// None and Center have no case in OnAttachPointMove, so they leave the point where it is.
    /// </summary>
    public enum MoveDirection
    {
        None = 0,
        Forward,
        Back,
        Left,
        Right,
        Up,
        Down,
        Center
    }
    #region 生命周期
    private void OnDisable()
    {
        int goodLayer = LayerMask.NameToLayer("Goods");
        if (goodsCamera)
        {
            // Only the Goods layer stays visible. Example: if Goods is layer 8, the mask is 1 << 8
            // = 256.
            goodsCamera.cullingMask = 1 << goodLayer;
        }
    }

    private void OnEnable()
    {
        // The culling mask is narrowed only for model rendering; map rendering keeps whatever mask
        // is current.
        if (Singleton<UploadModelManager>.Instance.renderType.Equals(RenderType.Model))
        {
            SetLayer();
        }
        EditModelManager.instance.OnOrientationViewOpen();
        Singleton<UploadModelManager>.Instance.ClearChildCollider(model);

        // Ensures the model has a BoxCollider after its child colliders have been cleared.
        BoxCollider modelCollider = Singleton<UploadModelManager>.Instance.model.GetComponent<BoxCollider>();
        if (modelCollider == null)
        {
            modelCollider = Singleton<UploadModelManager>.Instance.model.AddComponent<BoxCollider>();
        }

        // Rebuilds only when a type has been recorded and it differs from the current mould type.
        if (type.Equals(String.Empty) || type.Equals(Singleton<UploadModelManager>.Instance.mouldType)) return;
        PlaneUpdata();
    }

    private void SetLayer()
    {
        int goodLayer = LayerMask.NameToLayer("Goods");

        int layer = LayerMask.NameToLayer(Singleton<UploadModelManager>.Instance.mouldType);
        if (Singleton<UploadModelManager>.Instance.assistPlaneType.Equals(AssistPlaneType.Celling))
        {
            layer = LayerMask.NameToLayer("DD");
        }
        else if (Singleton<UploadModelManager>.Instance.assistPlaneType.Equals(AssistPlaneType.Wall))
        {
            layer = LayerMask.NameToLayer("QM");
        }
        else
        {
            layer = LayerMask.NameToLayer("DM");
        }
        // Shows the assist-plane layer plus Goods. Example: layer 9 with Goods on 8 gives 512 +
        // 256 = 768.
        goodsCamera.cullingMask = (1 << layer) + (1 << goodLayer);
    }

    void Awake()
    {
        // Cached here because Unity runs Awake before OnEnable, and SetLayer needs the camera.
        goodsCamera = CameraControl.Instance.GetCamera(CameraView.ModelEditorView);
        model = Singleton<UploadModelManager>.Instance.model;

        modelPanel = transform.Find("AdjustSizePanel").gameObject;
        mapPanel = transform.Find("MapPanel").gameObject;

        CreateAttachPlane();

        if (Singleton<UploadModelManager>.Instance.renderType.Equals(RenderType.Map))
        {
            modelPanel.SetActive(false);
            mapPanel.SetActive(true);
        }
        else
        {
            modelPanel.SetActive(true);
            mapPanel.SetActive(false);
        }
    }
    #endregion

    #region 按钮点击事件

    private void OnAttachPointMove(MoveDirection direction)
    {
        Vector3 sc = EditModelManager.instance.GetSize(model);
        Vector3 mp = model.transform.position;
        Vector3 ap = attachPoint.transform.position;


        // Each press moves the point half the model size along one axis, unless it already sits on
        // that side's face. Example: centre x 0, size x 2: Left moves the point from 0 to 1, and a
        // second Left reports the bound.
        switch (direction)
        {
            case MoveDirection.Back:
                if (!IsAlreadyArriveBoundary(mp.z - sc.z / 2, ap.z))
                {
                    attachPoint.transform.position -= new Vector3(0, 0, sc.z / 2);
                }
                else
                {
                    // Passes -1 as the code, with the bound message, to the shared error handler.
                    HTTPEvents.ErrorHandle(-1, InfoStr.Reach_Model_Bound);
                }
                break;
            case MoveDirection.Forward:
                if (!IsAlreadyArriveBoundary(mp.z + sc.z / 2, ap.z))
                {
                    attachPoint.transform.position += new Vector3(0, 0, sc.z / 2);
                }
                else
                {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Reach_Model_Bound);
                }
                break;
            case MoveDirection.Up:
                if (!IsAlreadyArriveBoundary(mp.y + sc.y / 2, ap.y))
                {
                    attachPoint.transform.position += new Vector3(0, sc.y / 2, 0);
                }
                else
                {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Reach_Model_Bound);
                }
                break;
            case MoveDirection.Down:
                if (!IsAlreadyArriveBoundary(mp.y - sc.y / 2, ap.y))
                {
                    attachPoint.transform.position -= new Vector3(0, sc.y / 2, 0);
                }
                else
                {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Reach_Model_Bound);
                }
                break;
            // Left moves toward +x and Right toward -x.
            case MoveDirection.Left:
                if (!IsAlreadyArriveBoundary(mp.x + sc.x / 2, ap.x))
                {
                    attachPoint.transform.position += new Vector3(sc.x / 2, 0, 0);
                }
                else
                {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Reach_Model_Bound);
                }
                break;
            case MoveDirection.Right:
                if (!IsAlreadyArriveBoundary(mp.x - sc.x / 2, ap.x))
                {
                    attachPoint.transform.position -= new Vector3(sc.x / 2, 0, 0);
                }
                else
                {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Reach_Model_Bound);
                }
                break;
        }
    }

    /// <summary>
    /// 判断是否到达边界
    /// </summary>
    /// <param name="boundaryPos"></param>
    /// <param name="attachPointPos"></param>
    /// <returns></returns>
    private bool IsAlreadyArriveBoundary(float boundaryPos, float attachPointPos)
    {
        float error = 0.005f;
        // Open interval of ±0.005 around the boundary. Example: for a boundary at 1.0, 0.996
        // counts as arrived and 1.005 does not.
        if (boundaryPos - error < attachPointPos && attachPointPos < boundaryPos + error)
        {
            return true;
        }
        return false;
    }
    #endregion

    #region 创建辅助平面
    /// <summary>
    /// 创建辅助平面
    /// </summary>
    private void CreateAttachPlane()
    {
        // The plane starts inactive, and both managers get the same reference.
        attachPlane = Instantiate(EditModelManager.instance.attachPlanePrefab);
        attachPlane.SetActive(false);
        Singleton<UploadModelManager>.Instance.attachPlane = attachPlane;
        EditModelManager.instance.attachPlane = attachPlane;
        PlaneUpdata();
    }

    /// <summary>
    /// 更新辅助平面
    /// </summary>
    private void PlaneUpdata()
    {
        var scale = GetPlaneScale();
        Vector3 modelScale = EditModelManager.instance.GetSize(Singleton<UploadModelManager>.Instance.model);
        // Parenting with the world position kept, then zeroing localPosition, puts the plane at
        // the model's origin. Its localScale is then measured in the model's space.
        attachPlane.transform.SetParent(Singleton<UploadModelManager>.Instance.model.transform, true);
        attachPlane.transform.localPosition = Vector3.zero;
        attachPlane.transform.localScale = scale;

        Singleton<UploadModelManager>.Instance.SetAsGoodLayer(attachPlane);

        float halfHeight = modelScale.y / 2;
        switch (Singleton<UploadModelManager>.Instance.assistPlaneType)
        {
            case AssistPlaneType.Celling:
                attachPlane.transform.rotation = Quaternion.identity;
                // Ceiling: the plane is raised half the model height and offset by PanelCenter.
                attachPlane.transform.position += new Vector3(0, halfHeight, 0) + EditModelManager.instance.PanelCenter;
                break;
            case AssistPlaneType.Wall:
                attachPlane.transform.rotation = Quaternion.identity;
                // Wall: rotated 90° about x so it stands upright, then pushed back along z by half
                // the model depth minus the centre's z.
                attachPlane.transform.Rotate(new Vector3(90, 0, 0));
                attachPlane.transform.position -= new Vector3(0, 0, (Singleton<UploadModelManager>.Instance.modelSize.z / 2 - Singleton<UploadModelManager>.Instance.Center.z));
                break;
            default:
                attachPlane.transform.rotation = Quaternion.identity;
                attachPlane.transform.position += new Vector3(0, -1 * halfHeight, 0) + EditModelManager.instance.PanelCenter;
                break;
        }

        // Moving under AiderRoot with the world transform kept holds the final position and scale,
        // and type records what the plane was built for.
        attachPlane.transform.SetParent(EditModelManager.instance.AiderRoot, true);
        type = Singleton<UploadModelManager>.Instance.mouldType;
    }
    /// <summary>
    /// 创建辅助点
    /// </summary>
    private void CreateAttachPoint()
    {
        attachPoint = Instantiate(EditModelManager.instance.attachPointPrefab);
        EditModelManager.instance.attachPoint = attachPoint;
        Vector3 scale = GetPointScale();
        Vector3 modelScale = EditModelManager.instance.GetSize(Singleton<UploadModelManager>.Instance.model);
        // Same placement pattern as the plane: start at the model origin in model space, offset by
        // the attach type, then move under AiderRoot.
        attachPoint.transform.SetParent(Singleton<UploadModelManager>.Instance.model.transform, true);
        attachPoint.transform.localPosition = Vector3.zero;
        attachPoint.transform.localScale = scale;

        Singleton<UploadModelManager>.Instance.SetAsGoodLayer(attachPoint);

        float halfHeight = modelScale.y / 2;
        float halfWeight = modelScale.x / 2;
        switch (EditModelManager.instance.modelAttachType)
        {
            case ModelAttachType.Wall:
                // Wall attachment offsets the point half the model width along +x; Ceiling and
                // Floor move it up or down by half the height.
                attachPoint.transform.position += new Vector3(halfWeight, 0, 0);
                break;
            case ModelAttachType.Celling:
                attachPoint.transform.position += new Vector3(0, halfHeight, 0);
                break;
            case ModelAttachType.Floor:
                attachPoint.transform.position += new Vector3(0, -halfHeight, 0);
                break;
            default:
                break;
        }
        attachPoint.transform.SetParent(EditModelManager.instance.AiderRoot, true);
    }
    private Vector3 GetPlaneScale()
    {
        float maxSide = EditModelManager.instance.GetModelMaxSide();
        // The plane spans 1.2 times the largest model side and is nearly flat. Example: maxSide 2
        // gives (2.4, 0.00001, 2.4).
        return new Vector3(1.2f * maxSide, 0.00001f, 1.2f * maxSide);
    }
    private Vector3 GetPointScale()
    {
        float maxSide = EditModelManager.instance.GetModelMaxSide();
        // The point marker is 5% of the largest side on each axis. Example: maxSide 2 gives 0.1.
        return new Vector3(0.05f * maxSide, 0.05f * maxSide, 0.05f * maxSide);
    }
    #endregion
}
