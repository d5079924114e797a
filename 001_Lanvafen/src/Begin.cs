using UnityEngine;

/// <summary>
/// The persistent helper that start adds to its "Undestroy" object. test carries start's test flag
/// across scene loads.
/// </summary>
public class Begin : MonoBehaviour
{
    public static bool test;
}
