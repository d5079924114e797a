/*
 * Controller for TagManagerView on the forward layer. It wires the close button to the shared
 * page-close handler and the back button to UIManager.BackUI.
 */
using UnityEngine;

public class TagManagerController : UIController
{
    public TagManagerController() : base(UIType.TagManagerView, UILayer.Forward, UIDepth.LastDepth)
    {

    }

    void Start()
    {

    }

    void Update()
    {

    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as TagManagerView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as TagManagerView).back.AddClickListener(Back);
        }
    }

    /// <summary>
    /// The close listener is removed before the base teardown, and only when a view exists.
    /// </summary>
    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            (view as TagManagerView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            base.DestroyView(callback);
        }
    }

    void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }
}
