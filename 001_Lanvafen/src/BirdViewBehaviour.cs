/*
 * An orbiting camera that circles a target point. Left-drag changes yaw and pitch, the scroll
 * wheel zooms, and a two-finger or double move pans the target inside a sphere around a center
 * point. Arrow or WASD keys snap to preset views. Each LateUpdate first re-anchors the target on
 * mouse press, then updates rotation, zoom distance and position from the current angles, and
 * finally pans. CorrectPosition resets the center and zoom limits from an object's bounds. The
 * Parameter property reads or writes position, angles and distance together.
 */
using UnityEngine;

public class BirdViewBehaviour : CameraBehaviour
{
    public float yMinLimit;
    /// <summary>
    /// Scales scroll-wheel input into a change of desiredDistance. CorrectPosition recomputes it
    /// from the zoom range.
    /// </summary>
    private float mSpeed = 0.1f;
    public float yMaxLimit = 90f;
    public float distance = 150f;
    public float minDistance = 100f;
    public float maxDistance = 200f;
    public Transform target;
    public float x = 0f;
    public float y = 0f;

    private Camera myCamera;
    private float radius;
    private Vector3 centerPt;
    /// <summary>
    /// The zoom goal that distance eases toward each frame. It is kept inside [minDistance,
    /// maxDistance].
    /// </summary>
    public float desiredDistance;
    public bool needDamping;
    /// <summary>
    /// Set on each mouse press. A left press turns it off, and a right press copies needDamping,
    /// which controls whether position eases or snaps.
    /// </summary>
    bool damping;
    int viewIndex;

    public void EulerAngles(Vector2 angle)
    {
        // The stored angles are only the goal; LateUpdate turns toward them over the following
        // frames.
        x = angle.x; y = angle.y;
        y = ClampAngle(y, yMinLimit, yMaxLimit);
    }

    public void EulerAnglesNonDamping(Vector2 angle)
    {
        x = angle.x;y = angle.y;
        y = ClampAngle(y, yMinLimit, yMaxLimit);
        Quaternion rotation = Quaternion.Euler(y, x, 0);
        Vector3 dir = new Vector3(0, 0, -distance);
        Vector3 position = rotation * dir + target.position;

        transform.rotation = rotation;
        transform.position = position;
    }

    void Awake()
    {
        desiredDistance = distance;
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;

        myCamera = GetComponent<Camera>();
        centerPt = target.position;
        // Pan radius is the world distance from the center to the point under the screen's
        // bottom-right corner at the target's depth, so panning can reach about one screen's
        // half-diagonal from the start.
        radius = Vector3.Distance(centerPt, myCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0, myCamera.WorldToScreenPoint(centerPt).z)));
    }

    void LateUpdate()
    {
        //镜头左键点击为旋转视角
        //镜头右键点击为左右上下移动
        if (Input.GetMouseButtonDown(0))
        {
            damping = false;
            // Moves the pivot to the point distance ahead of the camera, so the orbit continues
            // around what is currently in front instead of jumping back to an older target.
            target.position = transform.position + transform.rotation * Vector3.forward * distance;
        }
        if (Input.GetMouseButtonDown(1))
        {
            damping = needDamping;
            target.position = transform.position + transform.rotation * Vector3.forward * distance;
        }

        if (Input.GetMouseButton(0) && !Input.GetMouseButton(1))
        {
            // A drag across the full screen width turns 180 degrees. For example, 960 px on a 1920
            // px screen adds 90 degrees of yaw.
            x += MJInput.DeltaPosition.x / Screen.width * 180;
            y -= MJInput.DeltaPosition.y / Screen.height * 180;
            y = ClampAngle(y, yMinLimit, yMaxLimit);
        }

        if (needDamping)
        {
            // With deltaTime*15 as the factor, at 60 fps the rotation covers about a quarter of
            // the remaining gap each frame.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(y, x, 0), Time.deltaTime * 15f);
        }
        else
        {
            transform.rotation = Quaternion.Euler(y, x, 0);
        }

        //视图缩放
        desiredDistance -= MJInput.GetAxisScrollWheel() * mSpeed;
        desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
        distance = Mathf.Lerp(distance, desiredDistance, Time.deltaTime * 15f);
        if (damping)
        {
            transform.position = Vector3.Lerp(transform.position, target.position - transform.rotation * Vector3.forward * distance, Time.deltaTime * 15f);
        }
        else
        {
            transform.position = target.position - transform.rotation * Vector3.forward * distance;
        }
        // Keeps the target level but facing the camera's yaw, so target.right and target.forward
        // give horizontal pan directions.
        target.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

        //上下左右视图平移
        Vector2 offset = MJInput.GetDoubleMove();
        if (offset != Vector2.zero)
        {
            // World units per screen pixel at the target's depth, measured over a 100-pixel
            // vertical span.
            float mSpeed2 = Vector3.Distance(myCamera.ScreenToWorldPoint(new Vector3(0, 0, myCamera.WorldToScreenPoint(target.position).z)), myCamera.ScreenToWorldPoint(new Vector3(0, 100, myCamera.WorldToScreenPoint(target.position).z))) / 100f;
            Vector3 newPos = target.position - (target.right * offset.x+target.forward*offset.y)* mSpeed2;
            // Limits the pan to the sphere of the given radius around centerPt.
            Vector3 newPosLocal = Vector3.ClampMagnitude(newPos - centerPt, radius);
            target.position = centerPt + newPosLocal;
        }

        //快捷键响应
        if (Input.anyKey || UIUtility.IsFocusOnInputField)
            return;
        if (Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.W))
            EulerAngles(new Vector2(90, 90));
        else if (Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.A))
            EulerAngles(new Vector2((viewIndex++ % 4) * 90, 0));
        else if (Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.D))
            EulerAngles(new Vector2((viewIndex-- % 4) * 90, 0));
        else if (Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.S))
            EulerAngles(new Vector2(90, -90));
    }

    private float ClampAngle(float angle, float min, float max)
    {
        // Wraps at most one turn, then clamps. For example, -370 becomes -10, which clamps to 0
        // when min is 0.
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }

    public override void Move(Vector2 offset)
    {
        // Unlike LateUpdate's pan, the offset is applied in world units without scaling, and the
        // camera is placed at once without easing.
        Vector3 newPos = target.position - (target.right * offset.x + target.forward * offset.y);
        target.position = centerPt + Vector3.ClampMagnitude(newPos - centerPt, radius);
        transform.position = target.position - transform.rotation * Vector3.forward * distance;
    }

    public override void CorrectPosition(Vector3 location, Vector3 size)
    {
        target.position = location;
        centerPt = target.position;

        // The largest half-diagonal of the box's three face rectangles. For size (4,2,2):
        // sqrt(4+1)=2.236 is the largest. Adding 10% gives 2.46, so min is 2.46, distance 4.92,
        // max 9.84, and mSpeed (9.84-2.46)/500 is about 0.0148.
        float maxValue = Mathf.Max(Mathf.Sqrt((size.x * size.x) / 4 + (size.y * size.y) / 4), Mathf.Sqrt((size.x * size.x) / 4 + (size.z * size.z) / 4), Mathf.Sqrt((size.y * size.y) / 4 + (size.z * size.z) / 4));
        maxValue += maxValue / 10;
        minDistance = maxValue;
        distance = maxValue * 2;
        maxDistance = maxValue * 4;
        desiredDistance = distance;
        mSpeed = (maxDistance - minDistance) / 500;
        transform.position = target.position - transform.rotation * Vector3.forward * distance;
    }

    public override CameraParameter Parameter
    {
        get
        {
            return new CameraParameter()
            {
                Position = target.position,
                Angle = new Vector3(x, y, distance)
            };
        }

        set
        {
            distance = value.Angle.z;
            desiredDistance = distance;
            target.position = value.Position;

            // Applies the stored view at once, skipping the eased rotation.
            EulerAnglesNonDamping(value.Angle);
        }
    }
}
