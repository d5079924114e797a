// Stand-in for SteamVR's SteamVR_LaserPointer: the pointer object shown from a VR controller.
using UnityEngine;

public class SteamVR_LaserPointer : MonoBehaviour
{
    public GameObject pointer;
}
