/*
 * Pairs a vertex model with its marker view. Calls through the ISelect interface set the view's
 * selected flag and whether its mesh renderer is shown.
 */
using UnityEngine;
using Lanvafen.MelvoVio.Models;

public class PavingVertexController : ISelect
{
    public Vertex model;
    public PavingVertexView view;
    private bool renderEnabled;

    public PavingVertexController(Vertex vertex, GameObject view)
    {
        this.model = vertex;
        this.view = view.GetComponent<PavingVertexView>();
        renderEnabled = false;
    }

    #region ISelect 实现

    void ISelect.Select()
    {
        OnSelect(true);
    }

    /// <summary>
    /// This toggles rather than clears: a selected view becomes unselected, and an unselected one
    /// becomes selected.
    /// </summary>
    void ISelect.UnSelect()
    {
        if (view.selected)
            OnSelect(false);
        else
            OnSelect(true);
    }
    #endregion

    public void DrawDownVertexSet()
    {
        // The collider is turned back on so the marker reacts to the mouse again, and the marker
        // is hidden unless it is selected.
        view.GetComponent<Collider>().enabled = true;
        if (!view.selected)
            view.GetComponent<MeshRenderer>().enabled = false;
    }

    public void UpdatePosition()
    {
        // The model's X and Y become world X and Z, and the height comes from the shared point Y
        // value.
        view.transform.position = new Vector3(model.Data.X, GlobalValue.pointYValue, model.Data.Y);
    }

    private void OnSelect(bool select)
    {
        view.selected = select;
        renderEnabled = select;
        view.GetComponent<MeshRenderer>().enabled = renderEnabled;
    }

}
