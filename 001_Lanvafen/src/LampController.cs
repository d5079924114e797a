/*
 * Lets the user turn a lamp by dragging on a face of its BoxCollider, and gives the lamp a
 * world-aligned axis gizmo at start. A press freezes camera control, raycasts from the mouse and
 * sorts the hit into one of six local faces. While the button is held, each frame turns the
 * mouse's world movement into rotations about two local axes chosen by that face. Release hands
 * control back to the camera.
 */
using UnityEngine;

public class LampController : MonoBehaviour
{
    public GameObject lampAxisPrefab;
    private GameObject lampAxis;
    /// <summary>
    /// Mouse position from the previous frame at the lamp's screen depth, so each frame rotates
    /// only by that frame's movement.
    /// </summary>
    Vector3 mousePreFrameWorldPos = Vector3.zero;
    bool isMouseDown;
    /// <summary>
    /// Degrees of turn per world unit of mouse travel along an axis, applied per frame with no time
    /// scaling.
    /// </summary>
    float rotationSpeed = 30;
    /// <summary>
    /// Face chosen on press; it stays None when the hit is in no face band, and Update then does
    /// nothing.
    /// </summary>
    FaceDirection hitDir;
    // Start is called before the first frame update
    void Start()
    {
        CreateLampAxis();
    }

    // Update is called once per frame
    void Update()
    {
        if (isMouseDown && hitDir != FaceDirection.None)
        {
            Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.WorldToScreenPoint(this.transform.position).z));
            Vector3 offSet = mouseWorldPos - mousePreFrameWorldPos;
            float offSetMag = Vector3.Magnitude(offSet);

            float angleToUp = GetAngleToUp(offSet);
            float angleToForward = GetAngleToForward(offSet);
            float angleToRight = GetAngleToRight(offSet);

            float moveValue1 = 0;
            float moveValue2 = 0;
            switch (hitDir)
            {
                case FaceDirection.Right:
                    // Vector3.Angle is 0 to 180, so magnitude times cosine is the signed
                    // projection of the drag onto that axis: a 0.1 drag straight along
                    // transform.up gives 0.1 here and a 3 degree turn about local forward, while
                    // the perpendicular forward term is 0.
                    moveValue2 = offSetMag * Mathf.Cos(Mathf.Deg2Rad * angleToUp);
                    moveValue1 = offSetMag * Mathf.Cos(Mathf.Deg2Rad * angleToForward);
                    transform.Rotate(Vector3.forward, moveValue2 * rotationSpeed);
                    transform.Rotate(Vector3.up, -moveValue1 * rotationSpeed);
                    break;
                case FaceDirection.Left:
                    moveValue2 = offSetMag * Mathf.Cos(Mathf.Deg2Rad * angleToUp);
                    moveValue1 = offSetMag * Mathf.Cos(Mathf.Deg2Rad * angleToForward);
                    transform.Rotate(Vector3.forward, -moveValue2 * rotationSpeed);
                    transform.Rotate(Vector3.up, moveValue1 * rotationSpeed);
                    break;
                case FaceDirection.Up:
                    moveValue2 = offSetMag * Mathf.Cos(Mathf.Deg2Rad * angleToForward);
                    moveValue1 = offSetMag * Mathf.Cos(Mathf.Deg2Rad * angleToRight);
                    transform.Rotate(Vector3.right, moveValue2 * rotationSpeed);
                    transform.Rotate(Vector3.forward, -moveValue1 * rotationSpeed);
                    break;
                case FaceDirection.Down:
                    moveValue2 = offSetMag * Mathf.Cos(Mathf.Deg2Rad * angleToForward);
                    moveValue1 = offSetMag * Mathf.Cos(Mathf.Deg2Rad * angleToRight);
                    transform.Rotate(Vector3.right, -moveValue2 * rotationSpeed);
                    transform.Rotate(Vector3.forward, moveValue1 * rotationSpeed);
                    break;
                case FaceDirection.Forward:
                    moveValue2 = offSetMag * Mathf.Cos(Mathf.Deg2Rad * angleToUp);
                    moveValue1 = offSetMag * Mathf.Cos(Mathf.Deg2Rad * angleToRight);
                    transform.Rotate(Vector3.right, -moveValue2 * rotationSpeed);
                    transform.Rotate(Vector3.up, moveValue1 * rotationSpeed);
                    break;
                case FaceDirection.Back:
                    moveValue2 = offSetMag * Mathf.Cos(Mathf.Deg2Rad * angleToUp);
                    moveValue1 = offSetMag * Mathf.Cos(Mathf.Deg2Rad * angleToRight);
                    transform.Rotate(Vector3.right, moveValue2 * rotationSpeed);
                    transform.Rotate(Vector3.up, -moveValue1 * rotationSpeed);
                    break;
                default:
                    break;
            }
            // Moving the reference forward each frame keeps the delta per frame; without it the
            // turn would grow with the total drag.
            mousePreFrameWorldPos = mouseWorldPos;
        }
    }

    private void OnMouseDown()
    {
        CameraControl.Instance.EnableBehaviour = false;
        hitDir = FaceDirection.None;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // When nothing is hit, hitDir stays None and dragging has no effect.
        if (Physics.Raycast(ray, out RaycastHit hit))
        {
            // Local space lets the hit be compared with the collider size whatever the lamp's
            // position, rotation or scale.
            Vector3 pos = transform.InverseTransformPoint(hit.point);
            Debug.Log(pos);
            SetHitDirection(pos);
        }
        // Using the lamp's screen depth makes this start point match the ones Update computes.
        mousePreFrameWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.WorldToScreenPoint(this.transform.position).z));
        isMouseDown = true;
    }

    void SetHitDirection(Vector3 localHitPos)
    {
        // Half-width of the band, in local units, around each face plane at plus or minus half the
        // collider size.
        float offset = 0.05f;
        Vector3 size = gameObject.GetComponent<BoxCollider>().size;
        // Later matches overwrite earlier ones, so near an edge the x faces win over y, and y wins
        // over z: with size (1,1,1), a hit at (0.5, 0.5, 0.1) ends as Right.
        if (localHitPos.z > size.z / 2 - offset && localHitPos.z < size.z / 2 + offset)
        {
            hitDir = FaceDirection.Forward;
        }
        if (localHitPos.z > -size.z / 2 - offset && localHitPos.z < -size.z / 2 + offset)
        {
            hitDir = FaceDirection.Back;
        }

        if (localHitPos.y > size.y / 2 - offset && localHitPos.y < size.y / 2 + offset)
        {
            hitDir = FaceDirection.Up;
        }
        if (localHitPos.y > -size.y / 2 - offset && localHitPos.y < -size.y / 2 + offset)
        {
            hitDir = FaceDirection.Down;
        }

        if (localHitPos.x > -size.x / 2 - offset && localHitPos.x < -size.x / 2 + offset)
        {
            hitDir = FaceDirection.Left;
        }
        if (localHitPos.x > size.x / 2 - offset && localHitPos.x < size.x / 2 + offset)
        {
            hitDir = FaceDirection.Right;
        }
    }

    private void OnMouseUp()
    {
        isMouseDown = false;
        // Only isMouseDown stops Update; hitDir is reset on the next press.
        CameraControl.Instance.EnableBehaviour = true;
    }
    /// <summary>
    /// 计算v3坐标系与物体的前方向向量构成的角度（角度制）
    /// </summary>
    float GetAngleToForward(Vector3 v3)
    {
        return Vector3.Angle(v3, transform.forward);
    }
    /// <summary>
    /// 计算v3坐标系与物体的上方向向量构成的角度（角度制）
    /// </summary>
    float GetAngleToUp(Vector3 v3)
    {
        return Vector3.Angle(v3, transform.up);
    }
    /// <summary>
    /// Same as the two above, measured against the lamp's right vector.
    /// </summary>
    float GetAngleToRight(Vector3 v3)
    {
        return Vector3.Angle(v3, transform.right);
    }

    void CreateLampAxis()
    {
        var pos = transform.position;

        lampAxis = GameObject.Instantiate<GameObject>(lampAxisPrefab);
        // The gizmo keeps its world placement when parented, then takes the world identity
        // rotation, so its axes follow the world rather than the lamp.
        lampAxis.transform.SetParent(transform, true);
        UploadModelManager.Instance.SetLayer(lampAxis, 18);
        lampAxis.transform.rotation = Quaternion.identity;
        lampAxis.transform.position = pos;

        var x_axis = lampAxis.transform.Find("x");
        var y_axis = lampAxis.transform.Find("y");
        var z_axis = lampAxis.transform.Find("z");

        // Each handle is pushed one world unit out from the lamp along its world axis.
        x_axis.transform.position += Vector3.right;
        y_axis.transform.position += Vector3.up;
        z_axis.transform.position += Vector3.forward;
    }
}
