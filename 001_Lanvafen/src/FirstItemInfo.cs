/*
 * Stores a menu group reference and an icon name on a scene object.
 */
using UnityEngine;

public class FirstItemInfo : MonoBehaviour
{
    public NewMenuGroup menuGroup;
    public string iconName;
}
