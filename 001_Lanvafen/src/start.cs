/*
 * On Awake, creates one hidden, persistent "Undestroy" object with a Begin component and copies
 * the test flag to Begin's static field. It then places a cube at the origin.
 */
using UnityEngine;

public class start : MonoBehaviour  {
    public bool test;
    GameObject Undestroy;
    private void Awake()
    {
        // The name check stops a second persistent object from being created when this script
        // wakes again.
        if (GameObject.Find("Undestroy") == null)
        {
            Undestroy = new GameObject("Undestroy");
            Undestroy.AddComponent<Begin>();
            DontDestroyOnLoad(Undestroy);
            Undestroy.hideFlags = HideFlags.HideInHierarchy;
            Begin.test = test;
           
        }
        // This cube is created on every Awake, whether or not the persistent object already
        // existed.
        GameObject.CreatePrimitive(PrimitiveType.Cube).transform.position = Vector3.zero;
    }
}
