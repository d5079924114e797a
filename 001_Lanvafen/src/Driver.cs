/*
 * Boots the application and then polls keyboard and screen state every frame. Awake picks the
 * service address, with a command-line override, and sets up the helpers. Start registers event
 * handlers and waits for the web config. It then shows either the signed-in views or the login
 * views, and may open a plan file given on the command line or offer an update. Update keeps the
 * UI root sized to the window and handles the Escape, F11 and Ctrl+L keys. OnDestroy removes two
 * of the handlers added in Init, and the quit hook sends every quit request through GlobalFunc
 * until it allows quitting.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Driver : MonoBehaviour
{
    /// <summary>
    /// Any value set in the inspector is replaced in Awake, which also copies the final value into
    /// ConfigHelper.Address.
    /// </summary>
    public string address;
    public static GlobalFunc globalFunc;

    int screenW;
    int screenH;
    Vector2 resolution;

    static Action quitHousePlanFile;
    static SwitchCameraView quitSetSunView;
    static SwitchCameraView toSetSunView;

    static Action<string> LogoutReceived;
    static UnityAction toRestTime;

    void Awake()
    {
        address = "https://api.planservice.example/";
        string[] args = Environment.GetCommandLineArgs();

        // Only the exact form "/s <address>" replaces the default; any other argument count or
        // flag keeps it.
        if (args.Length == 3 && args[1] == "/s")
        {
            address = args[2];
        }

        ConfigHelper.Address = address;
        APIHelper.Init(address, StorageHelper.Key , ConfigHelper.DeviceId);

        gameObject.AddComponent<MJLogHandler>();

        globalFunc = new GlobalFunc();

        DOTween.Init();

        Singleton<UIManager>.Instance.DoInit();
        ConfigHelper.SyncWebConfig();

        // screenW and screenH start at 0, so this call sizes the UI root before the first frame is
        // drawn.
        this.Update();
    }

    IEnumerator Start()
    {   
        resolution.x = Screen.width;
        resolution.y = Screen.height;

        // Init runs before the wait below, so its listeners are already registered while the web
        // config loads.
        Init();

        // 等待初始化完成
        while (string.IsNullOrEmpty(ConfigHelper.WebConfig.Flag))
        {
            yield return null;
        }

        Singleton<UIManager>.Instance.picturePath = ConfigHelper.WebConfig.PicturePath;

        Singleton<UIManager>.Instance.ShowUI(UIType.SetSunView);

        SetSunController setSunController = Singleton<UIManager>.Instance.GetController(UIType.SetSunView) as SetSunController;

        setSunController.Display(false);

        AccessLevel accessLevel = UserHelper.AuthLevel;
        if (accessLevel != AccessLevel.None)
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.NewPurePersonalView);
            Singleton<UIManager>.Instance.ShowUI(UIType.NewRichHomeView);

            //用户信息
            UserHelper.GetUserInfo((status) => { });

            string[] args = Environment.GetCommandLineArgs();
            // A plan file is opened only for a signed-in user, only as "/o <path>", and only when
            // the path ends in ".m3d" in any letter case. Opening it ends Start, which skips the
            // update notes and the version check.
            if (args.Length == 3 && args[1] == "/o" && args[2].ToLower().EndsWith(".m3d"))
            {
                ReadHousePlanFile(args[2]);
                yield break;
            }
        }
        else
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.BgView);

          
            Singleton<UIManager>.Instance.ShowUI(UIType.HomeLoginView);
        }

        // A stored UpdateVersion that matches the running version means an update has just been
        // installed. The key is cleared whether or not it matched, so the notes show only once.
        string updateVersion = ConfigHelper.GetConfigValue("UpdateVersion", string.Empty);

        if (!string.IsNullOrEmpty(updateVersion))
        {
            // 升级成功
            if (updateVersion == ConfigHelper.Version)
            {
                HTTPEvents.InfoTipsHandle("已更新到最新版本！");

                Singleton<UIManager>.Instance.ShowUI(UIType.ReleaseNotesView);
            }

            ConfigHelper.SetConfigValue("UpdateVersion", string.Empty);
        }

        // LatestVersion is read only after the whole config sync is done, not just after Flag is
        // set.
        while (!ConfigHelper.SyncDone)
        {
            yield return null;
        }

        if (!string.IsNullOrEmpty(ConfigHelper.WebConfig.LatestVersion) && !string.IsNullOrEmpty(ConfigHelper.Version))
        {
            // The dots are stripped and the digits compared as integers. For example, "1.2.3"
            // becomes 123 and "1.2.2" becomes 122, so the server is asked about an update.
            string webVersion = ConfigHelper.WebConfig.LatestVersion.Replace(".", string.Empty);
            string currentVersion = ConfigHelper.Version.Replace(".", string.Empty);
            if (int.Parse(webVersion) > int.Parse(currentVersion))
            {
                APIHelper.CheckForUpdates(ConfigHelper.Platform, ConfigHelper.Version, 0, SystemInfo.operatingSystem, (result, status) =>
                {
                    if (status == HTTPStatus.OK && !string.IsNullOrEmpty(result.Address))
                    {
                        Singleton<UIManager>.Instance.ShowUI(UIType.CheckForUpdateView, null, result);
                    }
                });
            }
        }
    }
    void Update()
    {
        // The UI root stays 1536 units tall and its width follows the aspect ratio. A 1920×1080
        // window gives 1536·1920/1080 ≈ 2730.7.
        if (screenW != Screen.width || screenH != Screen.height)
        {
            screenW = Screen.width;
            screenH = Screen.height;
            Singleton<UIManager>.Instance.uiRoot.sizeDelta = new Vector2(1536 * screenW * 1.0f / screenH, 1536);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape first cancels line drawing, then area drawing, and only when neither is
            // active does it ask the UI manager whether to close something.
            if (LineDraw.State != DrawState.none)
            {
                GlobalValue._2DParent.GetComponent<LineDraw>().Close();
            }
            else if (AreaDraw.State != DrawAreaState.none)
            {
                (Singleton<UIManager>.Instance.GetController(UIType.JoinToolView) as JoinToolController).ExecuteClose();
            }
            else
            {
                Singleton<UIManager>.Instance.IsNeedJudgeClose(() =>
                {
                });
            }
        }
        if (Input.GetKeyDown(KeyCode.F11))
        {
            if (Screen.fullScreen)
            {
                // Leaving full screen restores the window size remembered in Start or at the last
                // switch to full screen.
                Screen.SetResolution((int)resolution.x, (int)resolution.y, false);
            }
            else
            {
                // The window size is saved before switching, so the next F11 can return to it.
                resolution.x = Screen.width;
                resolution.y = Screen.height;
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            }
        }

        //非中文版本 ctrl+L 打开语言条目
        if (Input.GetKeyDown(KeyCode.L) && !Singleton<LanguageManager>.Instance.LauageTypeIsChinese && Input.GetKey(KeyCode.LeftControl))
        {
            // Ctrl+L toggles the language entry view: it is created if not loaded and destroyed
            // otherwise.
            if (!Singleton<UIManager>.Instance.LoadedUI(UIType.LanguageEntryView))
            {
                Singleton<UIManager>.Instance.ShowUI(UIType.LanguageEntryView);
            }
            else
            {
                Singleton<UIManager>.Instance.DestroyUI(UIType.LanguageEntryView);
            }
        }
    }

    void OnDestroy()
    {
        // The session's elapsed seconds are stored as text, both on destroy and whenever the app
        // is paused.
        ConfigHelper.UsageTime = Time.time.ToString();

        EventDispatcher.RemoveListener<string>(MyEventType.ReplaceList, globalFunc.ReplaceList);
        HTTPEvents.OnUnAuthEvent -= HTTPEvents_OnUnAuthEvent;

        Singleton<UIManager>.Instance.Release();
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            ConfigHelper.UsageTime = Time.time.ToString();
        }
    }

    void Init()
    {
        EnvironmentHelper.Init();

        CameraControl.Instance.OnStartSwitchCamera += MenuBarBehaviour.OnSwitchCameraView;
        CameraControl.Instance.OnEndSwitchCamera += MenuBarBehaviour.OnEndSwitchCamera;

        EventDispatcher.AddListener<string>(MyEventType.ReplaceList, globalFunc.ReplaceList);

        //点击效果图方案，重置房号名
        EventDispatcher.AddListener<string>(MyEventType.SelectPlan, (s) =>
        {
            // A plan with no rooms, seen from any view other than the layout view, opens the mini
            // view first.
            if (HousePlanHelper.Plan.Rooms.Count == 0 && CameraControl.Instance.CurrentView != CameraView.LayoutView)
            {
                Singleton<UIManager>.Instance.ShowUI(UIType.MiniView, null, false);
            }

            Singleton<UIManager>.Instance.DestroyUI(UIType.PictureAdjustView);

            Singleton<DataController>.Instance.SelectPlanChangeRoomName(s);

            ViewHelper.Close();
        });

        HTTPEvents.OnUnAuthEvent += HTTPEvents_OnUnAuthEvent;

        Singleton<DataController>.Instance.CheckInit();
    }

    /// <summary>
    /// Both arguments are ignored. Any unauthorized response signs the user out and runs the logout
    /// callback.
    /// </summary>
    void HTTPEvents_OnUnAuthEvent(int arg1, string arg2)
    {
        UserHelper.Logout();
        GlobalFunc.LoginOutCallback();
    }

    private void ReadHousePlanFile(string path)
    {
        HousePlanFile planFile = StorageHelper.ReadBinary<HousePlanFile>(path);

        UnityAction callback = () =>
        {
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController)
            .AddTitle(Tabpage.PlanDesign);
            // The loaded plan and its info get the same new GUID, so the opened file never keeps
            // the id it was saved with.
            string id = Guid.NewGuid().ToString();
            planFile.Plan.Id = id;
            planFile.Info.Id = id;
            GlobalFunc.NewPlan(planFile.Info, planFile.Plan, true);
        };

        // A file with a non-empty password opens only after the user types that exact text.
        // Choosing sign out closes the application.
        if (!string.IsNullOrEmpty(planFile.Password))
        {
            MessageBoxView.DisplayWithInput(MessageInfoStr.Access_Verification, "请输入访问密码", MessageInfoStr.Verification, MessageInfoStr.Sign_Out, string.Empty, () =>
            {
                // The prompt's text is still there while it fades out; a wrong password leaves as the other button does.
                if (MessageBoxView.Instance.input.TextContent == planFile.Password)
                {
                    callback();
                }
                else
                {
                    Application.Quit();
                }
            }, () =>
            {
                Application.Quit();
            });
        }
        else
        {
            callback();
        }
    }

    private void OnApplicationQuit()
    {
        // A quit is cancelled and handed to GlobalFunc.QuitApplication for as long as
        // allowQuitting is false.
        if (!GlobalFunc.allowQuitting)
        {
            Application.CancelQuit();
            GlobalFunc.QuitApplication();
        }
    }
}
