/*
 * Shows the vertex marker's renderer while the pointer hovers over it and hides it on exit, only
 * when the marker isn't selected and no area is being drawn.
 */
using UnityEngine;

public class PavingVertexView : MonoBehaviour {
    private MeshRenderer m_render;
    public bool selected;
    // Use this for initialization
    void Start()
    {
        m_render = transform.GetComponent<MeshRenderer>();
    }

    void OnMouseOver()
    {
        if (!selected && AreaDraw.State == DrawAreaState.none)
            m_render.enabled = true;
    }

    void OnMouseExit()
    {
        if (!selected && AreaDraw.State == DrawAreaState.none)
            m_render.enabled = false;
    }
}
