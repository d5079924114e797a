/*
 * Two drag behaviours. DragOBJ moves target while the left button is held, on a plane facing Z
 * through the target's position at the press. It adds the pointer's world offset since the press,
 * so the object keeps its grip point instead of jumping to the cursor. DragObj starts a drag only
 * when a press ray hits this object's own collider. While dragging it turns off CameraControl,
 * moves the object to the masked ray hit at its current height, and reports each move to
 * DrawNodes.
 */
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
        // On the press frame both calls run, press first, so OnDrag sees a zero offset.
        // OnPointerDown must come before any drag because the plane and the offset both use the
        // positions it stores.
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
            Vector3 offset = currentPointerPosition - originalPointerPosition;
            target.position = originalTargetPosition + offset;
        }
    }


    public bool ScreenPointToWorldPoint(Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
    {
        worldPoint = Vector2.zero;

        Ray ray = cam.ScreenPointToRay(screenPoint);
        // The drag plane faces along Z and passes through the target's position at the press, so
        // movement stays at that depth.
        Plane plane = new Plane(Vector3.back, originalTargetPosition);
        float distance;
        // Raycast fails when the ray is parallel to the plane or points away from it; OnDrag then
        // leaves the target where it is.
        if (!plane.Raycast(ray, out distance))
            return false;
        worldPoint = ray.GetPoint(distance);
        return true;
    }
}

public class DragObj : MonoBehaviour {
    Ray clickRay;
    RaycastHit clickPoint;
    RaycastHit posPoint;
    bool isMove = false;
    /// <summary>
    /// Layer bitmask limiting which colliders the drag ray may land on; the press test itself uses
    /// every layer.
    /// </summary>
    LayerMask mask=1024;
    // Use this for initialization
    void Start () {
		
	}

    // Update is called once per frame
    void Update()
    {
        if (Camera.main == null)
        {
            return;
        }
        clickRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        //判断点击的位置是否点在当前的对象上
        if (Input.GetMouseButtonDown(0))
        {
            if (Physics.Raycast(clickRay, out clickPoint))
            {
                //获取当前点击的对象
                if (clickPoint.collider.gameObject == gameObject)
                {
                    CameraControl.Instance.EnableBehaviour = false;
                    isMove = true;
                }
            }
        }

        if (Input.GetMouseButton(0))
        {
            if (isMove && Physics.Raycast(clickRay, out clickPoint))
            {
                OnMouseDrags(gameObject);
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (isMove == true)
            {
                CameraControl.Instance.EnableBehaviour = true;
                // Releasing gives control back to the camera only if this object started the drag.
                isMove = false;

            }
        }

    }

    private void OnMouseDrags(GameObject obj)
    {
        Physics.Raycast(clickRay, out posPoint, Mathf.Infinity,mask.value);
        //当前物体的坐标
        Vector3 pos = posPoint.point;
        // Only x and z follow the hit point, so the object slides at its current height.
        transform.position = new Vector3(pos.x, transform.position.y, pos.z);
        DrawNodes.Instance.UpdatePositon(this.gameObject);
    }

}
