/*
 * Shared controller for the registration screens. It checks phone, code and password input, asks
 * the server for a verification code, registers the user, then moves the UI on to the home and
 * personal views. PassValue can change the screen's depth and preset the agreement toggle. SetView
 * and DestroyView add and remove the same five handlers. On success the user info is fetched, the
 * view destroyed, the background view removed and any pending login callback run once.
 */
using UnityEngine;
using UnityEngine.UI;
public class RegisterController : UIController
{
    public RegisterController(UIType type, UILayer layer, UIDepth depth) : base(type, layer, depth) {}

    /// <summary>
    /// args[0] is a UIDepth, and Current keeps the present depth. A normal register view brought to
    /// Forward depth slides in to x 0 instead of its offset of 180. args[1], when given, presets
    /// the agreement toggle.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if(args != null && args.Length > 0)
        {
            UIDepth depth = (UIDepth)args[0];
            if (depth != UIDepth.Current)
            {
                SetDepth(depth, 0);
                if (uiType == UIType.NormalRegisterView && depth == UIDepth.Forward)
                {
                    (view as NormalRegisterView).offsetShow = false;
                }
            }
        }
        if(args.Length > 1)
        {
            (view as RegisterView).agree.toggle.isOn = (bool)args[1];
        }
    }
    
    protected override void SetView()
    {
        if (view != null)
        {
            (view as RegisterView).back.AddClickListener(Back);
            (view as RegisterView).sendCode.button.onClick.AddListener(GetCode);
            (view as RegisterView).passwordInput.inputField.onEndEdit.AddListener(CheckLength);
            (view as RegisterView).register.button.onClick.AddListener(Register);
            (view as RegisterView).serviceContract.AddClickListener(ServiceContract);
        }
    }

    /// <summary>
    /// Hides this view, rather than destroying it, before showing the contract view.
    /// </summary>
    private void ServiceContract(GameObject obj)
    {
        HideView();
        Singleton<UIManager>.Instance.ShowUI(UIType.ServerContentView);
    }

    /// <summary>
    /// Runs when password editing ends. Lengths from 6 to 16 pass, so 5 or 17 characters report the
    /// limit message; the input is left as typed.
    /// </summary>
    private void CheckLength(string arg0)
    {
        if (arg0.Length < 6 || arg0.Length > 16)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Psw_Limit);
        }
    }

    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            (view as RegisterView).back.RemoveClickListener(Back);
            (view as RegisterView).sendCode.button.onClick.RemoveListener(GetCode);
            (view as RegisterView).passwordInput.inputField.onEndEdit.RemoveListener(CheckLength);
            (view as RegisterView).register.button.onClick.RemoveListener(Register);
            (view as RegisterView).serviceContract.RemoveClickListener(ServiceContract);
            base.DestroyView(callback);
        }
    }

    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }

    /// <summary>
    /// The number must be exactly 11 characters. The countdown starts in the reply callback,
    /// whatever status the reply carries.
    /// </summary>
    void GetCode()
    {
        string phoneNum = (view as RegisterView).phoneInput.inputField.text;
        if (phoneNum.Length!=11)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.PhoneNumber_False);
            return;
        }
        Lanvafen.MelvoVio.APIHelper.ApplyAuthCode(phoneNum, 1, (empty, status) =>
        {
            (view as RegisterView).StartTimeCount();
        });
    }
    /// <summary>
    /// The checks run in order: empty phone or password, then empty code, then password length. The
    /// first failure stops the call.
    /// </summary>
    void Register()
    {
        string phoneNum = string.Empty;
        string password = string.Empty;
        string checkCodeNum = string.Empty;
        phoneNum = (view as RegisterView).phoneInput.TextContent;
        checkCodeNum = (view as RegisterView).checkCodeInput.TextContent;
        password = (view as RegisterView).passwordInput.TextContent;
        if (phoneNum == string.Empty || password == string.Empty)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_PhoneNum_Or_Psw);
            return;
        }
        else if (checkCodeNum == string.Empty)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Code);
            return;
        }else if(password.Length<6|| password.Length>16)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Psw_Limit);
            return;
        }
        UserHelper.Register(string.Empty,(view as RegisterView).phoneInput.inputField.text, (view as RegisterView).passwordInput.inputField.text, (view as RegisterView).checkCodeInput.inputField.text, (status) =>
        {
            // Only a success status goes on; on failure nothing else runs here.
            if (status == HTTPStatus.Success) {
                UserHelper.GetUserInfo((callback) => {
                    DestroyView(()=>
                    {
                        // When registering from the home login screen, that screen is replaced by
                        // the home and personal views, unless the home view is already loaded.
                        if (Singleton<UIManager>.Instance.currentUI == UIType.HomeLoginView)
                        {
                            Singleton<UIManager>.Instance.DestroyUI(UIType.HomeLoginView);
                            if (!Singleton<UIManager>.Instance.LoadedUI(UIType.NewRichHomeView))
                            {
                                Singleton<UIManager>.Instance.ShowUI(UIType.NewRichHomeView);
                                Singleton<UIManager>.Instance.ShowUI(UIType.NewPurePersonalView);
                            }
                        }
                        Singleton<PersonalModel>.Instance.UpdateAvatar();
                        });
                    Singleton<UIManager>.Instance.DestroyUI(UIType.BgView);
                    // The pending login callback runs once and is then cleared, so a later login
                    // does not run it again.
                    if(LoginController.loginCallback != null)
                    {
                        LoginController.loginCallback();
                    }
                    LoginController.loginCallback = null;
                });
            }
        });
    }
}
