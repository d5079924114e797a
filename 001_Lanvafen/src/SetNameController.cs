/*
 * Lets the user change their nickname, starting from the current name. An unchanged name is
 * rejected before any request. On success the screen goes back and the info view refreshes.
 */
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;
using UnityEngine;

public class SetNameController : UIController
{
    public SetNameController() : base(UIType.SetNameView, UILayer.Forward, UIDepth.LastDepth)
    {

    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as SetNameView).back.AddClickListener(Back);
            (view as SetNameView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);

            (view as SetNameView).nameInput.TextContent = UserHelper.User.Name;

            (view as SetNameView).submitBtn.button.onClick.AddListener(Submit);

            base.SetView();
        }
    }

    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }

    private void Submit()
    {
        string name = (view as SetNameView).nameInput.TextContent;

        if (name == UserHelper.User.Name)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.UnModifyName);
            return;
        }

        APIHelper.DoWaiting();
        // The name is read from the input again here; a failed status leaves the screen open.
        APIHelper.ModifyNickname((view as SetNameView).nameInput.TextContent, (empty, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                // Back ignores its argument, so null is passed.
                Back(null);
                Singleton<UIManager>.Instance.Refresh(UIType.MyInfoView);
            }
        });
    }
}
