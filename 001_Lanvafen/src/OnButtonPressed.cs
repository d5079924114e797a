/*
 * Lets a UI element be dragged by the pointer once it has been held down for longer than delay.
 * The press records the offset between element and mouse, and Update keeps that offset each frame
 * until the pointer is released or leaves the element.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class OnButtonPressed : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IPointerExitHandler {

    private bool isDown = false;
    private float delay = 0.2f;
    private float lastIsDownTime = 0;
    private Vector3 oldPosition;

    void Update () {
        if (isDown && Time.time - lastIsDownTime >delay)
        {
            transform.localPosition = Input.mousePosition + oldPosition;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isDown = true;
        lastIsDownTime = Time.time;
        // Offset from pointer to element; e.g. element at (100,50) and mouse at (120,60) give
        // (-20,-10).
        oldPosition = transform.localPosition - Input.mousePosition;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isDown = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isDown = false;
    }
}
