/*
 * Puts the roaming camera at a StartingPoint object's position and rotation, if the scene has one.
 * Each frame it plays the Animation of whatever the main camera looks at within 2 units on layer
 * mask 4.
 */
using System.Collections;
using UnityEngine;

public class SampleRoomView: ViewPresenter
{
    private RaycastHit hit;
    private IEnumerator Start()
    {
        // Waits for the end of the first frame before searching the scene for StartingPoint.
        yield return new WaitForEndOfFrame();
        var startingPoint = GameObject.Find("StartingPoint");
        if (startingPoint)
        {
            var roamingCamera = CameraControl.Instance.GetCameraBehaviour(CameraView.SampleRoomView) as RoamingViewBehaviour;

            roamingCamera.SetStartingPoint(startingPoint.transform.position, startingPoint.transform.eulerAngles);
        }
    }

    private void Update()
    {
        if (Camera.main && Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, 2, 4))
        {
            var anim = hit.transform.GetComponent<Animation>();

            if (anim)
            {
                // Layer 0 is outside mask 4, so the object stops being hit and its animation plays
                // once.
                hit.transform.gameObject.layer = 0;
                anim.Play();
            }
        }
    }
}
