using UnityEngine;
using VRTK;

public class HeadsetCollision : MonoBehaviour
{
    public GameObject rootObj;
    // Use this for initialization
    protected void Start()
    {
        VRTK_PlayerObject.SetPlayerObject(gameObject, VRTK_PlayerObject.ObjectTypes.CameraRig);
        //需要碰撞盒触发位移
        BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
        // Trigger only, so the headset never physically collides; overlaps are handled in
        // OnTriggerStay.
        boxCollider.isTrigger = true;
        boxCollider.size = new Vector3(0.2f, 0.2f, 0.2f);
        // A kinematic Rigidbody without gravity lets trigger events fire while the rig stays
        // driven by tracking.
        Rigidbody rigidbody = gameObject.AddComponent<Rigidbody>();
        rigidbody.isKinematic = true;
        rigidbody.useGravity = false;
    }

    void OnTriggerStay(Collider collider)
    {
        if (ValidTarget(collider.transform))
        {
            // Each physics step inside a wall pushes the rig 0.2 out of the wall along the flat
            // penetration direction; y is zeroed so the player never sinks or rises.
            Vector3 direction;
            float distance;
            if (!Physics.ComputePenetration(GetComponent<BoxCollider>(), transform.position, transform.rotation,
                collider, collider.transform.position, collider.transform.rotation, out direction, out distance))
            {
                return;
            }
            Vector3 movement = direction;
            movement.y = 0;
            movement = movement.normalized * 0.2f;
            rootObj.transform.position += movement;

        }
    }


    /// <summary>
    /// 判断是否是场景的墙壁
    /// </summary>
    private bool ValidTarget(Transform target)
    {
        return target && !target.GetComponent<VRTK_PlayerObject>() && target.name == "bk";

    }
}
