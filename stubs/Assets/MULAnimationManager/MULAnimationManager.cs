// Stand-in for MULAnimationManager, the door animation component: keeps the objects that open with the door.
using System.Collections.Generic;
using UnityEngine;

public class MULAnimationManager : MonoBehaviour
{
    public List<GameObject> animObjs = new List<GameObject>();

    public void AddAnimobj(GameObject obj)
    {
        animObjs.Add(obj);
    }

    public void DelAnimobj(GameObject obj)
    {
        animObjs.Remove(obj);
    }
}
