/*
 * Pairs one vertex data model with its scene object, using the object's MeshRenderer to show
 * selection and its Collider to allow clicks. Select toggles the state, UnSelect forces it off,
 * and both go through OnSelect so the view's selected flag and the renderer stay in step.
 */
using UnityEngine;
using Lanvafen.MelvoVio.Models;

public class VertexController : ISelect
{
    //数据模型
    public Vertex model;
    public VertexView view;

    //交点的渲染状态
    private bool renderEnabled;

    public VertexController(Vertex vertex, GameObject view)
    {
        model = vertex;
        this.view = view.GetComponent<VertexView>();
        this.renderEnabled = false;
    }

    public void UnSelect()
    {
        OnSelect(false);
    }

    public void Select()
    {
        if (view.selected)
        {
            OnSelect(false);
        }
        else
        {
            OnSelect(true);
        }
    }

    /// <summary>
    /// 每次画点集合的时候调用 作用：开启点击，关闭未选中点的渲染
    /// </summary>
    public void DrawDownVertexSet()
    {
        this.view.GetComponent<Collider>().enabled = true;
        if (!view.selected)
        {
            // Selected points stay visible while drawing.
            this.view.GetComponent<MeshRenderer>().enabled = false;
        }
    }

    public void UpdatePosition()
    {

        // The model's 2D X and Y become world X and Z, at the fixed height
        // GlobalValue.pointYValue.
        view.transform.position = new Vector3(model.Data.X, GlobalValue.pointYValue, model.Data.Y);
    }

    private void OnSelect(bool select)
    {
        this.view.selected = select;
        this.renderEnabled = select;
        this.view.GetComponent<MeshRenderer>().enabled = renderEnabled;
    }
}
