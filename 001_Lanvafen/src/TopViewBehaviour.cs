/*
 * Orthographic top-down camera. Two finger or drag moves and Move shift a target position clamped
 * to a rectangle around centerPt, and LateUpdate either eases the camera toward it or snaps there.
 * The wheel changes a target orthographic size that the camera eases toward. CorrectPosition sets
 * the bounds and recenters, FixPosition only sets the bounds, and Parameter saves and restores
 * position and zoom.
 */
using Lanvafen;
using UnityEngine;

public class TopViewBehaviour : CameraBehaviour
{
    public bool needDamping;

    Vector3 targetPositon;
    Camera myCamera;
    Vector3 centerPt;
    Vector2 size;
    float orthographicSize;

    public float OrthographicSize
    {
        set
        {
            orthographicSize = value;
            myCamera.orthographicSize = value;
        }
    }

    void Awake()
    {
        targetPositon = transform.position;
        myCamera = GetComponent<Camera>();
        orthographicSize = myCamera.orthographicSize;
    }

    void LateUpdate()
    {
        Vector2 mouseMove = MJInput.GetDoubleMove();
        if (mouseMove != Vector2.zero)
        {
            // Projects two screen points 100 pixels apart at the camera's depth to get world units
            // per pixel, so a pan follows the pointer at any zoom.
            var step1 = myCamera.WorldToScreenPoint(transform.position);

            var step2 = myCamera.ScreenToWorldPoint(new Vector3(0, 0, step1.z));

            var step3 = myCamera.ScreenToWorldPoint(new Vector3(0, 100, step1.z));
            var value = Vector3.Distance(step2, step3) / 100;
            targetPositon = targetPositon - (transform.right * mouseMove.x + transform.up * mouseMove.y) * value;

            orthographicSize = myCamera.orthographicSize;
            // The limits widen by half the visible area: with size (20, 10), centerPt at 0,
            // orthographic size 5 and aspect 1.6, x stays within -18 to 18 and z within -10 to 10.
            targetPositon.x = Mathf.Clamp(targetPositon.x, -size.x/2 - orthographicSize * myCamera.aspect + centerPt.x, size.x/2 + centerPt.x + orthographicSize * myCamera.aspect);
            targetPositon.z = Mathf.Clamp(targetPositon.z, -size.y/2 - orthographicSize + centerPt.z, size.y/2 + orthographicSize + centerPt.z);
        }


        transform.position = needDamping? Vector3.Lerp(transform.position, targetPositon, Time.deltaTime * 15): targetPositon;

        // The target size is clamped to 1 to 18, and the camera closes on it by Time.deltaTime *
        // 15 each frame.
        orthographicSize -= MJInput.GetAxisScrollWheel() * 0.02f;
        orthographicSize = Mathf.Clamp(orthographicSize, 1f, 18);
        myCamera.orthographicSize = Mathf.Lerp(myCamera.orthographicSize, orthographicSize, Time.deltaTime * 15f);
    }

    public override void Move(Vector2 offset)
    {
        // Offset is taken as world units, and the camera snaps without damping.
        targetPositon = targetPositon - (transform.right * offset.x + transform.up * offset.y) ;

        orthographicSize = myCamera.orthographicSize;
        targetPositon.x = Mathf.Clamp(targetPositon.x, -size.x/2 - orthographicSize * myCamera.aspect + centerPt.x, size.x/2 + centerPt.x + orthographicSize * myCamera.aspect);
        targetPositon.z = Mathf.Clamp(targetPositon.z, -size.y/2 - orthographicSize + centerPt.z, size.y/2 + orthographicSize + centerPt.z);
        transform.position = targetPositon;
    }

    public override void CorrectPosition(Vector3 location, Vector3 size)
    {
        targetPositon = new Vector3(location.x, transform.position.y, location.z);

        centerPt = targetPositon;
        transform.position = targetPositon;
        this.size = size;
    }

    public void FixPosition(Vector3 location, Vector3 size)
    {
        centerPt = location;
        this.size = size;
    }

    public override CameraParameter Parameter
    {
        get
        {
            // Angle.x stores the orthographic size, and the getter returns the target rather than
            // the possibly still easing position.
            return new CameraParameter { Position = targetPositon, Angle = new Vector2(GetComponent<Camera>().orthographicSize, 0) };
        }
        set
        {
            targetPositon = value.Position;
            transform.position = targetPositon;
            orthographicSize = value.Angle.x;
            GetComponent<Camera>().orthographicSize = orthographicSize;
        }
    }
}
