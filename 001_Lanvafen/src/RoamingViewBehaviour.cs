/*
 * First person walking camera on a CharacterController. Each LateUpdate gathers drag rotation, two
 * finger or wheel movement and WASD or arrow keys into desiredMove, then Move scales it, adds
 * ground pressing or gravity and moves the controller. A right click release on reachable ground
 * teleports there. Yaw lives on this transform and pitch on the myCamera child, kept in rotationX
 * and rotationY so they can be saved and restored.
 */
using Lanvafen;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoamingViewBehaviour : CameraBehaviour
{
    public float minimumX = -360.0f, maximumX = 360.0f;
    public float minimumY = -60.0f, maximumY = 60.0f;
    public float rotationX;
    public float rotationY;
    public Camera myCamera;
    public CharacterController controller;

    Vector3 desiredMove;
    Vector3 targetMove;
    Vector3 lastPosition;

    void LateUpdate()
    {
        // Read the mouse input axis
        desiredMove = Vector3.zero;
        Vector2 mouseMoveDir = Vector2.zero;

        if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
        {
            // A drag across the full screen width or height turns the view by 180 degrees.
            float rotX = MJInput.DeltaPosition.x / Screen.width * 180;
            float rotY = MJInput.DeltaPosition.y / Screen.height * 180;
            Rotate(rotX, rotY);
        }
        else
        {
            mouseMoveDir = MJInput.GetDoubleMove();
        }

        if (Input.anyKey && !Input.GetKey(KeyCode.LeftControl) && !UIUtility.IsFocusOnInputField)
        {
            if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
            {//后退
                // Each Walk call replaces desiredMove, so with a forward and a side key held, the
                // side move wins.
                Walk(new Vector3(0, 0, -1));
            }
            else if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
            {//前进
                Walk(new Vector3(0, 0, 1));
            }

            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
            {//左移
                Walk(new Vector3(-1, 0, 0));
            }
            else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
            {//右移
                Walk(new Vector3(1, 0, 0));
            }

            if (Input.GetKey(KeyCode.Q))
            {//向左转
                Rotate(-24 * Time.deltaTime, 0);
            }
            else if (Input.GetKey(KeyCode.E))
            {//向右转
                Rotate(24 * Time.deltaTime, 0);
            }
        }

        float wheelValue = MJInput.GetAxisScrollWheel();
        if (wheelValue != 0)
        {
            // The wheel replaces any forward component coming from the two finger move.
            mouseMoveDir.y = wheelValue;
        }

        if (mouseMoveDir != Vector2.zero)
        {
            desiredMove = transform.forward * mouseMoveDir.y + transform.right * mouseMoveDir.x;
        }

        Move();

        RaycastHit hitinfo;
        if (Input.GetMouseButtonUp(1) & !MJInput.AlreadyHitUI & !MJInput.HasDrag && Physics.Raycast(myCamera.ScreenPointToRay(Input.mousePosition), out hitinfo, 100f))
        {
            // Teleports only if a capsule of the controller's size fits above the hit point and
            // the point lies less than stepOffset above the current position; lower points always
            // pass.
            if (Physics.OverlapCapsule(hitinfo.point + Vector3.up * (controller.skinWidth + controller.radius), hitinfo.point + Vector3.up * (controller.height - controller.radius), controller.radius).Length == 0)
            {
                if (((hitinfo.point - transform.position).y) < controller.stepOffset)
                {
                    controller.transform.position = hitinfo.point + new Vector3(0, controller.skinWidth, 0);
                }
            }
        }
    }

    public void Walk(Vector3 direction)
    {
        Vector3 realDirec = transform.TransformDirection(direction);
        // Combined with the 0.01 factor in Move this is about 3 units per second: at a frame time
        // of 0.02 s desiredMove is 6 and the controller moves 0.06.
        desiredMove = realDirec * 300 * Time.smoothDeltaTime;
    }

    public override void Move(Vector2 offset)
    {
        // Each unit of offset becomes 0.15 world units after Move's 0.01 factor.
        desiredMove = (transform.right * offset.x + transform.forward * offset.y) * 15f;
        Move();
    }

    void Move()
    {
        targetMove = desiredMove * 0.01f;
        if (controller.isGrounded)
        {
            // A fixed downward push keeps the controller pressed to the ground; in the air, twice
            // Physics.gravity is added each frame without time scaling.
            targetMove.y = -10;
        }
        else
        {
            targetMove += Physics.gravity * 2f;
        }
        controller.Move(targetMove);

        // Dropping below y 0 snaps back to the last position, with its height set to 0.
        if (controller.transform.position.y < 0)
        {
            lastPosition.y = 0;
            controller.transform.position = lastPosition;
        }
        else
        {
            lastPosition = controller.transform.position;
        }
    }

    public override void CorrectPosition(Vector3 location, Vector3 size)
    {
        transform.position = new Vector3(location.x, transform.position.y, location.z);

        var vec = size - location;
        // Converts radians to degrees, so the view yaws from location toward the point passed as
        // size; a vector of (1, 0, 1) gives 45 degrees. Pitch is left as it was.
        rotationX = Mathf.Atan2(vec.x, vec.z) * 57.29578f;
        Quaternion rotXQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
        transform.localRotation = rotXQuaternion;
    }

    public void Rotate(float offsetX, float offsetY)
    {
        // Changes of 0.1 degree or less on an axis are ignored.
        if (Mathf.Abs(offsetX) > 0.1f)
        {
            rotationX += offsetX;
        }

        if (Mathf.Abs(offsetY) > 0.1f)
        {
            rotationY += offsetY;
        }

        rotationX = ClampAngle(rotationX, minimumX, maximumX);
        rotationY = ClampAngle(rotationY, minimumY, maximumY);

        Quaternion rotXQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
        Quaternion rotYQuaternion = Quaternion.AngleAxis(rotationY, Vector3.left);

        transform.localRotation = rotXQuaternion;
        myCamera.transform.localRotation = rotYQuaternion;
    }

    public void SetStartingPoint(Vector3 location, Vector2 angle)
    {
        transform.position = new Vector3(location.x, transform.position.y, location.z);

        // Here angle.y is the yaw and angle.x the pitch, the reverse of Parameter's Angle.
        rotationX = ClampAngle(angle.y, minimumX, maximumX);
        rotationY = ClampAngle(angle.x, minimumY, maximumY);

        Quaternion rotXQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
        Quaternion rotYQuaternion = Quaternion.AngleAxis(rotationY, Vector3.left);

        transform.localRotation = rotXQuaternion;
        myCamera.transform.localRotation = rotYQuaternion;
    }

    public static float ClampAngle(float angle, float min, float max)
    {
        // Wraps at most once by 360, then clamps: -370 becomes -10 and stays -10 within the pitch
        // range of -60 to 60.
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }

    public override CameraParameter Parameter
    {
        get
        {
            // Angle.x carries yaw and Angle.y pitch; the setter restores the full position,
            // including height.
            return new CameraParameter { Position = transform.position, Angle = new Vector2(rotationX, rotationY) };
        }
        set
        {
            transform.position = value.Position;
            rotationX = ClampAngle(value.Angle.x, minimumX, maximumX);
            rotationY = ClampAngle(value.Angle.y, minimumY, maximumY);

            Quaternion rotXQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
            Quaternion rotYQuaternion = Quaternion.AngleAxis(rotationY, Vector3.left);

            transform.localRotation = rotXQuaternion;
            myCamera.transform.localRotation = rotYQuaternion;
        }
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
    }
}
