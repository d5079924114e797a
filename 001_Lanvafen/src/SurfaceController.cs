/*
 * Holds a Surface model and its GameObject; Select and UnSelect are empty, so selecting it does
 * nothing.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class SurfaceController : ISelect
{
    public Surface Model;
    public GameObject Obj;

    Vector3[] meshVertex;

    public SurfaceController(Surface part, GameObject view)
    {
        Model = part;
        Obj = view;
    }

    public void Select()
    {

    }

    public void UnSelect()
    {

    }
}
