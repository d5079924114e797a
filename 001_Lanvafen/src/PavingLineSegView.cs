/*
 * Shows the segment's mesh renderer while the pointer is over it and hides it on exit, but only
 * when the segment isn't selected and no area is being drawn.
 */
using UnityEngine;

public class PavingLineSegView : MonoBehaviour
{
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
