/*
 * Carries position between the VR rig and the other views. OnDisable stores the headset camera's
 * floor position and yaw, then zeroes the rig, and OnEnable shifts the rig a frame later toward
 * the stored or given target.
 */
using Lanvafen;
using System.Collections;
using UnityEngine;

public class VRViewBehaviour : CameraBehaviour
{
    public Camera myCamera;
    Vector3 target;
    Vector3 angle;
    void OnEnable()
    {
        StartCoroutine(YieldCorrect());
    }

    IEnumerator YieldCorrect()
    {
        yield return null;
        // Moves the rig on x and z by the gap between target and the camera, keeping its own
        // height.
        var offSet = target - myCamera.transform.position;
        transform.position = new Vector3(offSet.x, transform.position.y, offSet.z);
    }

    void OnDisable()
    {
        target = new Vector3(myCamera.transform.position.x, 0, myCamera.transform.position.z);
        angle = new Vector3(myCamera.transform.eulerAngles.y, 0, 0);
        transform.Find("[CameraRig]").localPosition = Vector3.zero;
        transform.localPosition = Vector3.zero;
    }

    public override void CorrectPosition(Vector3 location, Vector3 size)
    {
        target = location;
    }

    public override CameraParameter Parameter
    {
        get
        {
            return new CameraParameter { Position = target, Angle = angle };
        }
        set
        {
            // Only the position is taken; the yaw in angle comes from the last disable.
            target = value.Position;
        }
    }
}
