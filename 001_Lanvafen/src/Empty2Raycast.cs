/*
 * Draws an empty mesh so the element can catch pointer raycasts while showing nothing.
 */
using UnityEngine.UI;

public class Empty2Raycast : MaskableGraphic
{
    protected override void Start()
    {
        useLegacyMeshGeneration = false;
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
    }
}
