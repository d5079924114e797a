/*
 * Turns a pointer drag over a UI image into a floating copy that follows the pointer under the
 * nearest Canvas, for both mouse and VR controller input. BeginDrag remembers the source rectangle
 * under the pointer. Drag waits for enough movement, then clones its sprite or texture into
 * m_DraggingIcon and fires OnBeginDrag; later calls move the icon and fire OnDrag. EndDrag fires
 * OnEndDrag and destroys the icon. The public CreateImage overloads start a drag from code, after
 * which the owner calls Update every frame to move and drop the icon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class DragPanel
{
    /// <summary>
    /// Optional bound: while the pointer is outside this rectangle, every move fires OnOutPanel.
    /// </summary>
    public RectTransform panel;
    public Action<GameObject> OnOutPanel, OnBeginDrag, OnDrag, OnEndDrag;
    /// <summary>
    /// lastDelta holds the start position used by the VR threshold; delta accumulates mouse
    /// movement until EndDrag resets it.
    /// </summary>
    private Vector3 lastDelta, delta;
    /// <summary>
    /// 当前正在拖拽的对象
    /// </summary>
	public GameObject m_DraggingIcon;
    /// <summary>
    /// 当前正在被拖拽的平面
    /// </summary>
    private RectTransform m_DraggingPlane;
    private RectTransform viewTransform;
    private Direction direction;
    /// <summary>
    /// Reused by Update for every frame of a drag started from code.
    /// </summary>
    private PointerEventData eventData;

    public DragPanel(RectTransform viewTransform, Direction direction, bool outPanelLimit = false)
    {
        this.viewTransform = viewTransform;
        this.direction = direction;
        // With the limit on, leaving the panel calls the private EndDrag, which destroys the icon
        // without firing OnEndDrag.
        if (outPanelLimit) this.OnOutPanel = EndDrag;
        eventData = new PointerEventData(EventSystem.current);
    }

    private ViveControllerInput input;

    /// <summary>
    /// 可以在Update中调用 模拟鼠标拖拽
    /// </summary>
    public void Update()
    {
        if (m_DraggingIcon != null)
        {
            eventData.position = Input.mousePosition;
            // Setting pointerEnter to the icon makes SetDraggedPosition use the icon's own
            // rectangle as the projection plane.
            eventData.pointerEnter = m_DraggingIcon;
            this.Drag(eventData);

            // A left click or controller button press drops the icon through the public EndDrag,
            // so OnEndDrag fires.
            if (Input.GetMouseButtonDown(0) || (ViveControllerInput.Instance && ViveControllerInput.Instance.GetButtonDown()))
            {
                EndDrag(eventData);
            }

            if (Input.GetMouseButtonUp(1))
            {
                // Releasing the right button drops the icon with OnEndDrag when MJInput.HasDrag is
                // true, and otherwise removes it silently.
                if (MJInput.HasDrag) EndDrag(eventData);
                else EndDrag();
            }
        }
    }

    /// <summary>
    /// 开始拖拽
    /// </summary>
    public void BeginDrag(PointerEventData eventData)
    {
        Vector3 pos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(viewTransform, eventData.position, Singleton<UIManager>.Instance.uiCamera, out pos))
        {
            // Ignores presses on nothing or on the view itself, so only a child image can become
            // the source.
            if (!eventData.pointerEnter || eventData.pointerEnter == viewTransform.gameObject) return;
            m_DraggingPlane = eventData.pointerEnter.transform as RectTransform;
            lastDelta = ViveControllerInput.mousePosition;
        }
    }

    /// <summary>
    /// 拖拽过程
    /// </summary>
	public void Drag(PointerEventData eventData)
    {
        if (m_DraggingIcon != null)
        {
            SetDraggedPosition(eventData);
            if (OnDrag != null) OnDrag(m_DraggingIcon);
        }
        // This is a separate check rather than an else: if OnOutPanel ended the drag during the
        // move above, the same call goes back through the start threshold.
        if (m_DraggingIcon == null)
        {
            if (CameraControl.Instance.CurrentView == CameraView.VRView)
            {
                delta = ViveControllerInput.mousePosition - lastDelta;
                // In VR the drag starts once the controller has moved at least 2 units (squared
                // length 4) from its start.
                if (delta.sqrMagnitude < 4) return;
            }
            else
            {
                delta += new Vector3(eventData.delta.x, eventData.delta.y);
                // Horizontal needs x at least 10 and x not below y. A total of (12, 5) starts the
                // drag; (12, 15) and (8, 0) keep waiting. The next line also rejects (12, -15).
                if (direction == Direction.Honrizontal && (delta.x < 10 || delta.y > delta.x)) return;
                if (direction == Direction.Honrizontal && delta.y < 0 && delta.x > 0 && Mathf.Abs(delta.y) > delta.x) return;
                if (direction == Direction.Vertical && (delta.y < 10 || delta.x > delta.y)) return;
            }

            // BeginDrag must have found a source plane, otherwise nothing is created.
            if (!m_DraggingPlane) return;
            // Prefers the Image sprite and falls back to a RawImage texture; a source with neither
            // cannot be dragged.
            var image = m_DraggingPlane.GetComponent<Image>();
            if (!image)
            {
                var rawImg = m_DraggingPlane.GetComponent<RawImage>();
                if (!rawImg) return;
                var texture = rawImg.texture;
                if (!texture) return;
                CreateImage(eventData, texture);
            }
            else
            {
                var sprite = image.sprite;
                if (!sprite) return;
                CreateImage(eventData, sprite);
            }
            // Fires once per drag, because after the icon exists later calls take the first
            // branch.
            if (OnBeginDrag != null) OnBeginDrag(m_DraggingIcon);
        }
    }

    /// <summary>
    /// 结束拖拽
    /// </summary>
	public void EndDrag(PointerEventData eventData)
    {
        m_DraggingPlane = null;

        if (m_DraggingIcon != null)
        {
            // Fires before the icon is destroyed, so handlers can still read its position.
            if (OnEndDrag != null) OnEndDrag(m_DraggingIcon);
            MonoBehaviour.Destroy(m_DraggingIcon);
            m_DraggingIcon = null;
        }
        // Resetting delta makes the next drag pass the start threshold again.
        delta = Vector3.zero;
    }

    /// <summary>
    /// Same cleanup without OnEndDrag; the GameObject parameter lets it serve as the
    /// Action&lt;GameObject&gt; OnOutPanel.
    /// </summary>
    void EndDrag(GameObject go = null)
    {
        m_DraggingPlane = null;

        if (m_DraggingIcon != null)
        {
            MonoBehaviour.Destroy(m_DraggingIcon);
            m_DraggingIcon = null;
        }
        delta = Vector3.zero;
    }

    /// <summary>
    /// Starts a drag from code, with trf as the plane and the current mouse position as the start;
    /// Update must then run every frame.
    /// </summary>
    public void CreateImage(RectTransform trf, Sprite sprite)
    {
        lastDelta = Input.mousePosition;
        m_DraggingPlane = trf;
        PointerEventData eventData = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventData.position = lastDelta;
        SetDraggingIcon(eventData);
        SetImage(m_DraggingIcon, sprite);
        SetDraggedPosition(eventData);
    }

    public void CreateImage(RectTransform trf, Texture texture, int imageSize = 512)
    {
        lastDelta = Input.mousePosition;
        m_DraggingPlane = trf;
        PointerEventData eventData = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventData.position = lastDelta;
        SetDraggingIcon(eventData);
        // The icon is sized to imageSize by imageSize, 512 by default.
        SetRawImage(m_DraggingIcon, texture, imageSize);
        SetDraggedPosition(eventData);
    }

    private void CreateImage(PointerEventData eventData, Sprite sprite)
    {
        SetDraggingIcon(eventData);
        SetImage(m_DraggingIcon, sprite);
        SetDraggedPosition(eventData);
    }

    private void CreateImage(PointerEventData eventData, Texture texture)
    {
        SetDraggingIcon(eventData);
        SetRawImage(m_DraggingIcon, texture);
        SetDraggedPosition(eventData);
    }

    /// <summary>
    /// 创建一个拖拽的对象
    /// </summary>
	private void SetDraggingIcon(PointerEventData eventData)
    {
        // The icon goes under the nearest Canvas above viewTransform, takes the source's name, and
        // is created only if a Canvas exists.
        var canvas = FindInParents<Canvas>(viewTransform.gameObject);
        if (canvas == null) return;
        m_DraggingIcon = new GameObject(m_DraggingPlane.name, typeof(RectTransform));
        m_DraggingIcon.transform.SetParent(canvas.transform, false);
        // As the last sibling it renders above the rest of the Canvas.
        m_DraggingIcon.transform.SetAsLastSibling();
    }

    private void SetImage(GameObject go, Sprite sprite)
    {
        var image = go.AddComponent<Image>();
        image.sprite = sprite;
        image.SetNativeSize();
    }

    /// <summary>
    /// 设置拖拽对象的贴图和尺寸
    /// </summary>
    private void SetRawImage(GameObject go, Texture texture, int imageSize = 512)
    {
        var rawImage = go.AddComponent<RawImage>();
        rawImage.texture = texture;
        rawImage.SetNativeSize();
        (rawImage.transform as RectTransform).sizeDelta = new Vector2(imageSize, imageSize);
    }

    /// <summary>
    /// 设置拖拽对象的位置
    /// </summary>
	private void SetDraggedPosition(PointerEventData data)
    {
        if (data.pointerEnter != null && (data.pointerEnter.transform as RectTransform) != null)
        {
            // A pointer over another RectTransform makes it the new plane, so the icon lines up
            // with the surface under it.
            m_DraggingPlane = data.pointerEnter.transform as RectTransform;
        }
        var rt = m_DraggingIcon.transform as RectTransform;
        if (CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            // In VR the icon snaps to the first controller cursor instead of projecting the mouse.
            rt.position = ViveControllerInput.Instance.Cursors[0].position;
            rt.rotation = m_DraggingPlane.rotation;
        }
        else
        {
            Vector3 globalMousePos;
            // If the screen point cannot be projected onto the plane, the icon keeps its last
            // position.
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, Singleton<UIManager>.Instance.uiCamera, out globalMousePos))
            {
                rt.position = globalMousePos;
                rt.rotation = m_DraggingPlane.rotation;
            }
        }
        if (m_DraggingPlane && panel && !RectTransformUtility.RectangleContainsScreenPoint(panel, data.position, Singleton<UIManager>.Instance.uiCamera))
        {
            if (OnOutPanel != null) OnOutPanel(m_DraggingIcon);
        }
    }

    /// <summary>
    /// Checks go itself and then each ancestor; it returns null for a null go or when no ancestor
    /// has a T.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        var comp = go.GetComponent<T>();
        if (comp != null) return comp;
        Transform t = go.transform.parent;
        while (t != null && comp == null)
        {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }
        return comp;
    }
}
