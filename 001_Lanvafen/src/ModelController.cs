/*
 * Lets a selected goods model be turned by horizontal drags and set down on one of its box faces
 * by a click. Update spins it about world up while a drag is in progress. OnMouseDown stores the
 * rotation and raycasts to find the pressed face. OnMouseUp treats a short drag as a click and
 * calls OnClickFace; a longer drag instead snaps the yaw to a multiple of 90 degrees. OnClickFace
 * picks a rotation and offset from the face and UploadModelManager's assist plane type, and the
 * two tween helpers rotate and then move the model.
 */
using Lanvafen.MelvoVio.Models;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using DG.Tweening;

public class ModelController : MonoBehaviour
{
    /// <summary>
    /// Set by DetermineFaceDirection on press and read by OnClickFace on release. If the raycast
    /// misses, the value from an earlier press is kept.
    /// </summary>
    private FaceDirection faceDirection;

    /// <summary>
    /// Every input handler here returns early or does nothing while this is false.
    /// </summary>
    private bool isSelect;



    private float max;

    /// <summary>
    /// Rotation at the last press; OnMouseUp keeps its x and z angles when snapping the yaw.
    /// </summary>
    private Quaternion initialRotation = new Quaternion();
    void Update()
    {
        if (isSelect)
        {
            // DragOffset gives the turn amount and the sign of DeltaPosition.x only the direction.
            // A rightward drag turns about negative world up, scaled by frame time and a factor of
            // 2.
            float deltaTime = MJInput.DragOffset;

            if (MJInput.DeltaPosition.x > 0.0f)
            {
                transform.Rotate(-Vector3.up * deltaTime * Time.deltaTime * 2f, Space.World);
            }
            else if (MJInput.DeltaPosition.x < 0.0f)
            {
                transform.Rotate(Vector3.up * deltaTime * Time.deltaTime * 2f, Space.World);
            }
            
        }
    }

    void Start()
    {

    }

    private void OnMouseDown()
    {
        if (isSelect==false)
        {
            return;
        }
        //记录物体旋转信息
        initialRotation = this.transform.rotation;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // Only colliders on the Goods layer within 100 units count. The hit point is moved into
        // the hit object's local space so it can be compared with the collider size.
        if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("Goods"))) //射线碰触到物体的碰撞体
        {
            Vector3 localHitPoint = hit.collider.gameObject.transform.InverseTransformPoint(hit.point);
                DetermineFaceDirection(localHitPoint);

        }

    }
    private void OnMouseUp()
    {
        if (isSelect==false)
        {
            return;
        }
        // A release with a drag offset under 0.5 counts as a click on the face found at press.
        if (MJInput.DragOffset < 0.5f)
        {
            OnClickFace(faceDirection);
        }
        else
        {
            // Snaps the yaw to the nearest multiple of 90 using the remainder. For y = 140 the
            // remainder is 50, so y becomes 140 - 50 + 90 = 180; for y = 130 it is 40 and y
            // becomes 90. The negative branch mirrors this.
            float y = transform.rotation.eulerAngles.y;
            float allY = Mathf.Abs(y);
            float yushu = allY % 90;
            if (y<0)
            {
                allY = Mathf.Abs(y);
                yushu = Mathf.Abs(allY % 90);
              if (yushu>=45)
              {
                  y = y + yushu;
                  y = y - 90;
              }
              else
              {
                  y = y + yushu;
              }
            }
            else
            {

                allY = Mathf.Abs(y);
                yushu = Mathf.Abs(allY % 90);
                if (yushu >= 45)
                {
                  y = y - yushu;
                  y = y + 90;
                }
                else
                {
                    y = y - yushu;
                }
           }
            // Pitch and roll come from the press-time rotation, so only the yaw changes.
            transform.rotation = Quaternion.Euler(initialRotation.eulerAngles.x, y, initialRotation.eulerAngles.z);
        }
    }

    /// <summary>
    /// 判断点击区域
    /// </summary>
    /// <param name="hitPoint"></param>
    private void DetermineFaceDirection(Vector3 hitPoint)
    {
        // Each face is a band of plus or minus offset around the plane at half the collider size
        // plus the manager's Center, on one local axis. For size.z = 2 and Center.z = 0, a hit
        // with z in (0.995, 1.005) gives Left. Later matches overwrite earlier ones, so at an edge
        // X faces win over Y, and Y over Z. A hit in no band leaves faceDirection unchanged.
        float offset = 0.005f;
        Vector3 size = gameObject.GetComponent<BoxCollider>().size;
        Vector3 Center = UploadModelManager.Instance.Center;
        if (hitPoint.z > ((size.z / 2 )+ Center.z-offset)
            && hitPoint.z < ((size.z / 2) + Center.z+ offset))
        {
            this.faceDirection = FaceDirection.Left;
        }

        if (hitPoint.z > ((-size.z / 2) + Center.z - offset)
            && hitPoint.z < ((-size.z / 2) + Center.z + offset))
        {
            this.faceDirection = FaceDirection.Right;
        }

        if (hitPoint.y > (size.y / 2) + Center.y - offset
    && hitPoint.y < (size.y / 2) + Center.y + offset)
        {
            this.faceDirection = FaceDirection.Up;
        }
        if (hitPoint.y > (-size.y / 2) + Center.y - offset
        && hitPoint.y < (-size.y / 2) + Center.y + offset)
        {
            this.faceDirection = FaceDirection.Down;
        }
        if (hitPoint.x > (-size.x / 2) + Center.x - offset
            && hitPoint.x < (-size.x / 2) + Center.x + offset)
        {
            this.faceDirection = FaceDirection.Forward;
        }
        if (hitPoint.x > (size.x / 2) + Center.x - offset
            && hitPoint.x < (size.x / 2) + Center.x + offset)
        {
            this.faceDirection = FaceDirection.Back;
        }
    }

    /// <summary>
    /// 切换局部坐标面
    /// </summary>
    /// <param name="faceDir"></param>
    private void OnClickFace(FaceDirection faceDir)
    {

        // The face selects a rotation, and the half extent on that face's axis becomes the offset
        // for the move helpers.
        Vector3 size = gameObject.GetComponent<BoxCollider>().size;
        Vector3 Center = UploadModelManager.Instance.Center;
        if (UploadModelManager.Instance.assistPlaneType.Equals(AssistPlaneType.Celling))
        {
            // On the ceiling the offset is 2.9 minus the half extent. For Up with size.y = 1 and
            // Center.y = 0.2, RotateAndMoveY gets 2.4 and moves to y = -0.2 + 2.4 = 2.2.
            float ceilingOffset = 2.9f;
            switch (faceDir)
            {
                //Left为-Z面
                case FaceDirection.Left:
                    RotateAndMoveY(Quaternion.Euler(-90, 0, 0), (-size.z / 2) + ceilingOffset, Center.z);
                    break;
                //Right为+Z面
                case FaceDirection.Right:
                    RotateAndMoveY(Quaternion.Euler(90, 0, 0), (-size.z / 2) + ceilingOffset, Center.z);
                    break;
                //Up为+Y面
                case FaceDirection.Up:
                    RotateAndMoveY(Quaternion.Euler(0, 0, 0), (-size.y / 2) + ceilingOffset, Center.y);
                    break;
                //Forward为-X面
                case FaceDirection.Forward:
                    RotateAndMoveY(Quaternion.Euler(0, 0, -90), (-size.x / 2) + ceilingOffset, Center.x);
                    break;
                //Down为-Y面
                case FaceDirection.Down:
                    RotateAndMoveY(Quaternion.Euler(0, 0, -180), (-size.y / 2) + ceilingOffset, Center.y);
                    break;
                //Back为+X面
                case FaceDirection.Back:
                    RotateAndMoveY(Quaternion.Euler(0, 0, 90), (-size.x / 2) + ceilingOffset, Center.x);
                    break;
                default:
                    break;
            }
        }
        else if (UploadModelManager.Instance.assistPlaneType.Equals(AssistPlaneType.Wall))
        {
            // Against the wall the model moves along Z, with the plain half extent as offset.
            switch (faceDir)
            {
                //Left为-Z面
                case FaceDirection.Left:
                    RotateAndMoveZ(Quaternion.Euler(0, 180, 0), (size.z / 2), UploadModelManager.Instance.Center.z);
                    break;
                //Right为+Z面
                case FaceDirection.Right:
                    RotateAndMoveZ(Quaternion.Euler(0, 0, 0), (size.z / 2), UploadModelManager.Instance.Center.z);
                    break;
                //Up为+Y面
                case FaceDirection.Up:
                    RotateAndMoveZ(Quaternion.Euler(-90, 0, 0), (size.y / 2), UploadModelManager.Instance.Center.y);
                    break;
                //Forward为-X面
                case FaceDirection.Forward:
                    RotateAndMoveZ(Quaternion.Euler(0, -90, 0), (size.x / 2), UploadModelManager.Instance.Center.x);
                    break;
                //Down为-Y面
                case FaceDirection.Down:
                    RotateAndMoveZ(Quaternion.Euler(90, 0, 0), (size.y / 2), UploadModelManager.Instance.Center.y);
                    break;
                //Back为+X面
                case FaceDirection.Back:
                    RotateAndMoveZ(Quaternion.Euler(0, 90, 0), (size.x / 2), UploadModelManager.Instance.Center.x);
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Any other plane type moves along Y by the half extent, using rotations that mirror
            // the ceiling case.
            switch (faceDir)
            {
                //Left为-Z面
                case FaceDirection.Left:
                    RotateAndMoveY(Quaternion.Euler(90, 0, 0), size.z / 2, Center.z);
                    break;
                //Right为+Z面
                case FaceDirection.Right:
                    RotateAndMoveY(Quaternion.Euler(-90, 0, 0), size.z / 2, Center.z);
                    break;
                //Up为+Y面
                case FaceDirection.Up:
                    RotateAndMoveY(Quaternion.Euler(180, 0, 0), size.y / 2, Center.y);
                    break;
                //Forward为-X面
                case FaceDirection.Forward:
                    RotateAndMoveY(Quaternion.Euler(0, 0, 90), size.x / 2, Center.x);
                    break;
                //Down为-Y面
                case FaceDirection.Down:
                    RotateAndMoveY(Quaternion.Euler(0, 0, 0), size.y / 2, Center.y);
                    break;
                //Back为+X面
                case FaceDirection.Back:
                    RotateAndMoveY(Quaternion.Euler(0, 0, -90), size.x / 2, Center.x);
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// Tweens the local rotation over one second, and only when that completes moves world Y to
    /// offset minus center over another second, so the move starts from the final orientation.
    /// </summary>
    void RotateAndMoveY(Quaternion rotation,float offset,float center)
    {
        transform.DOLocalRotateQuaternion(rotation, 1f).Play().OnComplete(delegate
            {
                var _center = -center;
                var pos = _center + offset;
                //点击 球成平面后将物体移动到平面的中心
                transform.DOMoveY(pos, 1f).Play().OnComplete(delegate
                    {
                    
                    });
            });
    }

    /// <summary>
    /// The same two-step tween along world Z, with target -5 + center + offset. For size.z = 2 and
    /// Center.z = 0.1, a Right click moves to z = -3.9.
    /// </summary>
    void RotateAndMoveZ(Quaternion rotation, float offset, float center)
    {
        transform.DOLocalRotateQuaternion(rotation, 1f).Play().OnComplete(delegate
        {
            var _center = -5f + center;
            var pos = _center + offset;
            //点击 球成平面后将物体移动到平面的中心
            transform.DOMoveZ(pos, 1f).Play().OnComplete(delegate
            {

            });
        });
    }

    /// <summary>
    /// Switches off the camera controller's behaviour through its singleton; EnableCamera switches
    /// it back on.
    /// </summary>
    private void DisableCamera()
    {
        CameraControl.Instance.EnableBehaviour = false;
    }

    private void EnableCamera()
    {

        CameraControl.Instance.EnableBehaviour = true;

    }
}
