using UnityEngine;

public class LampAxis : MonoBehaviour
{
    private bool isUpdate;

    private string goName = string.Empty;

    private Vector3 offset = Vector3.zero;

    // Start is called before the first frame update
    void Start()
    {
        goName = gameObject.name;
    }

    // Update is called once per frame
    void Update()
    {
        if (isUpdate)
        {
            UpdateLampPos();
        }
    }
    private void OnMouseDown()
    {
        // Camera control stays off for the whole drag so that dragging a handle does not also move
        // the view. OnMouseUp turns it back on.
        CameraControl.Instance.EnableBehaviour = false;
        // Keeps the distance from the grab point to the lamp, so the lamp does not jump to the
        // cursor when the drag starts.
        offset = transform.parent.parent.position - transform.position;
        isUpdate = true;
    }
    private void OnMouseUp()
    {
        isUpdate = false;
        CameraControl.Instance.EnableBehaviour = true;
    }

    void UpdateLampPos()
    {
        Vector3 lamppos = transform.parent.parent.position;
        // Using the handle's screen depth keeps the cursor point on a plane through the handle
        // that faces the camera.
        Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.WorldToScreenPoint(this.transform.position).z));
        Vector3 targetPos = offset + mouseWorldPos;
        // The object name picks the axis. The other two coordinates stay at the lamp's current
        // values, so the drag moves along one world axis only. Any name other than "x", "y" or "z"
        // moves freely.
        if (goName == "x")
        {
            targetPos.y = lamppos.y;
            targetPos.z = lamppos.z;
        }
        else if (goName == "y")
        {
            targetPos.x = lamppos.x;
            targetPos.z = lamppos.z;
        }
        else if (goName == "z")
        {
            targetPos.x = lamppos.x;
            targetPos.y = lamppos.y;
        }
        // The handle's parent is the axis gizmo, and the gizmo's parent is the lamp that
        // LampController made it for, so this moves that lamp, not the handle itself.
        transform.parent.parent.position = targetPos;
    }
}
