/*
 * Component on each part's GameObject; its Start and Update are empty.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class StructuralPartView : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
