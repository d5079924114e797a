// Stand-in for ViveControllerInput, the UGUI input module that points at the UI with Vive controllers. No headset is attached here: no button goes down and the cursors stay where they are.
using UnityEngine;

public class ViveControllerInput : MonoBehaviour
{
    public static ViveControllerInput Instance;
    /// <summary>Screen position of the controller's cursor on the UI.</summary>
    public static Vector3 mousePosition;

    public SteamVR_ControllerManager ControllerManager;
    public RectTransform[] Cursors = new RectTransform[0];
    /// <summary>True while a cursor points at the UI.</summary>
    public bool GuiHit;

    private void Awake()
    {
        Instance = this;
    }

    public bool GetButtonDown()
    {
        return false;
    }
}
