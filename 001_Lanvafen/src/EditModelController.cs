/*
 * Controller for the edit-model view, registered with the base class on the middle layer at
 * forward depth. PassValue stores a first argument as the goods detail id, and DestroyView
 * forwards only when a view exists.
 */
using UnityEngine;
using Lanvafen.MelvoVio.Models;

public class EditModelController : UIController
{
    #region Constructor

    public EditModelController() : base(UIType.EditModelView, UILayer.Middle, UIDepth.Forward)
    {

    }
    #endregion

    #region override method   

    /// <summary>
    /// init the data from outside 
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if (args.Length > 0) {
            // args[0] must hold a boxed int; the cast throws otherwise.
            UploadModelManager.Instance.personalGoodsDetail.Id = (int)args[0];
        }
    }

    public override void DestroyView(System.Action callback = null)
    {
        if(view != null)
        {
            base.DestroyView(callback);
        }
    }

    #endregion

    private void Back(GameObject go) {
        UIManager.Instance.BackUI();
    }
}
