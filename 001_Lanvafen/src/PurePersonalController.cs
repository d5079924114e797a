/*
 * Runs the resident personal-area panel on the forward layer, whose toggle buttons open
 * sub-screens. SetView subscribes each toggle to ShowSelectView and fills PersonalModel's shared
 * ActionDic with one opener per key, and DestroyView unregisters these before the base teardown.
 * ShowSelectView hands the clicked button to PersonalModel.DoAction, but first sends guests to
 * login for any button not named Home. ShowView refreshes the avatar and replays the last chosen
 * button or clicks the second toggle, and HideView frees cached picture textures.
 */
using UnityEngine;

public class PurePersonalController : UIController
{
    /// <summary>
    /// Toggle from the most recent click that was not sent to login; ShowView replays it, and null
    /// means the default toggle is used instead.
    /// </summary>
    private GameObject lastView = null;

    public PurePersonalController()
        : base(UIType.PurePersonalView, UILayer.Forward, UIDepth.Forward)
    {
        resident = true;
    }

    protected override void SetView()
    {
        if (view != null)
        {
            ToggleButton[] btns = (view as PurePersonalView).toggleGroup.childrens;
            for (int i = 0; i < btns.Length; i++)
            {
                btns[i].ClickAction += ShowSelectView;
            }

            // Keys are written with =, not +=, so calling SetView again replaces each opener
            // instead of stacking a second one.
            Singleton<PersonalModel>.Instance.ActionDic["Avatar"] = InfoView;
            Singleton<PersonalModel>.Instance.ActionDic["Home"] = HomeView;
            Singleton<PersonalModel>.Instance.ActionDic["Design"] = DesignView;
            Singleton<PersonalModel>.Instance.ActionDic["Chat"] = ChatView;
            Singleton<PersonalModel>.Instance.ActionDic["Picture"] = PicsView;
            Singleton<PersonalModel>.Instance.ActionDic["Goods"] = GoodsView;
            Singleton<PersonalModel>.Instance.ActionDic["Money"] = MoneyView;
            Singleton<PersonalModel>.Instance.ActionDic["Setting"] = SettingView;
            Singleton<PersonalModel>.Instance.ActionDic["Feedback"] = FeedBackView;

            // A freshly set up view starts with no remembered selection, so the first ShowView
            // clicks the default toggle.
            lastView = null;
        }
    }

    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            ToggleButton[] btns = (view as PurePersonalView).toggleGroup.childrens;
            for (int i = 0; i < btns.Length; i++)
            {
                UIClickListener.Get(btns[i].gameObject).ClickHandler -= ShowSelectView;
            }

            Singleton<PersonalModel>.Instance.ActionDic["Avatar"] -= InfoView;
            Singleton<PersonalModel>.Instance.ActionDic["Home"] -= HomeView;
            Singleton<PersonalModel>.Instance.ActionDic["Design"] -= DesignView;
            Singleton<PersonalModel>.Instance.ActionDic["Chat"] -= ChatView;
            Singleton<PersonalModel>.Instance.ActionDic["Picture"] -= PicsView;
            Singleton<PersonalModel>.Instance.ActionDic["Goods"] -= GoodsView;
            Singleton<PersonalModel>.Instance.ActionDic["Money"] -= MoneyView;
            Singleton<PersonalModel>.Instance.ActionDic["Setting"] -= SettingView;
            Singleton<PersonalModel>.Instance.ActionDic["Feedback"] -= FeedBackView;

            base.DestroyView(callback);
        }
    }

    public override void ShowView(System.Action callback, params object[] args)
    {
        base.ShowView(callback, args);

        UpdateAvatar();

        // With no remembered toggle, the toggle at index 1 of the group is clicked as the default
        // selection.
        if (lastView != null)
        {
            Singleton<PersonalModel>.Instance.DoAction(lastView);
        }
        else
        {
            (view as PurePersonalView).toggleGroup.childrens[1].OnClick();
        }
    }

    public override void HideView(System.Action callback = null)
    {
        // The texture cleanup is combined into the caller's callback, and the combined callback is
        // passed to the base hide.
        UIUtility.CombineAction(ref callback, () =>
        {
            Singleton<RawImageManager>.Instance.DestroyCacheTex(RawImageFlag.Picture);
        });

        base.HideView(callback);
    }

    public void UpdateAvatar()
    {
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, UserHelper.User.Avatar, (view as PurePersonalView).avatar.rawImage, true, null, PlaceHolderType.X1x1);
    }

    private void ShowSelectView(GameObject go)
    {
        Singleton<PersonalModel>.Instance.CheckClose(false);

        // Guests may open only the button named Home directly; any other button shows the login
        // view at the last depth instead.
        if (UserHelper.AuthLevel == AccessLevel.None && go.name != "Home")
        {
            // After login the stored callback replays the click for the same button; this path
            // does not update lastView.
            LoginController.loginCallback = () =>
            {
                Singleton<PersonalModel>.Instance.DoAction(go);
                (view as PurePersonalView).DesignerFader(1);
            };

            Singleton<UIManager>.Instance.ShowUI(UIType.NormalLoginView, null, UIDepth.LastDepth);
        }
        else
        {
            // Remembered before dispatch so a later ShowView reopens the same sub-screen.
            lastView = go;

            Singleton<PersonalModel>.Instance.DoAction(go);
        }
    }

    private void InfoView(GameObject go)
    {
        // Guests get nothing here even if the Avatar entry is reached by some route other than
        // ShowSelectView.
        if (UserHelper.AuthLevel == AccessLevel.None)
        {
            return;
        }

        Singleton<UIManager>.Instance.ShowUI(UIType.MyInfoView);
    }

    private void HomeView(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.RichHomeView);
    }

    private void DesignView(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.NewMyDesignView);
    }

    private void ChatView(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.ChatView);
    }

    void PicsView(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.PictureGallerysView);
    }

    void GoodsView(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.MyGoodView);
    }

    private void MoneyView(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.MoneyView);
    }

    private void SettingView(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.SettingView);
    }

    private void FeedBackView(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.FeedbackView);
    }
}
