/*
 * Draws a dimension label on the UI. It places itself at the screen projection of a world
 * midpoint, stretches its width to the projected span between two world points, rotates by a given
 * angle, and shows the length to two decimals. UpdateInfo stores the values and repositions at
 * once. Update repositions again only when the view may have changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChiCun : MonoBehaviour
{
    public bool showChicun;
    public bool update;
    Vector3 midVec;
    Vector3 start;
    Vector3 end;
    float angle;
    float length;
    RectTransform m_Transform;
    Camera m_Camera;
    Text label;
    /// <summary>
    /// The label's original height, kept so that only the width changes with the span.
    /// </summary>
    float height;
    Vector2 offset;
    /// <summary>
    /// The layout camera's view-projection matrix from the previous frame, compared each frame to
    /// detect pan or zoom.
    /// </summary>
    Matrix4x4 lastViewProj;

    void Awake()
    {
        m_Transform = transform as RectTransform;
        label = GetComponentInChildren<Text>();
        height = m_Transform.sizeDelta.y;
        m_Camera = CameraControl.Instance.GetCamera(CameraView.LayoutView);
    }



    void Update()
    {
        // The position is recomputed only on frames with scroll input or a changed camera view or
        // projection, because zoom and panning change the projected length and position.
        Matrix4x4 viewProj = m_Camera.projectionMatrix * m_Camera.worldToCameraMatrix;
        update = MJInput.GetAxisScrollWheel() != 0 || viewProj != lastViewProj;
        lastViewProj = viewProj;
        if (showChicun && m_Camera.enabled)
        {
            if(update)
                UpdatePos();
        }
    }

    public void UpdateInfo(Vector3 mid, Vector3 start, Vector3 end, float length, float angle)
    {
        midVec = mid;
        this.start = start;
        this.end = end;
        this.angle = angle;
        this.length = length;

        UpdatePos();
    }

    void UpdatePos()
    {
        // UpdateInfo can run before Awake, so this sets up the cached references first.
        if (!m_Camera)
            Awake();
        Vector2 uiPos = Vector2.zero;
        Vector3 startPos = start;
        Vector3 endPos = end;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(Singleton<UIManager>.Instance.uiRoot, m_Camera.WorldToScreenPoint(midVec), Singleton<UIManager>.Instance.uiCamera, out uiPos))
        {
            m_Transform.anchoredPosition = uiPos;
        }
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(Singleton<UIManager>.Instance.uiRoot, m_Camera.WorldToScreenPoint(start), Singleton<UIManager>.Instance.uiCamera, out uiPos))
        {
            startPos = uiPos;
        }
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(Singleton<UIManager>.Instance.uiRoot, m_Camera.WorldToScreenPoint(end), Singleton<UIManager>.Instance.uiCamera, out uiPos))
        {
            endPos = uiPos;
        }
        // The width is measured between the endpoints in UI local space, so the label matches the
        // on-screen span rather than the world length.
        float distance = Vector3.Distance(startPos, endPos);
        m_Transform.sizeDelta = new Vector2(distance, height);
        m_Transform.rotation = Quaternion.Euler(0, 0, angle);
        // The text always shows the stored world length, e.g. 3.5 as "3.50", however zoomed the
        // view is.
        label.text = length.ToString("F2");
    }
}
