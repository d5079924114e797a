/*
 * Static holder of the signed-in user's auth state and profile, persisted through StorageHelper
 * under the keys "auth" and "user". The static constructor restores both on first use. Login and
 * Register store a fresh auth result and pass it through UpdateAuth, which sets
 * APIHelper.AccessToken, the open id and the access level, and Logout clears them. GetUserInfo
 * refreshes the profile from the server and checks the remaining trial time.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.Events;

public class UserHelper
{
    static User user;
    static string openId;
    static AccessLevel level;

    static UserHelper()
    {
        AuthInfo auth = StorageHelper.Read<AuthInfo>("auth", false);
        user = StorageHelper.Read<User>("user", false);
        UpdateAuth(auth);
    }

    public static User User
    {
        get
        {
            return user;
        }
    }

    public static string OpenId
    {
        get { return openId; }
    }

    public static AccessLevel AuthLevel { get { return level; } }

    /// <summary>
    /// A null auth or an empty token clears everything. Otherwise level 1 maps to General, 2 to
    /// Designer, 3 to Enterprise and any other value to None.
    /// </summary>
    static void UpdateAuth(AuthInfo auth)
    {
        if (auth == null)
        {
            CancelAuth();
            return;
        }

        // The token is assigned before the empty check, so an empty token is set and then replaced
        // with null by CancelAuth.
        APIHelper.AccessToken = auth.Token;

        if (string.IsNullOrEmpty(auth.Token))
        {
            CancelAuth();
        }
        else
        {
            openId = auth.OpenId;
            if (auth.Level == 1)
            {
                level = AccessLevel.General;
            }
            else if (auth.Level == 2)
            {
                level = AccessLevel.Designer;
            }
            else if (auth.Level == 3)
            {
                level = AccessLevel.Enterprise;
            }
            else
            {
                level = AccessLevel.None;
            }
        }
    }

    static void CancelAuth()
    {
        APIHelper.AccessToken = null;
        openId = string.Empty;
        level = AccessLevel.None;
    }

    public static void Login(string phone, string password, string authcode, System.Action<HTTPStatus> success)
    {
        APIHelper.DoWaiting();
        // A null result is not saved but still clears the in-memory auth through UpdateAuth.
        // success is called with the status either way.
        System.Action<AuthInfo, HTTPStatus> s =
            delegate (AuthInfo result, HTTPStatus status) {
                if (result != null)
                {
                    StorageHelper.Save(result, "auth");
                }
                UpdateAuth(result);

                success(status);
            };

        APIHelper.Login(phone, password, authcode, s);
    }

    public static void Register(string realname, string phone, string password, string authcode, System.Action<HTTPStatus> success)
    {
        APIHelper.DoWaiting();
        APIHelper.Register(realname, phone, password, authcode,
            delegate (AuthInfo result, HTTPStatus status) {
                if (result != null)
                {
                    StorageHelper.Save(result, "auth");
                }
                UpdateAuth(result);

                success(status);
            });
    }

    public static void Logout()
    {
        UpdateAuth(null);
        StorageHelper.Delete("auth");
        StorageHelper.Delete("user");
    }

    public static void GetUserInfo(System.Action<HTTPStatus> success)
    {
        user = StorageHelper.Read<User>("user", false);
        // A cached user without a phone becomes an empty placeholder whose ValidPeriod of 0 stands
        // until the server answers.
        if (string.IsNullOrEmpty(user.Phone))
        {
            user = new User()
            {
                Name =string.Empty,
                Phone = string.Empty,
                Avatar = string.Empty,
                RoleName = string.Empty,
                AccountType = -1,
                ValidPeriod = 0
            };
        }

        APIHelper.GetUserInfo(delegate (User result, HTTPStatus status)
        {
            if (result != null)
            {
                user = result;
                StorageHelper.Save(user, "user");
            }
            // success runs before the trial checks, whatever the result.
            success(status);
            // ValidPeriod counts seconds, so 1500 gives 25 minutes, which is under 60 and raises
            // the warning with 25.
            var duration = new System.TimeSpan(0, 0, User.ValidPeriod);
            // An expired period shows a message with its close button hidden. The first callback
            // restores the button, opens the purchase link unless DisableLink is set, and logs
            // out. The second callback quits the application.
            if (User.ValidPeriod <= 0)
            {
                MessageBoxView.Instance.close.gameObject.SetActive(false);
                MessageBoxView.DisplayWithContent(MessageInfoStr.End_Of_Experience, MessageInfoStr.End_Experience_Buy,
                    MessageInfoStr.Buy_A_Meal, MessageInfoStr.Sign_Out, string.Empty, delegate ()
                {
                    MessageBoxView.Instance.close.gameObject.SetActive(true);
                    if (!ConfigHelper.ProductSetting.DisableLink)
                        HTTPRequest.OpenURLWithAuth(ConfigHelper.WebConfig.PurchaseLink);

                    UserHelper.Logout();
                    GlobalFunc.LoginOutCallback();
                }, delegate ()
                {
                    GlobalFunc.QuitApplication(true);
                });
            }
            else if(duration.TotalMinutes < 60)
            {
                HTTPEvents.ErrorHandle(-1, string.Format(InfoStr.Experience_Not_Surplus, (int)duration.TotalMinutes));
            }
        });
    }

    public static void SaveUserInfo()
    {
        StorageHelper.Save(user,"user");
    }
}
