using UnityEngine;

public class VertexView : MonoBehaviour
{
    private MeshRenderer m_render;
    //该交点是否被选中
    public bool selected;

    private void Start()
    {
        this.m_render = transform.GetComponent<MeshRenderer>();
    }


    /// <summary>
    /// 当顶点被鼠标hover，renderenabled变为true
    /// </summary>
    private void OnMouseOver()
    {
        // Hover only shows or hides unselected points while nothing is drawn or dragged, so selection and
        // wall drawing keep control of visibility.
        if (!selected && LineDraw.State == DrawState.none)
        {
            this.m_render.enabled = true;
        }
    }

    /// <summary>
    /// 当顶点退出hover状态，renderenabled变为false
    /// </summary>
    private void OnMouseExit()
    {
        if (!selected && LineDraw.State == DrawState.none)
        {
            this.m_render.enabled = false;
        }
    }
}
