// Stand-in for SteamVR's SteamVR_ControllerManager: the left and right controller objects of the camera rig.
using UnityEngine;

public class SteamVR_ControllerManager : MonoBehaviour
{
    public GameObject left;
    public GameObject right;
}
