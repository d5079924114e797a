using UnityEngine;

public class DragOBJ : MonoBehaviour
{
    public Transform target;
    public Camera m_Camera;
    Ray ray;
    RaycastHit hit;

    Vector3 originalPointerPosition;
    Vector3 originalTargetPosition;
    Vector3 pointerPosition;
    void Start()
    {
        if (!target)
        {
            target = this.transform;
        }
        m_Camera = Camera.main;
    }


    void Update()
    {
        // On the press frame both calls run, so the drag starts with a zero offset.
        if (Input.GetMouseButtonDown(0))
        {
            OnPointerDown(Input.mousePosition);
        }
        if (Input.GetMouseButton(0))
        {
            OnDrag(Input.mousePosition);
        }      
    }

    public void OnPointerDown(Vector2 position)
    {
        originalTargetPosition = target.position;

        ScreenPointToWorldPoint(position, m_Camera, out originalPointerPosition);
    }

    public void OnDrag(Vector2 position)
    {
        if (target == null)
            return;
        Vector3 currentPointerPosition;
        if (ScreenPointToWorldPoint(position, m_Camera, out currentPointerPosition))
        {
            // Moves by the pointer's total travel since the press, added to the start position, so
            // errors do not accumulate frame to frame.
            Vector3 offset = currentPointerPosition - originalPointerPosition;
            target.position = originalTargetPosition + offset;
        }
    }


    public bool ScreenPointToWorldPoint(Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
    {
        worldPoint = Vector2.zero;

        Ray ray = cam.ScreenPointToRay(screenPoint);
        // The drag plane faces along Z and passes through the press point, so movement stays at
        // that depth. On the press itself the plane uses the point from the previous press, or the
        // origin on the first one.
        Plane plane = new Plane(Vector3.back, originalPointerPosition);
        float distance;
        // A ray parallel to the plane or pointing away from it misses, and the target is left
        // where it is.
        if (!plane.Raycast(ray, out distance))
            return false;
        worldPoint = ray.GetPoint(distance);
        return true;
    }
}
