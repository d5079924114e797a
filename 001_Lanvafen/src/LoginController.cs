/*
 * Base controller for both login views. SetView wires the view's buttons to handlers, and
 * DestroyView removes them again before tearing the view down. Login reads whichever input mode is
 * visible, calls UserHelper.Login and then GetUserInfo, destroys the view, shows the home views
 * and runs the static loginCallback once before clearing it. Register and forget-password hide
 * this view and open the matching view at the same depth, and GetCode requests a code and starts
 * the view's countdown.
 */
using Lanvafen.MelvoVio;
using UnityEngine;

public class LoginController : UIController
{
    /// <summary>
    /// A one-shot hook shared by every login controller: it runs after a successful login and is
    /// cleared after that and on Back.
    /// </summary>
    public static System.Action loginCallback;

    public LoginController(UIType type, UILayer layer, UIDepth depth) : base(type, layer, depth)
    {
    }

    /// <summary>
    /// args[0] must be a boxed UIDepth or the cast throws. UIDepth.Null keeps the current depth,
    /// and at Forward depth the normal view slides in to x=0 instead of x=180.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if (args != null && args.Length > 0)
        {
            var depth = (UIDepth) args[0];
            if (depth != UIDepth.Null)
            {
                SetDepth(depth);
                if (uiType == UIType.NormalLoginView && depth == UIDepth.Forward)
                {
                    (view as NormalLoginView).offsetShow = false;
                }
            }
        }
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as LoginView).back.AddClickListener(Back);
            (view as LoginView).login.button.onClick.AddListener(Login);
            (view as LoginView).register.AddClickListener(Register);
            (view as LoginView).sendCode.button.onClick.AddListener(GetCode);

            //forget password
            (view as LoginView).forgetPassword.AddClickListener(ForgetPassWord);
        }
    }

    /// <summary>
    /// When there is no view, nothing is removed and base.DestroyView is not called, so the
    /// callback does not run.
    /// </summary>
    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            (view as LoginView).back.RemoveClickListener(Back);
            (view as LoginView).login.button.onClick.RemoveListener(Login);

            (view as LoginView).sendCode.button.onClick.RemoveListener(GetCode);
            (view as LoginView).register.RemoveClickListener(Register);
            (view as LoginView).forgetPassword.RemoveClickListener(ForgetPassWord);
            base.DestroyView(callback);
        }
    }

    void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
        loginCallback = null;
    }

    void Login()
    {
        string account = string.Empty;
        string password = string.Empty;
        string message = string.Empty;
        // The mode follows the visible group. Account mode sends an empty code, and phone mode
        // sends an empty password along with the code.
        if ((view as LoginView).accountInput.transform.parent.gameObject.activeSelf)
        {
            account = (view as LoginView).accountInput.TextContent;
            password = (view as LoginView).passwordInput.TextContent;
            if (account == string.Empty || password == string.Empty)
            {
                HTTPEvents.ErrorHandle(-1, InfoStr.Empty_PhoneNum_Or_Psw);
                return;
            }
        }
        else
        {
            account = (view as LoginView).phoneInput.TextContent;
            message = (view as LoginView).codeInput.TextContent;
            if (account == string.Empty || message == string.Empty)
            {
                HTTPEvents.ErrorHandle(-1, InfoStr.Empty_PhoneNum_Or_Code);
                return;
            }
        }

        // Both requests are chained, so user info is fetched only when the login status is OK.
        UserHelper.Login(account, password, message, (status) =>
        {
            if (status == HTTPStatus.OK)
            {
                UserHelper.GetUserInfo(callback =>
                {
                    DestroyView(() =>
                    {
                        if (!Singleton<UIManager>.Instance.LoadedUI(UIType.NewRichHomeView))
                        {
                            Singleton<UIManager>.Instance.ShowUI(UIType.NewRichHomeView);
                            Singleton<UIManager>.Instance.ShowUI(UIType.NewPurePersonalView);
                        }

                        Singleton<PersonalModel>.Instance.UpdateAvatar();
                    });
                    // These steps run right after DestroyView is called, not inside its completion
                    // callback where the home views are shown.
                    Singleton<UIManager>.Instance.DestroyUI(UIType.BgView);
                    if (loginCallback != null)
                    {
                        loginCallback();
                    }

                    loginCallback = null;
                });
            }
        });
    }

    void Register(GameObject go)
    {
        // The cast is non-null only for a HomeLoginView, so each view type opens its own register
        // view at this controller's depth.
        if (view as HomeLoginView)
        {
            HideView(() => { Singleton<UIManager>.Instance.ShowUI(UIType.HomeRegisterView, null, uiDepth); });
        }
        else
        {
            HideView(() => { Singleton<UIManager>.Instance.ShowUI(UIType.NormalRegisterView, null, uiDepth); });
        }
    }

    void ForgetPassWord(GameObject obj)
    {
        // Only the home view opens a modify view, and the other view types do nothing.
        if (view as HomeLoginView)
        {
            HideView(() => { Singleton<UIManager>.Instance.ShowUI(UIType.HomeModifyView, null, uiDepth); });
        }
    }

    void GetCode()
    {
        Debug.Log("发送验证码");
        string phoneNumber = (view as LoginView).phoneInput.inputField.text;
        // Only the length is checked, and the phone number must be exactly 11 characters.
        if (phoneNumber.Length != 11)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.PhoneNumber_False);
            return;
        }

        APIHelper.ApplyAuthCode(phoneNumber, 2, (empty,status) =>
        {
            // The resend countdown starts only after the server accepts the request.
            if (status == HTTPStatus.OK)
            {
                (view as LoginView).StartTimeCount();
            }
        });
    }
}
