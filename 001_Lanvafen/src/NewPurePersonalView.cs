/*
 * Drives the top-level personal view. On awake it finds its child panels by fixed paths, fills the
 * user's avatar and name, shows the cache size and version, and swaps the logo sprites when both
 * are configured. On each frame with a left click, it passes the parents of the menu, help,
 * setting and personal drop-downs to UIUtility.IsHitUI with callbacks that hide them, and it maps
 * Left Ctrl shortcuts to NewPurePersonalController. Tabs are cloned from a template child of the
 * title toggle group and recorded in a list used for recoloring and in a dictionary keyed by tab
 * page, which is used on destroy to close every tab except plan design.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using DG.Tweening;
using UnityEngine.EventSystems;

public class NewPurePersonalView : ViewPresenter
{
    public ButtonView LognBtn;
    public ButtonView startDesginBtn;
    public ButtonView myDesignBtn;
    public ButtonView modelBtn;
    public ButtonView imageBtn;
    public ButtonView guideBtn;
    public ButtonView videoBtn;
    public ButtonView feedbackBtn;
    public ButtonView shortcutKeyBtn;
    public RawImage avator;
    public RawImage avatorRaw;
    public Text avatorName;
    public ButtonView menuBtn;

    public Text cacheText;
    public Text version;
    public ButtonView clearCacheButton;
    public ButtonView clearDataButton;
    public ButtonView cancelBtn;

    public ButtonView personalBtn;
    public ButtonView settingBtn;
    public ButtonView versionBtn;


    public Image verImage;
    public ButtonView officialWebsite;

    public ButtonView languageBtn;

    [HideInInspector]
    public GameObject UpUI;
    [HideInInspector]
    public Transform personalInfo;
    [HideInInspector]
    public Transform purPersonalInfo;
    [HideInInspector]
    public Transform helpView;
    [HideInInspector]
    public Transform helpDrowBox;
    [HideInInspector]
    public Transform settingView;
    [HideInInspector]
    public Transform settingDropBox;
    [HideInInspector]
    public Transform menuDrowBox;

    [HideInInspector]
    public Button Blocker;

    [HideInInspector]
    public Transform titleToggleGroup;
    public Transform itemTra;

    [HideInInspector]
    public List<Toggle> toggleGroup;
    [HideInInspector]
    public ToggleGroup toggleGrou;

    public Dictionary<Tabpage, Toggle> tabpages;

    private Image menuBtnbackground;

    /// <summary>
    /// The four IsHitUI checks are independent and run on the same click, so one click can close
    /// several drop-downs; each passes null as the second argument and the hide action as the
    /// third.
    /// </summary>
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            UIUtility.IsHitUI(menuBtn.transform.parent, null,
                () =>
                {
                    menuDrowBox.gameObject.SetActive(false);
                    ChangeExitMenuBtnColor();
                });

            UIUtility.IsHitUI(helpDrowBox.transform.parent, null,
               () =>
               {
                   DownBtnExit(helpDrowBox.gameObject);
               });

            UIUtility.IsHitUI(settingDropBox.transform.parent, null,
               () =>
               {
                   DownBtnExit(settingDropBox.gameObject);
               });

            UIUtility.IsHitUI(purPersonalInfo.transform.parent, null,
               () =>
               {
                   DownBtnExit(purPersonalInfo.gameObject);
               });
        }

        // Shortcuts are checked on every frame, not only on frames with a click.
        KeyCodeControll();
    }

    /// <summary>
    /// Each shortcut needs Left Ctrl held and the key pressed this frame, so Right Ctrl does not
    /// trigger any of them. The checks are separate ifs, and the controller is looked up and cast
    /// again for each match.
    /// </summary>
    void KeyCodeControll()
    {
        //返回首页
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha0))
        {
            Debug.Log("返回首页");
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).HomeBtnClick();
        }

        //切换标签
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Tab))
        {
            Debug.Log("切换标签");
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ChangeTab();
        }
        //开始设计
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha1))
        {
            Debug.Log("开始设计");
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).StartDeginBtnClick();
        }
        //方案库
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha2))
        {
            Debug.Log("方案库");
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).MyDesignBtnClick();
        }
        //模型库
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha3))
        {
            Debug.Log("模型库");
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ModelBtnClick();
        }
        //图库
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha4))
        {
            Debug.Log("图库");
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ImageBtnClick();
        }

        //打开快捷键
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha9))
        {
            Debug.Log("打开快捷键");
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ShortcutKeyBtnClick();
        }
    }

    /// <summary>
    /// Toggles a drop-down. It makes sure a CanvasGroup exists and resets its alpha to 1, then
    /// either activates a hidden panel or fades a visible one out through DownBtnExit. The reset is
    /// needed because DownBtnExit leaves the alpha at 0, so a reopened panel would otherwise stay
    /// invisible.
    /// </summary>
    public void DownBtnEnter(GameObject obj)
    {
        CanvasGroup canvasGroup = obj.transform.GetComponent<CanvasGroup>();

        if (canvasGroup == null)
        {
            canvasGroup = obj.AddComponent<CanvasGroup>();
        }

        canvasGroup.alpha = 1;

        if (!obj.activeSelf)
        {
            obj.SetActive(true);
        }
        else
        {
            DownBtnExit(obj);
        }
    }

    /// <summary>
    /// Fades the panel's CanvasGroup to 0 over 0.2 seconds and deactivates the object only when the
    /// tween completes. GetComponent finds no CanvasGroup unless one is on the object already or
    /// DownBtnEnter has added it.
    /// </summary>
    public void DownBtnExit(GameObject obj)
    {
        obj.transform.GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(() =>
        {

            obj.SetActive(false);
        }).Play();
    }




    /// <summary>
    /// Hides only the menu drop-down, at once and without a fade, then restores the menu button's
    /// idle colors.
    /// </summary>
    public void HideAllDropBox()
    {
        menuDrowBox.gameObject.SetActive(false);

        ChangeExitMenuBtnColor();
    }


    /// <summary>
    /// Hover look for the menu button: dark icon and text on a white background.
    /// ChangeExitMenuBtnColor sets the reverse, so the two methods must be changed together.
    /// </summary>
    public void ChangeEnterMenuBtnColor()
    {
        menuBtn.ImageColor = Color.black;

        menuBtnbackground.color = new Color(1f, 1f, 1f, 1f);

        menuBtn.transform.Find("Button/Text").GetComponent<Text>().color = Color.black;
    }

    public void ChangeLogoEnterColor()
    {
        LognBtn.background.color = new Color(0x19 / 255f, 0x6D / 255f, 0xE9 / 255f);
    }

    public void ChangeLogoExitColor()
    {
        LognBtn.background.color = new Color(1f, 1f, 1f);
    }

    public void ChangeExitMenuBtnColor()
    {
        menuBtn.ImageColor = new Color(1f, 1f, 1f, 1f);

        menuBtnbackground.color = new Color(0f, 0f, 0f, 1f);

        // The idle text is white at about 54 percent opacity.
        menuBtn.transform.Find("Button/Text").GetComponent<Text>().color = new Color(1, 1f, 1f, 0.5411765f);
    }

    /// <summary>
    /// Clones the tab template under the title toggle group and names it after the tab page. Right
    /// after Instantiate the clone is the last child, and moving it to childCount - 2 puts it just
    /// before the previous last child: with the template, one trailing child and the clone,
    /// childCount is 3, so the clone moves to index 1. The close button is returned through ref for
    /// the caller to wire up. Passing a tab page that is already in tabpages makes Dictionary.Add
    /// throw, and by then the clone has already been created.
    /// </summary>
    public void CreateSingleToggle(Tabpage tabpage, string name, ref Button closeBtn)
    {
        Transform itemtra = Instantiate(itemTra, titleToggleGroup);

        itemtra.name = tabpage.ToString();

        itemtra.gameObject.SetActive(true);

        itemtra.SetSiblingIndex(titleToggleGroup.childCount - 2);

        closeBtn = itemtra.Find("Close").gameObject.GetComponent<Button>();

        itemtra.transform.Find("Label").GetComponent<Text>().text = name;

        itemtra.transform.Find("Label").gameObject.AddComponent<LanguageItem>();

        toggleGroup.Add(itemtra.GetComponent<Toggle>());

        tabpages.Add(tabpage, itemtra.GetComponent<Toggle>());

    }


    /// <summary>
    /// Greys the label of each toggle that is off and leaves the labels of toggles that are on
    /// unchanged.
    /// </summary>
    public void ChangeOtherToggleColor()
    {
        for (int i = 0; i < toggleGroup.Count; i++)
        {
            if (!toggleGroup[i].isOn)
            {
                toggleGroup[i].transform.Find("Label").GetComponent<Text>().color = new Color(161f / 255f, 161f / 255f, 161f / 255f);
            }
        }
    }

    /// <summary>
    /// Whitens the given label first and then greys the others, so go must be the toggle that is
    /// on; otherwise ChangeOtherToggleColor greys it again.
    /// </summary>
    public void ToggleChangeColor(GameObject go)
    {
        go.transform.Find("Label").GetComponent<Text>().color = Color.white;
        ChangeOtherToggleColor();
    }

    /// <summary>
    /// The lookups below depend on fixed child paths in the prefab, and toggleGroup and tabpages
    /// must be created here before any CreateSingleToggle call.
    /// </summary>
    protected override void WhenAwake()
    {

        gameObject.AddComponent<LanguageView>();

        toggleGroup = new List<Toggle>();

        tabpages = new Dictionary<Tabpage, Toggle>();

        UpUI = GameObject.Find("UIRoot/UIForward");

        titleToggleGroup = m_transform.Find("TitleToggleGroup");

        toggleGrou = titleToggleGroup.GetComponent<ToggleGroup>();

        // Replaces any value assigned to itemTra in the inspector with the group's first child,
        // which then serves as the template that CreateSingleToggle clones.
        itemTra = titleToggleGroup.GetChild(0).transform;

        personalInfo = transform.Find("PersonalInfo");

        purPersonalInfo = personalInfo.Find("PurePersonalInfo");

        menuDrowBox = transform.Find("TitleToggleGroup/MenuView/MenuDrowBox");

        menuBtnbackground = menuBtn.transform.Find("Button/background").GetComponent<Image>();

        helpView = transform.Find("HelpView");

        helpDrowBox = transform.Find("HelpView/HelpDrowBox");

        settingView = transform.Find("SettingView");

        settingDropBox = transform.Find("SettingView/SettingDropBox");

        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, UserHelper.User.Avatar, avator, true, null, PlaceHolderType.X1x1);

        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, UserHelper.User.Avatar, avatorRaw, true, null, PlaceHolderType.X1x1);

        avatorName.text = UserHelper.User.Name;

        CacheSize();

        SetLogn();
    }

    /// <summary>
    /// Replaces the sprites only when both the logo and text sprites are set, so the button never
    /// shows one custom sprite next to a default one.
    /// </summary>
    private void SetLogn()
    {
        if (ConfigHelper.ProductSetting.LogoSprite != null && ConfigHelper.ProductSetting.TextSprite != null)
        {
            LognBtn.transform.Find("Button/Background").GetComponent<Image>().sprite = ConfigHelper.ProductSetting.TextSprite;
            LognBtn.transform.Find("Button/logo").GetComponent<Image>().sprite = ConfigHelper.ProductSetting.LogoSprite;
        }
    }

    /// <summary>
    /// Asks the model to recompute its cache size, then shows cacheLength followed by M. The
    /// version label gets a (64bit) or (32bit) suffix from the product setting.
    /// </summary>
    public void CacheSize()
    {
        Singleton<NewPersonalModel>.Instance.CacheSize();

        float item = Singleton<NewPersonalModel>.Instance.cacheLength;

        cacheText.text = item + "M";

        version.text = ConfigHelper.Version + (ConfigHelper.ProductSetting.X64 ? "(64bit)" : "(32bit)");
    }


    /// <summary>
    /// Recomputes the size first so that the zero check uses a current value; with nothing cached
    /// it only shows a prompt. Otherwise deletion happens in the confirm callback, after which the
    /// label is set to 0 M without measuring the cache again.
    /// </summary>
    public void OnClearCache()
    {
        Singleton<NewPersonalModel>.Instance.CacheSize();

        if (Singleton<NewPersonalModel>.Instance.cacheLength == 0)
        {
            MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.No_Wipe_Cache, MessageInfoStr.Sure, null, null, null, null, null);
            return;
        }

        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Wipe_Cache, MessageInfoStr.Sure, null,
        MessageInfoStr.Cancel, () =>
        {
            Singleton<NewPersonalModel>.Instance.DeleteCache(MJPath.TemporaryCacheFilePath);

            cacheText.text = "0 M";
        }, null, null);

    }


    public void ToggleDestory(GameObject ga)
    {
        Destroy(ga);
    }

    /// <summary>
    /// Closes the page of every tab in tabpages except plan design through TabpageManager, then
    /// resets the current tab to Home before the base teardown runs.
    /// </summary>
    protected override void WhenDestroy()
    {
        foreach (Tabpage item in tabpages.Keys)
        {
            if (item != Tabpage.PlanDesign)
            {
                TabpageManager.Close(item);
            }
        }

        TabpageManager.currentTabpage = Tabpage.Home;

        base.WhenDestroy();
    }
}
