/*
 * Drives the top bar of the main window: SetView wires the view's buttons, hover areas and drop
 * boxes to handler methods, and those handlers open other screens through UIManager, open web
 * links unless ConfigHelper disables links, or manage the row of tab toggles. Open tabs are
 * tracked in two view collections, tabpages keyed by Tabpage and the ordered toggleGroup list.
 * Tabs are usually created, selected and closed through TabpageManager, and the toggles are
 * updated in the callbacks passed to it. A toggle's GameObject name must match a Tabpage member,
 * because the click handlers recover the tab with Enum.Parse. Logout and data reset ask for
 * confirmation before acting.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Lanvafen.MelvoVio;
using System;

public class NewPurePersonalController : UIController
{
    /// <summary>
    /// Typed reference to the base view, set in SetView; the handlers below dereference it, so they
    /// must not run before SetView has assigned it.
    /// </summary>
    private NewPurePersonalView purePersonalView;

    public NewPurePersonalController()
        : base(UIType.NewPurePersonalView, UILayer.Top, UIDepth.Forward)
    {
        resident = true;
    }

    protected override void SetView()
    {
        base.SetView();
        // The cast is read only after base.SetView has run; if view is not a NewPurePersonalView
        // this yields null and the listener wiring below throws.
        purePersonalView = view as NewPurePersonalView;

        purePersonalView.LognBtn.button.onClick.AddListener(HomeBtnClick);
        purePersonalView.LognBtn.AddMouseEnterListener(LognBtnMouseEnter);
        purePersonalView.LognBtn.AddMouseExitListener(LognBtnMouseExit);
        //开始设计快捷键
        purePersonalView.startDesginBtn.button.onClick.AddListener(StartDeginBtnClick);
        //我的方案库快捷键
        purePersonalView.myDesignBtn.button.onClick.AddListener(MyDesignBtnClick);
        //模型库库快捷键
        purePersonalView.modelBtn.button.onClick.AddListener(ModelBtnClick);
        //图库库快捷键
        purePersonalView.imageBtn.button.onClick.AddListener(ImageBtnClick);

        purePersonalView.guideBtn.button.onClick.AddListener(GuideBtnClick);
        //视频库快捷键
        purePersonalView.videoBtn.button.onClick.AddListener(VideoBtnClick);
        //反馈库快捷键
        purePersonalView.feedbackBtn.button.onClick.AddListener(FeedbackBtnClick);
        purePersonalView.shortcutKeyBtn.button.onClick.AddListener(ShortcutKeyBtnClick);

        // Assigning ClickHandler with = replaces any handler already on that listener, while the
        // += lines below add to it.
        UIClickListener.Get(purePersonalView.verImage.gameObject).ClickHandler = VerImageClick;
        //显示个人信息
        UIClickListener.Get(purePersonalView.personalInfo.gameObject).ClickHandler += PersonalInfoClick;
        //显示菜单选项
        UIClickListener.Get(purePersonalView.menuBtn.gameObject).MouseEnterHandler += MenuBtnMouseEnter;
        //隐藏菜单选项
        UIClickListener.Get(purePersonalView.menuBtn.gameObject).MouseExitHandler += MenuBtnMouseExit;
        //显示帮助选项
        UIClickListener.Get(purePersonalView.helpView.gameObject).ClickHandler = HelpClick;
        //显示设置选项
        UIClickListener.Get(purePersonalView.settingView.gameObject).ClickHandler = SettingOnClick;
        //清理缓存
        purePersonalView.clearCacheButton.button.onClick.AddListener(OnClearCacheButtonClick);
        //清理数据
        purePersonalView.clearDataButton.button.onClick.AddListener(OnClearDataButtonClick);

        // menuBtn gets both hover handlers and this click handler: hover only recolours the
        // button, and the click opens or closes the menu box.
        purePersonalView.menuBtn.button.onClick.AddListener(HideOrShowMenuBox);
        purePersonalView.cancelBtn.button.onClick.AddListener(CanceBtnClick);
        //个人资料
        purePersonalView.personalBtn.button.onClick.AddListener(PersonalClick);
        //设置
        purePersonalView.settingBtn.button.onClick.AddListener(SettingClick);
        //版本
        purePersonalView.versionBtn.button.onClick.AddListener(() =>
        {
            // The settings drop box is closed before the release notes open, so it does not stay
            // expanded behind the new screen.
            purePersonalView.DownBtnExit(purePersonalView.settingDropBox.gameObject);
            Singleton<UIManager>.Instance.ShowUI(UIType.ReleaseNotesView);
        });
        //官网
        purePersonalView.officialWebsite.button.onClick.AddListener(OfficialWebsiteClick);
        purePersonalView.languageBtn.button.onClick.AddListener(LanguageBtnClick);
    }

    void LanguageBtnClick()
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.MultiLanguageView);
    }

    public void ShortcutKeyBtnClick()
    {
        Debug.Log("快捷键点击");
        // The help drop box that holds this button is collapsed first, then the shortcut list is
        // shown.
        purePersonalView.DownBtnExit(purePersonalView.helpDrowBox.gameObject);
        Singleton<UIManager>.Instance.ShowUI(UIType.ShortcutKeyView);
    }

    void VerImageClick(GameObject obj)
    {
        // With links disabled the click does nothing at all, including not opening the personal
        // info box.
        if (!ConfigHelper.ProductSetting.DisableLink)
        {
            HTTPRequest.OpenURLWithAuth(ConfigHelper.WebConfig.UserLink);
            purePersonalView.DownBtnEnter(purePersonalView.purPersonalInfo.gameObject);
        }
    }

    void PersonalInfoClick(GameObject obj)
    {
        purePersonalView.DownBtnEnter(purePersonalView.purPersonalInfo.gameObject);
    }

    void HelpClick(GameObject obj)
    {
        purePersonalView.DownBtnEnter(purePersonalView.helpDrowBox.gameObject);
    }

    void SettingOnClick(GameObject obj)
    {
        purePersonalView.DownBtnEnter(purePersonalView.settingDropBox.gameObject); 
        // Refreshes the cache size shown in the settings box each time it opens.
        purePersonalView.CacheSize();
    }

    void OfficialWebsiteClick()
    {
        Debug.Log("网页");
        // The link opens only when DisableLink is false.
        if (!ConfigHelper.ProductSetting.DisableLink)
        {
            Application.OpenURL("http://homepage.example/");
        }
    }

    public void UpdateAvatar()
    {
        // Both avatar images load the same source with the same flag and placeholder, so the two
        // stay in step.
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, UserHelper.User.Avatar, (view as NewPurePersonalView).avator, true, null, PlaceHolderType.X1x1);
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, UserHelper.User.Avatar, (view as NewPurePersonalView).avatorRaw, true, null, PlaceHolderType.X1x1);
    }

    public void UpdateInfoName()
    {
        (view as NewPurePersonalView).avatorName.text = UserHelper.User.Name;
    }

    void SettingClick()
    {
        // Collapses the personal info box before switching to the info screen, so it is not left
        // open.
        purePersonalView.DownBtnExit(purePersonalView.purPersonalInfo.gameObject);
        Singleton<UIManager>.Instance.ShowUI(UIType.MyInfoView);
    }

    void PersonalClick()
    {
        purePersonalView.DownBtnExit(purePersonalView.purPersonalInfo.gameObject);
        Singleton<UIManager>.Instance.ShowUI(UIType.PersonalHomeView);
    }

    void LognBtnMouseExit(GameObject obj)
    {
        purePersonalView.ChangeLogoExitColor();
    }

    void LognBtnMouseEnter(GameObject obj)
    {
        purePersonalView.ChangeLogoEnterColor();
    }

    public void HomeBtnClick()
    {
        // allowSwitchOff is raised for the loop so every tab toggle can be turned off at once; it
        // is lowered again afterwards and the Home page is selected through TabpageManager.
        purePersonalView.toggleGrou.allowSwitchOff = true;
        foreach (Tabpage keys in purePersonalView.tabpages.Keys)
        {
            purePersonalView.tabpages[keys].isOn = false;
            purePersonalView.ChangeOtherToggleColor();
        }
        purePersonalView.toggleGrou.allowSwitchOff = false;
        TabpageManager.Selected(Tabpage.Home);
    }

    #region 销毁
    public override void DestroyView(Action callback = null)
    {
        if (purePersonalView != null)
        {
            // Detaches hover handlers from the view's elements before the base class destroys the
            // view.
            purePersonalView.LognBtn.RemoveMouseEnterListener(LognBtnMouseEnter);
            purePersonalView.LognBtn.RemoveMouseExitListener(LognBtnMouseExit);
            UIClickListener.Get(purePersonalView.personalInfo.gameObject).MouseEnterHandler -= DownBtnMouseExit;
            UIClickListener.Get(purePersonalView.personalInfo.gameObject).MouseExitHandler -= DownBtnMouseExit;
            UIClickListener.Get(purePersonalView.menuBtn.gameObject).MouseEnterHandler -= MenuBtnMouseEnter;
            UIClickListener.Get(purePersonalView.menuBtn.gameObject).MouseExitHandler -= MenuBtnMouseExit;
            UIClickListener.Get(purePersonalView.helpView.gameObject).MouseEnterHandler -= HelpImgMouseEnter;
            UIClickListener.Get(purePersonalView.helpView.gameObject).MouseExitHandler -= HelpImgMouseExit;

            purePersonalView.menuBtn.button.onClick.RemoveListener(HideOrShowMenuBox);
        }
        // base.DestroyView runs even when the view was never set.
        base.DestroyView(callback);
    }
    #endregion

    //所的缓存都是需要清理的
    void OnClearCacheButtonClick()
    {
        purePersonalView.OnClearCache();
    }

    void OnClearDataButtonClick()
    {
        // Nothing happens unless the user confirms the reset in the message box.
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Reboot_Software_Save_Plan, MessageInfoStr.Reset, null, MessageInfoStr.Cancel, delegate
        {
            var currentProcess = System.Diagnostics.Process.GetCurrentProcess();
            // Hands the helper the current process id, this executable's path and the persistent
            // data folder, with both paths quoted so spaces survive; for example, process 1234
            // gives "-reset 1234" followed by the two quoted paths.
            var processArguments = string.Format("-reset {0} \"{1}\" \"{2}\"", currentProcess.Id, currentProcess.MainModule.FileName, MJPath.PersistentDataFilePath);
            ExecuteInternalMono.ProcessStart("HouseBoxHelper", processArguments, false);
            // The application quits right after starting the helper, which receives this process's
            // id.
            GlobalFunc.QuitApplication(true);
        });
    }

    void CanceBtnClick()
    {
        // Logs the user out; the order is server logout, local user logout, then the global logout
        // callback.
        purePersonalView.DownBtnExit(purePersonalView.purPersonalInfo.gameObject);
        // With plans open, MainController closes them all first and the logout runs in its
        // callback, with no confirmation box; otherwise the user is asked to confirm.
        if (Singleton<MainModel>.Instance.planInfos.Count > 0)
        {
            (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).CloseAllPlan(delegate
            {
                APIHelper.Logout(null);
                UserHelper.Logout();
                GlobalFunc.LoginOutCallback();
            });
        }
        else
        {
            MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Cancellation_Of_Number, MessageInfoStr.Sure, MessageInfoStr.Cancel, string.Empty,
                delegate
                {
                    APIHelper.Logout(null);
                    UserHelper.Logout();
                    GlobalFunc.LoginOutCallback();
                });
        }
    }

    void FeedbackBtnClick()
    {
        UnityEngine.Debug.Log("反馈点击");
        Singleton<UIManager>.Instance.ShowUI(UIType.FeedbackView);
    }

    void VideoBtnClick()
    {
        if (!ConfigHelper.ProductSetting.DisableLink)
        {
            Application.OpenURL("http://homepage.example/jc.html");
        }

        Debug.Log("视频点击");
    }

    void GuideBtnClick()
    {
    }



    void ToggleController(Tabpage tabpage, string name, bool openView = true)
    {
        // Any open drop box is hidden before a tab is opened or selected.
        purePersonalView.HideAllDropBox();
        Button closeBtn = null;
        // A tab without a toggle is created through TabpageManager, and its toggle is built in the
        // callback; an existing tab is only selected and relabelled.
        if (!purePersonalView.tabpages.ContainsKey(tabpage))
        {
            TabpageManager.Create(tabpage, delegate
            {
                // CreateSingleToggle fills closeBtn through ref; the close button's parent carries
                // the Toggle, which is why the Toggle is read from closeBtn's parent.
                purePersonalView.CreateSingleToggle(tabpage, name, ref closeBtn);
                Toggle toggle = closeBtn.transform.parent.GetComponent<Toggle>();
                toggle.isOn = true;
                purePersonalView.ChangeOtherToggleColor();
                //点击显示对应的界面
                UIClickListener.Get(toggle.gameObject).ClickHandler = ToggleChange;
                //关闭按钮
                UIClickListener.Get(closeBtn.gameObject).ClickHandler = CloseTitleItem;
            }, openView);
        }
        else
        {
            TabpageManager.Selected(tabpage, delegate
            {
                Debug.Log("选中标签");
                // The label is rewritten on every reselect, so a reused tab such as SampleRoom
                // shows the text from the latest call, passed through LanguageHelper.Lang.
                purePersonalView.tabpages[tabpage].transform.Find("Label").GetComponent<Text>().text = LanguageHelper.Lang(name);
                purePersonalView.tabpages[tabpage].isOn = true;
                purePersonalView.ToggleChangeColor(purePersonalView.tabpages[tabpage].gameObject);
            });
        }
    }


    public void ChangeTab()
    {
        // Copies the keys into a list so they can be indexed, then moves to the tab after the
        // current one.
        List<Tabpage> tabList = new List<Tabpage>();
        foreach (Tabpage keys in purePersonalView.tabpages.Keys)
        {
            tabList.Add(keys);
        }
        var index = tabList.IndexOf(TabpageManager.currentTabpage) + 1;
        // Wraps past the end: with three tabs and the current one at index 2, index 3 becomes 0. A
        // current tab not in the list gives IndexOf -1, so the first tab is chosen; at least one
        // tab must exist or tabList[0] throws.
        if (index >= tabList.Count) index = 0;
        TabpageManager.Selected(tabList[index], delegate
        {
            Debug.Log("选中标签");
            purePersonalView.tabpages[tabList[index]].isOn = true;
            purePersonalView.ToggleChangeColor(purePersonalView.tabpages[tabList[index]].gameObject);
        });
    }

    void ToggleChange(GameObject go)
    {
        // The clicked toggle's name is parsed as a Tabpage member; a name that matches no member
        // makes Enum.Parse throw.
        Tabpage openTabpage = (Tabpage)Enum.Parse(typeof(Tabpage), go.name);
        if (purePersonalView.tabpages.ContainsKey(TabpageManager.currentTabpage))
        {
            // Turns the current tab's toggle back on; the clicked tab is turned on only inside the
            // callback given to Selected.
            purePersonalView.tabpages[TabpageManager.currentTabpage].isOn = true;
        }
        TabpageManager.Selected(openTabpage, delegate
        {
            purePersonalView.tabpages[openTabpage].isOn = true;
            purePersonalView.ToggleChangeColor(go);
        });
    }


    //关闭标签
    void CloseTitleItem(GameObject go)
    {
        // go is the close button, so the tab is read from its parent toggle's name.
        Tabpage tabpage = (Tabpage)Enum.Parse(typeof(Tabpage), go.transform.parent.name);
        // Closing the design tab also closes every open plan through MainController once the page
        // is closed.
        if (tabpage == Tabpage.PlanDesign)
        {
            TabpageManager.Close(tabpage, delegate
            {
                JudgeCloseItem(go, tabpage, true);
                (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).CloseAllPlan(null);
            });
        }
        else
        {
            TabpageManager.Close(tabpage, delegate
            {
                JudgeCloseItem(go, tabpage, true);
            });
        }
    }

    void JudgeCloseItem(GameObject go, Tabpage tabpage, bool showHome)
    {
        Toggle toggle = go.transform.parent.gameObject.GetComponent<Toggle>();
        // The toggle is dropped from both collections before it is destroyed, so neither keeps a
        // stale entry.
        purePersonalView.toggleGroup.Remove(toggle);
        purePersonalView.tabpages.Remove(tabpage);
        purePersonalView.ToggleDestory(toggle.gameObject);
        //判断是不是被选
        if (toggle.isOn && purePersonalView.toggleGroup.Count != 0)
        {
            GameObject openGo = purePersonalView.toggleGroup[purePersonalView.toggleGroup.Count - 1].gameObject;
            tabpage = (Tabpage)Enum.Parse(typeof(Tabpage), openGo.name);
            purePersonalView.toggleGroup[purePersonalView.toggleGroup.Count - 1].isOn = true;
            if (purePersonalView.tabpages.ContainsKey(TabpageManager.currentTabpage))
            {
                purePersonalView.tabpages[TabpageManager.currentTabpage].isOn = true;
            }
            TabpageManager.UnJudgeSelected(tabpage);
            purePersonalView.tabpages[tabpage].isOn = true;
            purePersonalView.ToggleChangeColor(openGo);
        }
        // When no tabs remain and showHome is true, the Home page is selected.
        if (purePersonalView.toggleGroup.Count == 0 && showHome)
            TabpageManager.UnJudgeSelected(Tabpage.Home);
    }

    //创建标签
    public void AddTitle(Tabpage tabpage, string text = null, bool OpenView = true)
    {
        // Only these four tabs are handled; any other Tabpage value falls through and does
        // nothing. SampleRoom takes its label from the caller's text, and only ModelLibrary passes
        // OpenView on.
        switch (tabpage)
        {
            case Tabpage.PlanDesign://开始设计
                ToggleController(tabpage, "开始设计");
                break;
            case Tabpage.PlanList://我的方案库
                ToggleController(tabpage, "方案库");
                break;
            case Tabpage.SampleRoom://效果图
                ToggleController(tabpage, text);
                break;
            case Tabpage.ModelLibrary://模型库
                ToggleController(tabpage, "模型库", OpenView);
                break;


        }
    }

    public void CloseStartDesignToggle()
    {
        // Removes the design toggle from the UI only, without calling TabpageManager.Close; the
        // tab must be present in tabpages or the indexer fails.
        Toggle StartDesign = purePersonalView.tabpages[Tabpage.PlanDesign];
        // The close button is found by the child name "Close", because JudgeCloseItem expects a
        // close button whose parent is the toggle.
        Button UIClose = StartDesign.transform.Find("Close").gameObject.GetComponent<Button>();
        JudgeCloseItem(UIClose.gameObject, Tabpage.PlanDesign, true);
    }

    public void CloseModelToggle()
    {
        Toggle Model = purePersonalView.tabpages[Tabpage.ModelLibrary];
        Button UIClose = Model.transform.Find("Close").gameObject.GetComponent<Button>();
        // Unlike the design tab, this one is closed through TabpageManager first, and the toggle
        // is removed in its callback.
        TabpageManager.Close(Tabpage.ModelLibrary, delegate
          {
              JudgeCloseItem(UIClose.gameObject, Tabpage.ModelLibrary, true);
          });
    }


    public void OnStartDeginBtnClick()
    {
        ToggleController(Tabpage.PlanDesign, "开始设计");
    }

    public void ModelBtnClick()
    {
        ToggleController(Tabpage.ModelLibrary, "模型库");
    }

    public void MyDesignBtnClick()
    {
        ToggleController(Tabpage.PlanList, "方案库");
    }


    public void StartDeginBtnClick()
    {
        ToggleController(Tabpage.PlanDesign, "开始设计");
        //新建默认方案 临时方案的名称和户型
        if (!Singleton<UIManager>.Instance.LoadedUI(UIType.MainView) || Singleton<MainModel>.Instance.plans.Count == 0)
        {
            GlobalFunc.NewPlan(null, null, false);
        }
    }

    public void ImageBtnClick()
    {
        ToggleController(Tabpage.Gallery, "图库");
    }
    #region 顶部菜单点击



    void MenuBtnMouseExit(GameObject obj)
    {
        // The button stays highlighted while the menu box is open, so moving the pointer away does
        // not recolour it then.
        if (!purePersonalView.menuDrowBox.gameObject.activeSelf)
        {
            purePersonalView.ChangeExitMenuBtnColor();
        }
    }

    void MenuBtnMouseEnter(GameObject obj)
    {
        purePersonalView.ChangeEnterMenuBtnColor();
    }

    void HideOrShowMenuBox()
    {
        // Flips the menu box's visibility and keeps the button colour matching: highlighted while
        // open, normal while closed.
        if (purePersonalView.menuDrowBox.gameObject.activeSelf)
        {
            purePersonalView.menuDrowBox.gameObject.SetActive(false);
            purePersonalView.ChangeExitMenuBtnColor();
        }
        else
        {
            purePersonalView.menuDrowBox.gameObject.SetActive(true);
            purePersonalView.ChangeEnterMenuBtnColor();
        }
    }

    void CloseDropBox()
    {
        purePersonalView.HideAllDropBox();
    }

    //帮助
    void DownBtnMouseEnter(GameObject obj)
    {
        purePersonalView.DownBtnEnter(purePersonalView.purPersonalInfo.gameObject);
    }

    void DownBtnMouseExit(GameObject obj)
    {
        purePersonalView.DownBtnExit(purePersonalView.purPersonalInfo.gameObject);
    }

    void HelpImgMouseExit(GameObject obj)
    {
        purePersonalView.DownBtnExit(purePersonalView.helpDrowBox.gameObject);
    }

    void HelpImgMouseEnter(GameObject obj)
    {
        purePersonalView.DownBtnEnter(purePersonalView.helpDrowBox.gameObject);
    }

    //设置
    void SettingImgImgMouseExit(GameObject obj)
    {
        purePersonalView.DownBtnExit(purePersonalView.settingDropBox.gameObject);
    }

    void SettingImgImgMouseEnter(GameObject obj)
    {
        purePersonalView.DownBtnEnter(purePersonalView.settingDropBox.gameObject);
        // Opening the settings box also refreshes the displayed cache size, as in SettingOnClick.
        purePersonalView.CacheSize();
    }
    #endregion
}
