// Stand-in for SteamVR's SteamVR_TrackedController: the button events of one VR controller. No headset is attached here, so no event fires.
using UnityEngine;

public class SteamVR_TrackedController : MonoBehaviour
{
    public bool triggerPressed;

    public event ClickedEventHandler MenuButtonClicked;
    public event ClickedEventHandler TriggerClicked;
    public event ClickedEventHandler TriggerUnclicked;
    public event ClickedEventHandler PadTouched;
    public event ClickedEventHandler Gripped;
}
