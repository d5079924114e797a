/*
 * Holds hidden style and tone IDs, both starting at -1.
 */
using UnityEngine;

public class InfoViewStyleSingleItem : MonoBehaviour
{
    [HideInInspector]
    public int styleID = -1;
    [HideInInspector]
    public int toneID = -1;
}
