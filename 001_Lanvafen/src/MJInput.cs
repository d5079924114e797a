using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Mouse input as the camera and drag code reads it: what the current press did, measured in
/// screen pixels. The state is brought up to date once per frame on first use.
/// </summary>
public static class MJInput
{
    /// <summary>
    /// 移动超过此像素数才算拖动
    /// </summary>
    private const float DragThreshold = 5f;

    /// <summary>
    /// 两次按下间隔小于此秒数算双击
    /// </summary>
    private const float DoubleClickInterval = 0.3f;

    private static int refreshedFrame = -1;
    private static Vector2 lastMousePosition;
    private static Vector2 pressPosition;
    private static float lastLeftPressTime = -1f;
    private static bool alreadyHitUI;
    private static bool doubleClick;
    private static Vector2 deltaPosition;

    /// <summary>
    /// Whether the last press began over the UI. It keeps its value through the release frame
    /// until the next press.
    /// </summary>
    public static bool AlreadyHitUI { get { Refresh(); return alreadyHitUI; } }

    /// <summary>
    /// Pointer movement since the previous frame.
    /// </summary>
    public static Vector2 DeltaPosition { get { Refresh(); return deltaPosition; } }

    /// <summary>
    /// Distance from where the last press began to the pointer.
    /// </summary>
    public static float DragOffset { get { Refresh(); return Vector2.Distance(pressPosition, Input.mousePosition); } }

    public static bool HasDrag { get { return DragOffset > DragThreshold; } }

    /// <summary>
    /// True in the frame of a second left press shortly after the first.
    /// </summary>
    public static bool DoubleClick { get { Refresh(); return doubleClick; } }

    public static bool GetMouseButton()
    {
        return Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2);
    }

    /// <summary>
    /// The wheel in steps of 10 per notch.
    /// </summary>
    public static float GetAxisScrollWheel()
    {
        return Input.GetAxis("Mouse ScrollWheel") * 100f;
    }

    /// <summary>
    /// Pointer movement while the middle button pans the view, else zero.
    /// </summary>
    public static Vector2 GetDoubleMove()
    {
        return Input.GetMouseButton(2) ? DeltaPosition : Vector2.zero;
    }

    private static void Refresh()
    {
        if (refreshedFrame == Time.frameCount)
        {
            return;
        }
        Vector2 mousePosition = Input.mousePosition;
        // Frames that nobody read leave no movement of their own to count: the pointer's moves then are not this frame's.
        deltaPosition = refreshedFrame == Time.frameCount - 1 ? mousePosition - lastMousePosition : Vector2.zero;
        refreshedFrame = Time.frameCount;
        lastMousePosition = mousePosition;

        doubleClick = false;
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
        {
            pressPosition = mousePosition;
            alreadyHitUI = EventSystem.current && EventSystem.current.IsPointerOverGameObject();
        }
        if (Input.GetMouseButtonDown(0))
        {
            doubleClick = lastLeftPressTime >= 0f && Time.unscaledTime - lastLeftPressTime < DoubleClickInterval;
            lastLeftPressTime = doubleClick ? -1f : Time.unscaledTime;
        }
    }
}
