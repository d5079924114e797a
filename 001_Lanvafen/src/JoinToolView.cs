/*
 * Runs a floor-joining tool panel. WhenAwake finds child transforms by path, builds toggle groups
 * for the main tabs, secondary tabs, drawing modes and texture categories, and hooks up their
 * click handlers. Clicking a category slides in a third panel and fetches page 1 of paving items
 * into JoinToolModel.PavingDict, keyed 0, 1, 2 and so on. SupScrollView then calls back to bind
 * each item by key and to append later pages. The Alone, Double, More and Wave sections are moved
 * by tweens whose offsets depend on which sections are expanded, and SetContentHeight resizes the
 * scroll content from Wave's final position.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Derives from ViewPresenter and does its setup in WhenAwake rather than Awake, calling
/// base.WhenAwake only after everything below is wired.
/// </summary>
public class JoinToolView : ViewPresenter
{
    //工具区区域
    public Transform toolArea;

    //主区区域
    public Transform mainArea;
    //主工具区域
    public Transform mainToggle;
    //拼接辅助显示
    public Transform secondArea;
    //第二工具组
    public Transform secondToggle;
    //获取主区组件
    public MyToggleGroup minTogGroup;
    //分类组件
    public MyToggleGroup secondTogGroup;
    //铺贴组件
    public MyToggleGroup textureGroup;
    public MyToggleGroup pavingGroup;

    /// <summary>
    /// Drawing-mode toggles; OnDivid maps index 0, 1 and 2 to line, rectangle and circle, and the
    /// L, R and C shortcuts click these same indexes.
    /// </summary>
    public MyToggleGroup divideGroup;
    //拼花区域
    private Transform divideArea;
    //拼花地面
    private Transform divideGroud;
    //地面区域
    private Transform floorArea;
    //地面地面
    private Transform floorGroud;
    //中式区域
    private Transform chinaArea;
    //中式地面
    private Transform chinaGroud;
    //样式区域
    private Transform styleArea;
    //对齐区域	
    private Transform alignArea;
    //接缝区域
	private Transform seamArea;
    //铺设区域
    private Transform pavingArea;
    //打开或关闭
    public TextView aloneOpenName;
    //单块内容
    private Transform aloneContent;
    /// <summary>
    /// True while the Alone section is expanded; it starts false and only the Alone label listener
    /// flips it.
    /// </summary>
    private bool isAlone;
    //展开状态
    private GameObject aloneOpen;
    //展开
    private GameObject aloneClose;
    public TextView doubleOpenName;

    private Transform doubleContent;

    /// <summary>
    /// Read when the Alone listener works out how far More and Wave must move.
    /// </summary>
    private bool isdouble;
    public TextView moreOpenName;

    private Transform moreContent;

    private bool ismore;
    public TextView waveOpenName;

    private Transform waveContent;

    /// <summary>
    /// Flipped by the Wave label listener each time the label is clicked.
    /// </summary>
    private bool iswave;

    private GameObject waveOpen;

    private GameObject waveClose;

    /// <summary>
    /// Section roots whose anchored Y is tweened so that sections below an expanded one are pushed
    /// down.
    /// </summary>
    public Transform aloneT;
    public Transform doubleT;
    public Transform moreT;
    public Transform waveT;
    /// <summary>
    /// Shown or hidden through its CanvasGroup alpha, never by deactivating it.
    /// </summary>
    private Transform scrollbar;
    RectTransform divideContent;
    // 对齐方式组件
    public Scrollbar Xscrollbar;
    public Scrollbar Yscrollbar;
    public Scrollbar Ascrollbar;
    public InputField Xinput;
    public InputField Yinput;
    public InputField Ainput;

    /// <summary>
    /// Extra height in pixels a section gains when expanded, worked out once in WhenAwake from the
    /// child count.
    /// </summary>
    private float alony;
    private float doubley;
    private float morey;
    private float wavey;
    /// <summary>
    /// -1 means no main area has been shown yet, which MinClickEvent treats as the first click.
    /// </summary>
    public int MinlastClickId = -1;
    public int SecondLastClickid = -1;

    public RectTransform threeArea;
    private Transform title;

    //Supscrollview组件
    private SupScrollView supScrollView;
    //存储三级界面文本
    private Text text;
    private Button back;

    //铺贴信息界面
    private Transform infoView;
    private RawImage infoRawImage;

    protected override void WhenAwake()
    {
        transform.Find("Title/Close").GetComponent<Button>().onClick.AddListener(delegate ()
       {

           Close();

       });
        transform.Find("Title/Back").GetComponent<ImageView>().AddClickListener(BackClick);

        //工具区域
        toolArea = transform.Find("ContentBackGroud/ToolArea");

        #region 主界面区域
        //主界面区域
        mainArea = toolArea.Find("MainArea");

        #region 拼花分类区域
        //拼花区域
        divideArea = mainArea.Find("DivideArea");
        //拼花显示地面
        divideGroud = mainArea.Find("DivideGroud");

        //地砖区域
        floorArea = mainArea.Find("FloorArea");
        //地砖地面
        floorGroud = mainArea.Find("FloorGroud");

        //中色区域
        chinaArea = mainArea.Find("ChinaArea");
        //中式地面
        chinaGroud = mainArea.Find("ChinaGroud");
        #endregion

        #endregion

        #region 第二界面区域
        //第二界面区域
        secondArea = toolArea.Find("SecondArea");
        //样式辅助区域
        styleArea = secondArea.Find("StyleArea");
        //对齐辅助区域
        alignArea = secondArea.Find("AlignArea");
        //接缝辅助界面
        seamArea = secondArea.Find("SeamArea");
        //铺设辅助界面
        pavingArea = secondArea.Find("PavingArea");
        //第二工具区
        secondToggle = secondArea.Find("SecondToggle");
        #endregion
        //mainToggle
        mainToggle = mainArea.Find("MainToggle");

        // Every path here must exist under chinaArea; Find returns null otherwise, and the
        // GetComponent calls after it would throw.
        aloneContent = chinaArea.Find("DivideContent/Alone/AloneContent");
        aloneOpenName = chinaArea.Find("DivideContent/Alone/UpContent/AloneOpenName").GetComponent<TextView>();
        aloneOpen = aloneOpenName.transform.Find("OpenToggle").gameObject;
        aloneClose = aloneOpenName.transform.Find("CloseToggle").gameObject;

        aloneT = chinaArea.Find("DivideContent/Alone");
        doubleT = chinaArea.Find("DivideContent/Double");
        moreT = chinaArea.Find("DivideContent/More");
        waveT = chinaArea.Find("DivideContent/Wave");

        doubleOpenName = chinaArea.Find("DivideContent/Double/UpContent/DoubleOpenName").GetComponent<TextView>();
        doubleContent = chinaArea.Find("DivideContent/Double/DoubleContent");

        moreOpenName = chinaArea.Find("DivideContent/More/UpContent/MoreOpenName").GetComponent<TextView>();
        moreContent = chinaArea.Find("DivideContent/More/MoreContent");

        waveOpenName = chinaArea.Find("DivideContent/Wave/UpContent/WaveOpenName").GetComponent<TextView>();
        waveContent = chinaArea.Find("DivideContent/Wave/WaveContent");


        waveOpen = waveOpenName.transform.Find("OpenToggle").gameObject;
        waveClose = waveOpenName.transform.Find("CloseToggle").gameObject;

        // Counts 3 items per 138-pixel row and leaves out the first two rows, which OpenClose
        // never hides. For example, 10 children give (9/3 - 1) * 138 = 276. Integer division
        // happens before the result is stored as a float, and 6 or fewer children give 0.
        alony = aloneContent.childCount > 6 ? ((aloneContent.childCount - 1) / 3 - 1) * 138 : 0;
        doubley = doubleContent.childCount > 6 ? ((doubleContent.childCount - 1) / 3 - 1) * 138 : 0;
        morey = moreContent.childCount > 6 ? ((moreContent.childCount - 1) / 3 - 1) * 138 : 0;
        // Full height of the Wave section, with no threshold. For example, 7 children give (6/3 +
        // 1) * 138 + 110 = 524; SetContentHeight adds this below Wave's top.
        wavey = ((waveContent.childCount - 1) / 3 + 1) * 138 + 110;

        scrollbar = chinaArea.Find("Scrollbar");

        // Starts invisible; SetContentHeight fades it in only once the content is taller than the
        // visible limit.
        scrollbar.GetComponent<CanvasGroup>().alpha = 0;

        // Cast to RectTransform so SetContentHeight can write its sizeDelta.
        divideContent = chinaArea.Find("DivideContent") as RectTransform;

        //对齐方式的初始化
        Xscrollbar = secondArea.Find("AlignArea/Xaxle/Scrollbar").GetComponent<Scrollbar>();
        Yscrollbar = secondArea.Find("AlignArea/Yaxle/Scrollbar").GetComponent<Scrollbar>();
        Ascrollbar = secondArea.Find("AlignArea/Angle/Scrollbar").GetComponent<Scrollbar>();

        Xinput = secondArea.Find("AlignArea/Xaxle/InputField").GetComponent<InputField>();
        Yinput = secondArea.Find("AlignArea/Yaxle/InputField").GetComponent<InputField>();
        Ainput = secondArea.Find("AlignArea/Angle/InputField").GetComponent<InputField>();

        // Typing in these fields drives the matching scrollbars.
        Xinput.onValueChanged.AddListener(XinputListen);
        Yinput.onValueChanged.AddListener(YinputListen);
        Ainput.onValueChanged.AddListener(AinputListen);
        // Must run after the content, label and section transforms above are assigned, because
        // BeginDo reads their child counts and tweens them.
        BeginDo();

        ToggleButton[] mainTog = mainToggle.GetComponentsInChildren<ToggleButton>();
        ToggleButton[] secondTog = secondToggle.GetComponentsInChildren<ToggleButton>();

        // Each ToggleButton carries its own index, which the click handlers read to choose the
        // area to show.
        secondTogGroup = new MyToggleGroup(secondTog);
        minTogGroup = new MyToggleGroup(mainTog);

        for (int i = 0; i < minTogGroup.childrens.Length; i++)
        {
            //按组件的编号来检测
            minTogGroup.childrens[i].ClickAction += MinClickEvent;
        }

        for (int i = 0; i < secondTogGroup.childrens.Length; i++)
        {
            //按组件的编号来检测
            secondTogGroup.childrens[i].ClickAction += SecondClickEvent;
        }
        //拼花组件
        ToggleButton[] divideTog = divideArea.GetComponentsInChildren<ToggleButton>();

        divideGroup = new MyToggleGroup(divideTog);

        for (int i = 0; i < divideGroup.childrens.Length; i++)
        {
            //按组件的编号来检测
            divideGroup.childrens[i].canSamePress = true;
            divideGroup.childrens[i].ClickAction += OnDivid;
        }
        #region 编写铺贴分类点击
        // Passing true also collects toggles on inactive objects, so items in collapsed sections
        // are hooked up too. Floor toggles come first and china toggles after them in the combined
        // group.
        ToggleButton[] floorTog = floorArea.GetComponentsInChildren<ToggleButton>(true);
        ToggleButton[] chinaTog = chinaArea.GetComponentsInChildren<ToggleButton>(true);
        List<ToggleButton> allList = new List<ToggleButton>();

        allList = floorTog.ToList();
        List<ToggleButton> c = chinaTog.ToList();
        allList.AddRange(c);

        ToggleButton[] allarr = allList.ToArray();

        textureGroup = new MyToggleGroup(allarr);
        for (int i = 0; i < textureGroup.childrens.Length; i++)
        {
            //按组件的编号来检测
            textureGroup.childrens[i].ClickAction += OnPavingClick;
        }
        #endregion
        //组件
        ToggleButton[] pavingTog = secondArea.Find("PavingArea").GetComponentsInChildren<ToggleButton>();
        pavingGroup = new MyToggleGroup(pavingTog);
        //初始化铺贴
        Singleton<JoinToolModel>.Instance.PavingDict = new System.Collections.Generic.Dictionary<int, Lanvafen.MelvoVio.Models.PavingItem>();

        //拼花接管下铺贴
        threeArea = toolArea.transform.Find("ThreePanel/ThreeArea").GetComponent<RectTransform>();
        // Stays hidden until a texture category is clicked in OnPavingClick.
        threeArea.gameObject.SetActive(false);
        title = toolArea.Find("ThreePanel/ThreeArea/Title");
        text = title.Find("Text").GetComponent<Text>();
        back = title.Find("Back").GetComponent<Button>();
        infoView = toolArea.transform.Find("Info");
        infoRawImage = infoView.Find("RawImage").GetComponent<RawImage>();

        supScrollView = toolArea.Find("ThreePanel/ThreeArea/SupScrollView").GetComponent<SupScrollView>();
        // SupScrollView calls FillItemHandler to bind a row by index and BeginChangePage when it
        // needs the next page.
        supScrollView.FillItem = FillItemHandler;
        supScrollView.BeginChangePage = BeginChangePage;
        back.onClick.AddListener(BackBtnClick);

        base.WhenAwake();


    }
    /// <summary>
    /// Slides the third panel back to x = -606 (it opens at -202) in 0.3 s, then refreshes the
    /// texture group's toggle state.
    /// </summary>
    public void BackBtnClick()
    {
        threeArea.DOAnchorPos(new Vector2(-606, threeArea.anchoredPosition.y), 0.3f).Play();
        textureGroup.Refresh();
    }
    private void BeginChangePage()
    {
        // Asks for page CurPage of the chosen category with 16 items per page and does nothing
        // when the response Count is zero.
        APIHelper.GetPavingItems(Singleton<JoinToolModel>.Instance.selectPavingName, supScrollView.CurPage, 16, (r, s) =>
        {
            if (r.Count != 0)
            {
                // New keys continue after the existing ones. For example, with 16 items already
                // stored, the next page is added as keys 16 to 31, keeping the keys a gapless
                // range that FillItemHandler can look up.
                int startId = Singleton<JoinToolModel>.Instance.PavingDict.Count;
                for (int i = 0; i < r.Items.Count; i++)
                {
                    Singleton<JoinToolModel>.Instance.PavingDict.Add(startId + i, r.Items[i]);
                }
                //添加一行数量
                supScrollView.CurCount = Singleton<JoinToolModel>.Instance.PavingDict.Count;
                //添加数据
                supScrollView.AddNewInfo();
            }
        });
    }
    /// <summary>
    /// Binds the row at index to the stored item; an index not yet loaded leaves the row as it is.
    /// </summary>
    private void FillItemHandler(int index, Transform tra)
    {
        PavingItemView paving = tra.GetComponent<PavingItemView>();
        if (Singleton<JoinToolModel>.Instance.PavingDict.ContainsKey(index))
        {
            paving.FillItem(index, Singleton<JoinToolModel>.Instance.PavingDict[index], infoView, PavingHandler);
        }
    }

    /// <summary>
    /// Shows the info popup for a clicked item: thumbnail, name, and a vertical move next to the
    /// item.
    /// </summary>
    private void PavingHandler(GameObject obj, Lanvafen.MelvoVio.Models.PavingItem pavingItem)
    {
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Paving, pavingItem.Thumb, infoRawImage);
        string infoName = pavingItem.Name;
        // Holding Left Control prefixes the item Id to its name.
        if (Input.GetKey(KeyCode.LeftControl))
        {
            infoName = pavingItem.Id + "  " + pavingItem.Name;
        }
        infoView.Find("InfoName").GetComponent<Text>().text = infoName;

        float posY = obj.transform.position.y;
        Debug.Log(obj.name + "  " + obj.transform.position.y);

        // Clamps the popup's world Y to the range -4.5 to 3.6. For example, an item at y = 5 puts
        // the popup at 3.6.
        if (obj.transform.position.y < -4.5f)
        {
            posY = -4.5f;
        }
        if (obj.transform.position.y > 3.6f)
        {
            posY = 3.6f;
        }
        infoView.transform.DOMoveY(posY, .5f).Play();
    }

    //根据点击的分类刷新铺贴
    private void FillScrollViewItem(string pavingName)
    {
        // Textures are released before the request, so the previous category's images are freed
        // even if the call fails.
        Singleton<JoinToolModel>.Instance.ReleaseTexture();
        APIHelper.GetPavingItems(pavingName, 1, 16, (r, s) =>
        {
            if (s == HTTPStatus.OK)
            {

                // A new dictionary replaces the old one, so items left from a longer earlier
                // category cannot remain under higher keys.
                Singleton<JoinToolModel>.Instance.PavingDict = new System.Collections.Generic.Dictionary<int, Lanvafen.MelvoVio.Models.PavingItem>();
                for (int i = 0; i < r.Items.Count; i++)
                {
                    Singleton<JoinToolModel>.Instance.PavingDict.Add(i, r.Items[i]);
                }
                // Passes the response's total Count and the number of items on this page so the
                // scroll view can size itself and draw the first page.
                supScrollView.FillCurScrollView(r.Count, r.Items.Count);
            }
        });
    }
    void Update()
    {
        // Checked every frame while the right button is held, not only on the press.
        if (Input.GetMouseButton(1))
        {
            ExecuteClose();
        }
        if (Input.GetMouseButtonDown(0))
        {
            //点击了铺贴的信息界面 取消它
            UIUtility.IsHitUI(infoView, null, () =>
            {
                infoView.gameObject.SetActive(false);
            });
        }
        KeyCodeControll();
    }
    //快捷功能
    private void KeyCodeControll()
    {
        // anyKey stays true while any key is held, so a shortcut fires only when the released key
        // was the last one down. Ctrl+L, for example, does nothing while Ctrl is still pressed.
        if (Input.anyKey)
        {
            return;
        }
        // Stops the letters from acting as shortcuts while the user types in an input field.
        if (UIUtility.IsFocusOnInputField)
        {
            return;
        }
        if (Input.GetKeyUp(KeyCode.L))
        {
            KeyCodeValue(0);
            Debug.Log("按钮：L");
        }
        if (Input.GetKeyUp(KeyCode.R))
        {
            KeyCodeValue(1);
            Debug.Log("按钮：R");
        }
        if (Input.GetKeyUp(KeyCode.C))
        {
            KeyCodeValue(2);
            Debug.Log("按钮：C");
        }


    }

    /// <summary>
    /// Closes the third panel, clicks main tab 0 so the drawing-mode area is shown, then clicks the
    /// mode: 0 for L, 1 for R, 2 for C. The tab is clicked first so the mode toggles are visible
    /// when they change.
    /// </summary>
    private void KeyCodeValue(int index)
    {
        BackBtnClick();
        UIClickListener.Get(minTogGroup.childrens[0].gameObject).OnClick();
        UIClickListener.Get(divideGroup.childrens[index].gameObject).OnClick();
    }
    /// <summary>
    /// 4个ugui组件的初始化
    /// </summary>
    public void BeginDo()
    {
        // Alone becomes collapsible only above 6 children and starts collapsed; otherwise its
        // label is hidden.
        if (aloneContent.childCount > 6)
        {
            OpenClose(aloneContent, false);

            aloneOpenName.AddClickListener(delegate (GameObject go)
            {
                if (isAlone == true)
                {
                    OpenClose(aloneContent, !isAlone);
                    aloneClose.SetActive(false);
                    aloneOpen.SetActive(true);
                    isAlone = !isAlone;
                    // Collapsing moves Double back to its base Y of -276; More and Wave move to
                    // their bases of -622 and -968 plus the height of any expanded section above
                    // them.
                    doubleT.GetComponent<RectTransform>().DOAnchorPosY(-276, 0.2f).Play();
                    if (isdouble)
                    {
                        moreT.GetComponent<RectTransform>().DOAnchorPosY(-(622 + morey), 0.2f).Play();
                    }
                    else
                    {
                        moreT.GetComponent<RectTransform>().DOAnchorPosY(-622, 0.2f).Play();
                    }
                    if (ismore && isdouble)
                    {
                        // The four branches cover every mix of isdouble and ismore, and each calls
                        // SetContentHeight only when Wave's tween ends, so the height uses Wave's
                        // final position.
                        waveT.GetComponent<RectTransform>().DOAnchorPosY(-(968 + morey + doubley), 0.2f).Play().OnComplete(delegate ()
                        {
                            SetContentHeight();
                        });
                    }
                    else if (!ismore && !isdouble)
                    {
                        waveT.GetComponent<RectTransform>().DOAnchorPosY(-(968), 0.2f).Play().OnComplete(delegate ()
                        {
                            SetContentHeight();
                        });
                    }
                    else if (isdouble && !ismore)
                    {
                        waveT.GetComponent<RectTransform>().DOAnchorPosY(-(968 + doubley), 0.2f).Play().OnComplete(delegate ()
                        {
                            SetContentHeight();
                        });
                    }
                    else if (!isdouble && ismore)
                    {
                        waveT.GetComponent<RectTransform>().DOAnchorPosY(-(968 + morey), 0.2f).Play().OnComplete(delegate ()
                        {
                            SetContentHeight();
                        });
                    }
                }
                else
                {
                    OpenClose(aloneContent, !isAlone);
                    aloneClose.SetActive(true);
                    aloneOpen.SetActive(false);
                    isAlone = !isAlone;
                    // Expanding adds alony to every section below. For example, with alony = 276
                    // and nothing else open, Double goes to -552, More to -898 and Wave to -1244.
                    doubleT.GetComponent<RectTransform>().DOAnchorPosY(-(276 + alony), 0.2f).Play();
                    if (isdouble)
                    {
                        Debug.Log("isdouble" + doubley);
                        moreT.GetComponent<RectTransform>().DOAnchorPosY(-(622 + doubley + alony), 0.2f).Play();
                    }
                    else
                    {
                        moreT.GetComponent<RectTransform>().DOAnchorPosY(-(622 + alony), 0.2f).Play();
                    }
                    if (ismore && isdouble)
                    {
                        waveT.GetComponent<RectTransform>().DOAnchorPosY(-(968 + morey + doubley + alony), 0.2f).Play().OnComplete(delegate ()
                        {
                            SetContentHeight();
                        });
                    }
                    else if (!ismore && !isdouble)
                    {
                        waveT.GetComponent<RectTransform>().DOAnchorPosY(-(968 + alony), 0.2f).Play().OnComplete(delegate ()
                        {
                            SetContentHeight();
                        });
                    }
                    else if (isdouble && !ismore)
                    {
                        waveT.GetComponent<RectTransform>().DOAnchorPosY(-(968 + doubley + alony), 0.2f).Play().OnComplete(delegate ()
                        {
                            SetContentHeight();
                        });
                    }
                    else if (!isdouble && ismore)
                    {
                        waveT.GetComponent<RectTransform>().DOAnchorPosY(-(968 + morey + alony), 0.2f).Play().OnComplete(delegate ()
                        {
                            SetContentHeight();
                        });
                    }
                }
            });
        }
        else
        {
            aloneOpenName.gameObject.SetActive(false);
        }

        // Double above 15 children moves More and Wave down by doubley at start-up; no click
        // listener is added for Double.
        if (doubleContent.childCount > 15)
        {
            moreT.GetComponent<RectTransform>().DOAnchorPosY(-(622 + doubley), 0.2f).Play();
            waveT.GetComponent<RectTransform>().DOAnchorPosY(-(968 + morey + doubley), 0.2f).Play().OnComplete(delegate ()
            {
                SetContentHeight();
            });
        }
        else
        {
            doubleOpenName.gameObject.SetActive(false);
        }

        // More keeps its label only above 9 children and gets no listener.
        if (moreContent.childCount > 9)
        {
        }
        else
        {
            moreOpenName.gameObject.SetActive(false);
        }

        // Wave becomes collapsible only above 1000 children; otherwise its label is hidden.
        if (waveContent.childCount > 1000)
        {
            OpenClose(waveContent, false);

            waveOpenName.AddClickListener(delegate (GameObject go)
            {
                if (iswave == true)
                {
                    OpenClose(waveContent, !iswave);
                    waveClose.SetActive(false);
                    waveOpen.SetActive(true);
                    iswave = !iswave;
                }
                else
                {
                    OpenClose(waveContent, !ismore);
                    waveClose.SetActive(true);
                    waveOpen.SetActive(false);
                    iswave = !iswave;
                }
            });
        }
        else
        {
            waveOpenName.gameObject.SetActive(false);
        }
    }

    public void SetContentHeight()
    {
        // localPosition.y of Wave is negative below the content top, so negating it gives Wave's
        // distance from the top.
        float posy = -waveT.localPosition.y;

        // Height is Wave's offset plus Wave's full height. For example, Wave at -968 with wavey =
        // 524 gives 1492.
        divideContent.sizeDelta = new Vector2(divideContent.rect.width, posy + wavey);
        // Above 1216 pixels the scrollbar fades in over 0.2 s; at or below it fades out.
        if (divideContent.rect.height > 1216)
        {
            scrollbar.GetComponent<CanvasGroup>().DOFade(1, 0.2f).Play();
        }
        else
        {
            scrollbar.GetComponent<CanvasGroup>().DOFade(0, 0.2f).Play();
        }
    }

    // 点击界面一级面板
    public void MinClickEvent(GameObject clickObject)
    {
        // On the first click it records the group's selected index and shows the clicked area.
        // After that it hides the previously recorded area, shows the clicked one and records the
        // new index. This relies on GetIsOnIndex already reporting the new selection when
        // ClickAction fires.
        int editor = clickObject.GetComponent<ToggleButton>().index;
        if (MinlastClickId == -1)
        {
            MinlastClickId = minTogGroup.GetIsOnIndex();
            MinSetActivity(editor, true);
        }
        else
        {
            MinSetActivity(MinlastClickId, false);
            MinSetActivity(editor, true);
            //记录上次的选择
            MinlastClickId = minTogGroup.GetIsOnIndex();
        }
    }
    //点击二级界面面板
    public void SecondClickEvent(GameObject clickObject)
    {
        int editor = clickObject.GetComponent<ToggleButton>().index;
        // On the first click, the area shown is the one at the group's selected index, not the one
        // at the clicked index.
        if (SecondLastClickid == -1)
        {
            SecondLastClickid = secondTogGroup.GetIsOnIndex();
            SecondSetActivity(SecondLastClickid, true);
        }
        else
        {
            SecondSetActivity(SecondLastClickid, false);
            SecondSetActivity(editor, true);
            //记录上次的选择
            SecondLastClickid = secondTogGroup.GetIsOnIndex();
        }
    }
    /// <summary>
    /// 设置区域
    /// </summary>
    /// <param name="id">要操作的按钮对象</param>
    /// <param name="isHide">是否显示</param>
    public void MinSetActivity(int id, bool isHide)
    {
        // Passing true activates both objects: 0 is the drawing-mode area, 1 the china area, 2 the
        // floor area. Other ids are ignored.
        switch (id)
        {
            case 0:
                divideArea.gameObject.SetActive(isHide);
                divideGroud.gameObject.SetActive(isHide);
                break;
            case 1:
                chinaArea.gameObject.SetActive(isHide);
                chinaGroud.gameObject.SetActive(isHide);
                break;
            case 2:
                floorArea.gameObject.SetActive(isHide);
                floorGroud.gameObject.SetActive(isHide);
                break;
        }
    }
    /// <summary>
    /// 二级操作区域的切换
    /// </summary>
    /// <param name="id"></param>
    /// <param name="isHide"></param>
    public void SecondSetActivity(int id, bool isHide)
    {
        // 0 is style, 1 alignment, 2 seam, 3 paving; other ids are ignored.
        switch (id)
        {
            case 0:
                styleArea.gameObject.SetActive(isHide);
                break;
            case 1:
                alignArea.gameObject.SetActive(isHide);
                break;
            case 2:
                seamArea.gameObject.SetActive(isHide);
                break;
            case 3:
                pavingArea.gameObject.SetActive(isHide);
                break;
        }
    }

    /// <summary>
    /// Only children from index 6 on are shown or hidden, so the first six (two rows of three)
    /// always stay as they are, and a parent with 6 or fewer children is left unchanged. Every
    /// child at index 6 or above needs a LayoutElement, since ignoreLayout is set on it so that
    /// hidden items give up their space in the layout.
    /// </summary>
    public void OpenClose(Transform parent, bool isopen)
    {
        if (isopen)
        {
            if (parent.childCount > 6)
            {
                for (int i = 6; i < parent.childCount; i++)
                {
                    if (!parent.GetChild(i).gameObject.activeSelf)
                    {
                        parent.GetChild(i).gameObject.SetActive(true);
                        parent.GetChild(i).GetComponent<LayoutElement>().ignoreLayout = false;
                    }
                }

            }
            else
            {
                return;
            }
        }
        else
        {
            if (parent.childCount > 6)
            {
                for (int i = 6; i < parent.childCount; i++)
                {
                    if (parent.GetChild(i).gameObject.activeSelf)
                    {
                        parent.GetChild(i).gameObject.SetActive(false);
                        parent.GetChild(i).GetComponent<LayoutElement>().ignoreLayout = true;
                    }
                }

            }
            else
            {
                return;
            }
        }
    }

    /// <summary>
    /// 监听对齐方式的U组件
    /// </summary>
    /// <param name="inpString"></param>
    public void XinputListen(string inpString)
    {
        // Text that is not a number is ignored; otherwise the parsed value is passed to the
        // scrollbar as it is.
        float tempSqual;
        if (!float.TryParse(inpString, out tempSqual))
        {
            return;
        }
        Xscrollbar.value = tempSqual;

    }
    public void YinputListen(string inpString)
    {
        float tempSqual;
        if (!float.TryParse(inpString, out tempSqual))
        {
            return;
        }
        Yscrollbar.value = tempSqual;
    }
    public void AinputListen(string inpString)
    {
        int tempSqual;
        // Only whole degrees are accepted, so text such as 45.5 is ignored.
        if (!int.TryParse(inpString, out tempSqual))
        {
            return;
        }

        // Converts degrees to a 0 to 1 fraction: 90 gives 0.25, 400 gives about 1.11 and is
        // clamped to 1, and negative input is clamped to 0.
        float tempSquals = tempSqual * 1f / 360f;

        Ascrollbar.value = Mathf.Clamp01(tempSquals);

    }

    //拼花绘制模式
    public void OnDivid(GameObject divid)
    {
        // Helper lines are reset before the mode changes. When no mode is selected (-1) or the
        // index is out of range, AreaDraw.State stays as it was.
        GlobalValue._2DParent.GetComponent<AreaDraw>().ResetHelperLine(true);
        switch (divideGroup.GetIsOnIndex())
        {
            case 0:
                AreaDraw.State = DrawAreaState.drawline;

                break;
            case 1:
                AreaDraw.State = DrawAreaState.drawrect;
                break;
            case 2:
                AreaDraw.State = DrawAreaState.drawcircle;
                break;
            default:
                break;
        }
    }

    private void OnPavingClick(GameObject item)
    {
        // The toggle's GameObject name is the category key; storing it lets BeginChangePage ask
        // for later pages of the same category.
        Singleton<JoinToolModel>.Instance.selectPavingName = item.name;
        text.text = item.transform.Find("Text").GetComponent<Text>().text;
        threeArea.gameObject.SetActive(true);
        //动画
        threeArea.DOAnchorPos(new Vector2(-202, threeArea.anchoredPosition.y), 0.3f).Play();

        FillScrollViewItem(item.name);
    }

    #region 关闭资源以及退出
    //需要释放数据
    public void Close(bool easing = true)
    {
        //清空辅助对象
        GlobalValue._2DParent.GetComponent<AreaDraw>().Close();
        //取消拼花
        ExecuteClose();
        // With easing the camera moves to the last view through SwitchCameraView; without it
        // SetCameraView is used instead.
        if (easing)
        {
            CameraControl.Instance.SwitchCameraView(CameraControl.Instance.LastView);
        }
        else
        {
            CameraControl.Instance.SetCameraView(CameraControl.Instance.LastView);
        }
        // The view is destroyed through UIManager, and drawing is then ended and AreaDraw
        // disabled, so no drawing input stays active once the panel is gone.
        ViewHelper.Close();
        Singleton<UIManager>.Instance.DestroyUI(UIType.JoinToolView);
        GlobalValue._2DParent.GetComponent<AreaDraw>().EndPaving();
        GlobalValue._2DParent.GetComponent<AreaDraw>().enabled = false;
    }

    public void ExecuteClose()
    {
        //用户取消拼花操作
        int editor = divideGroup.GetIsOnIndex();
        // A selected drawing mode is cleared unless the pointer is over the drawing-mode area, so
        // holding right-click over those toggles keeps the mode.
        if (!UIUtility.IsHitUI(divideArea) && editor != -1)
        {
            divideGroup.ForceChangeState(editor);
        }
    }

    /// <summary>
    /// The title Back image closes the view the same way as the Close button, with easing.
    /// </summary>
    private void BackClick(GameObject obj)
    {
        Close();
    }
    #endregion
}
