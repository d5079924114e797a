/*
 * Designer certification form. At wake it creates one toggle per decoration style, groups the
 * working-years toggles, and wires the front ID photo picker, the back photo file browser and the
 * area selector. WhenStart records both photos' starting textures as "not chosen" markers, then
 * FillData prefills the form from the stored certificate when CertStatus is 2 or 4. Apply checks
 * the fields in a fixed order and reports the first one missing. It then JPEG-encodes the photos
 * and submits, and on OK sets the status to 2 and goes back. Style selection is capped at four by
 * swapping click handlers on the unselected buttons.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;
using ICSharpCode.SharpZipLib.Zip;

public class DesignerContent : ViewPresenter
{
    public InputFieldView nameInput;
    public InputFieldView identityNumInput;
    public RawImageView pic;
    public ButtonView selectPic;
    public SelectAreaBtn selectLocationBtn;

    /// <summary>
    /// The chosen service area, which Apply requires to be non-empty. AddArea and FillData set it
    /// together with location.text.
    /// </summary>
    private string designerLocation;
    private Transform zoneContent;

    private ToggleButton[] serveryeard;
    private MyToggleGroup serveryeardgroup;
    private ToggleButton[] style;
    private GetLocalPic getpic;

    /// <summary>
    /// Textures shown before any choice is made. Apply compares against them by reference to detect
    /// a photo that was never chosen.
    /// </summary>
    Texture firstInitialIDPic;
    Texture secondInitialIDPic;

    /// <summary>
    /// Front photo path from the stored certificate. WhenDestroy releases it through
    /// RawImageManager.
    /// </summary>
    string texPath;

    public Text location;
    public RawImage antiIndentiPic;
    private GetLocalPic getpic1;
    public GameObject selectAntiIDPic;
    public RawImage nonePic;

    protected override void WhenAwake()
    {
        Transform grid = m_transform.Find("GoodAtStyleContent/Grid");
        Transform itemTemplate = m_transform.Find("GoodAtStyleContent/Item");
        List<Style> styles = Singleton<DecorateMenuModel>.Instance.styles;
        style = new ToggleButton[styles.Count];
        for (int i = 0, len = styles.Count; i < len; i++)
        {
            // One clone of the template is made per style, in list order, so style[i] matches
            // styles[i]. The template itself is hidden afterwards.
            GameObject newItem = UnityEngine.Object.Instantiate(itemTemplate.gameObject);
            newItem.transform.SetParent(grid, false);
            style[i] = newItem.GetComponent<ToggleButton>();
            style[i].text.text = styles[i].Name;

            style[i].ClickAction += OnStyleBtnClick;
        }
        itemTemplate.gameObject.SetActive(false);

        serveryeard = m_transform.Find("ServerContent").GetComponentsInChildren<ToggleButton>();
        serveryeardgroup = new MyToggleGroup(serveryeard);

        getpic = new GetLocalPic();
        // A null texture leaves the current front photo in place.
        getpic.callback = (t) => 
        {
            if (t != null)
            {
                pic.rawImage.texture = t;
            }
        };

        selectPic.button.onClick.AddListener(getpic.SelectFile);

        getpic1 = new GetLocalPic();
        getpic1.callback = (t) =>
        {
            if(t!=null)
            {
                antiIndentiPic.texture = t;
            }
        };

        // The back photo is chosen through SelectFile's file browser, which loads the image in
        // LoadTexture.
        UIClickListener.Get(selectAntiIDPic).ClickHandler = (obj) => 
        {
            SelectFile();
        };

        selectLocationBtn.SelectAction += AddArea;
    }

    protected override void WhenStart()
    {
        // These are recorded before FillData starts any load, so they hold the unchosen textures
        // that Apply checks against.
        firstInitialIDPic = pic.rawImage.texture;
        secondInitialIDPic = antiIndentiPic.texture;
        FillData();
    }

    protected override void WhenDestroy()
    {
        selectPic.button.onClick.RemoveListener(getpic.SelectFile);
        Singleton<RawImageManager>.Instance.DestroyTex(texPath);
    }

    private void OnStyleBtnClick(GameObject go)
    {
        // Reads each button's current isActive. With four or more selected, every unselected
        // button's toggle handler is replaced by a warning. Below four, the toggle handlers are
        // restored. Selected buttons keep their handlers, so deselecting always works. For
        // example, once the fourth style is on, the others only warn; turning one off drops the
        // count to three and re-enables them.
        int activeCount = 0;
        List<ToggleButton> toLimitStyleBtnList = new List<ToggleButton>();
        for (int i = 0; i < style.Length; i++)
        {
            if (style[i].isActive)
            {
                activeCount++;
            }
            else
            {
                toLimitStyleBtnList.Add(style[i]);
            }
        }

        if (activeCount >= 4)
        {
            for (int i = 0; i < toLimitStyleBtnList.Count; i++)
            {
                UIClickListener.Get(toLimitStyleBtnList[i].gameObject).ClickHandler -= toLimitStyleBtnList[i].ClickEvent;
                UIClickListener.Get(toLimitStyleBtnList[i].gameObject).ClickHandler += OnLimitStyleBtnClick;
            }
        }
        else
        {
            for (int i = 0; i < toLimitStyleBtnList.Count; i++)
            {
                // Clearing first removes the warning handler and any earlier copies. Each button
                // then ends with exactly one toggle handler and one recount handler.
                UIClickListener.Get(toLimitStyleBtnList[i].gameObject).ClickHandler = null;
                UIClickListener.Get(toLimitStyleBtnList[i].gameObject).ClickHandler += toLimitStyleBtnList[i].ClickEvent;
                UIClickListener.Get(toLimitStyleBtnList[i].gameObject).ClickHandler += OnStyleBtnClick;
            }
        }
    }

    private void OnLimitStyleBtnClick(GameObject go)
    {
        HTTPEvents.ErrorHandle(-1, InfoStr.Most_Four_Style);
    }

    public void Apply(int typeid)
    {
        string su = nameInput.TextContent;
        if (string.IsNullOrEmpty(su))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Name);
            return;
        }

        if (string.IsNullOrEmpty(designerLocation))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_ServerArea);
            return;
        }

        // Returns -1 when no years option is selected. The value is sent as s+1, and FillData maps
        // it back with WorkingYears - 1.
        int s = serveryeardgroup.GetIsOnIndex();
        if (s == -1)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_WorkingYears);
            return;
        }
        string sc = string.Empty;
        // Active style names are joined with "_" in button order, for example "A_B". FillData
        // splits on '_' to reselect them.
        for (int i = 0; i < style.Length; i++)
        {
            if (style[i].isActive)
            {
                if (!string.IsNullOrEmpty(sc))
                {
                    sc += "_";
                }

                sc += style[i].text.text;
            }
        }

        if (string.IsNullOrEmpty(sc))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_GoodatStyle);
            return;
        }

        string scn = identityNumInput.TextContent;
        if (string.IsNullOrEmpty(scn))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Idnumber);
            return;
        }

        byte[] fb = null;
        // The front photo is encoded only if its texture has changed from the initial one.
        if (pic.rawImage.texture != firstInitialIDPic)
            fb = (pic.rawImage.texture as Texture2D).EncodeToJPG();

        // Either photo still showing its captured starting texture, or the back photo showing
        // nonePic, counts as missing.
        if (firstInitialIDPic == pic.rawImage.texture || secondInitialIDPic == antiIndentiPic.texture
            || (nonePic != null && antiIndentiPic.texture == nonePic.texture))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Idnumber_Pic);
            return;
        }

        byte[] antiIDbyteData = null;
        // Unity object truthiness is false for a null or destroyed texture.
        if (antiIndentiPic.texture)
        {
            antiIDbyteData = (antiIndentiPic.texture as Texture2D).EncodeToJPG();
        }
        else
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Idnumber_Pic);
            return;
        }

        APIHelper.DoWaiting();

        // The call passes an empty second argument, the caller's typeid and the displayed location
        // text.
        APIHelper.ApplyDesignerCert(su, string.Empty, s+1, sc, scn, fb, antiIDbyteData, typeid, location.text, (e, status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    UserHelper.User.CertStatus = 2; // 设计师审核中
                    Singleton<UIManager>.Instance.BackUI();
                }
            });
    }

    private void FillData()
    {
        // The form is prefilled only for status 2 or 4; in any other case it starts empty.
        if (UserHelper.User.CertStatus != 2 && UserHelper.User.CertStatus != 4)
        {
            return;
        }

        APIHelper.GetDesignerCert((c, s) =>
            {
                if(s==HTTPStatus.OK && c!=null)
                {
                    nameInput.TextContent = c.RealName;
                    location.text = c.Location;
                    designerLocation = c.Location;
                    // Expects WorkingYears to be 1-based within the toggle count, and clicks the
                    // matching toggle.
                    serveryeardgroup.childrens[c.WorkingYears - 1].OnClick();

                    // Each stored name clicks the first style button with the same text. Names
                    // that match no button are ignored.
                    string[] styleArray = c.StyleIds.Split('_');
                    for (int i = 0; i < styleArray.Length; i++)
                    {
                        for (int j = 0; j < style.Length; j++)
                        {
                            if (styleArray[i] == style[j].text.text)
                            {
                                style[j].OnClick();
                                break;
                            }
                        }
                    }

                    identityNumInput.TextContent = c.IDNumber;

                    texPath = c.IDFrontal;
                    // RawImageManager loads the stored front photo path into the front image.
                    Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.None, texPath, pic.rawImage, false, null, PlaceHolderType.X1x1);

                    // With no stored back photo, nonePic is shown; Apply treats it as missing
                    // until a photo is chosen.
                    if (string.IsNullOrEmpty(c.IdNegative))
                    {
                        antiIndentiPic.texture = nonePic.texture;
                    }
                    else
                    {
                        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.None, c.IdNegative, antiIndentiPic, false, null, PlaceHolderType.X1x1);
                    }
                }
            });
    }

    private void AddArea(string s)
    {
        // Selecting the same area again changes nothing.
        if (designerLocation == s)
        {
            return;
        }
        designerLocation = s;
        location.text = s;
    }


    public void SelectFile()
    {
        // The controller is fetched before ShowUI, and its callback is set afterwards to receive
        // the chosen path.
        FileBrowserController fileBrowserController = (FileBrowserController)Singleton<UIManager>.Instance.GetController(UIType.FileBrowserView);
        // The browser is limited to png, jpg, jpeg and bmp files.
        Singleton<UIManager>.Instance.ShowUI(UIType.FileBrowserView, null, FileBrowserModel.FileBrowserType.File, "png|jpg|jpeg|bmp");
        fileBrowserController.Callback = TakePhotoFinished;
    }

    private void TakePhotoFinished(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
            
        // The file is copied into the temporary cache under a tick-based name that keeps the
        // extension, overwriting any existing file. For example, a.png becomes cache path + ticks
        // + ".png".
        string tempPath = string.Format("{0}{1}{2}", MJPath.TemporaryCacheFilePath, DateTime.Now.Ticks, System.IO.Path.GetExtension(path));
        System.IO.File.Copy(path, tempPath, true);
        // The load runs as a coroutine on the shared MiniMonoBehaviour instance.
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(LoadTexture(tempPath));
    }

    private IEnumerator LoadTexture(string path)
    {
        WWW www = new WWW("file:///" + path);
        // Polls once per frame. On an error it stops, leaving both the current back photo and the
        // temporary copy.
        while (!www.isDone)
        {
            yield return null;
        }
        if (www.error != null)
        {
            yield break;
        }
        antiIndentiPic.texture = www.texture;
        // The temporary copy is deleted only after the texture has been assigned.
        File.Delete(path);
    }
}
