/*
 * Lets a UI panel be dragged by pressing on a chosen zone and moving the mouse. On pointer down
 * over that zone it records the offset between the target and the pointer's world point. Update
 * then reapplies that offset while the left button is held, and pointer up clears the press so the
 * drag stops.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AcceptDrag : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    RectTransform lastPress;
    /// <summary>
    /// 拖拽的区域
    /// </summary>
    public RectTransform dragZone;

    /// <summary>
    /// 被拖拽的目标物体
    /// </summary>
    public RectTransform dragTarget;

    Vector3 offset;
    Camera eventCamera;
    void Start()
    {
        if (!dragTarget) dragTarget = transform as RectTransform;
        // With no zone assigned, a child named "Bg" becomes the grab area.
        if (!dragZone) dragZone = transform.Find("Bg") as RectTransform;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.pointerEnter)
        {
            eventCamera = eventData.enterEventCamera;
            lastPress = eventData.pointerEnter.GetComponent<RectTransform>();
            if (lastPress == dragZone)
            {
                Vector3 tmpPos;
                RectTransformUtility.ScreenPointToWorldPointInRectangle(
                     dragTarget,
                    Input.mousePosition, eventData.enterEventCamera,
                    out tmpPos
                );
                // Keeping this offset holds the grabbed point under the cursor instead of snapping
                // the target's pivot to the mouse.
                offset = dragTarget.position - tmpPos;
            }
        }
    }


    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            if (lastPress == dragZone)
            {
                Vector3 tmpPos;
                RectTransformUtility.ScreenPointToWorldPointInRectangle(
                      dragTarget,
                      Input.mousePosition, eventCamera,
                      out tmpPos
                );
                // The camera saved at press time is reused here, since Update has no event data to
                // read it from.
                dragTarget.position = offset + tmpPos;
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        lastPress = null;
    }
}
