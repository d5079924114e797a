/*
 * Collects and submits a company certification form and, for status 2 or 4, refills it from the
 * server. WhenAwake fills the founding-year list, groups the company-size toggles, hooks image
 * picking to the licence preview and hooks area selection to AddArea; WhenStart calls FillData.
 * Apply validates fields in order, joins the served areas with underscores and uploads the JPG
 * licence through APIHelper. AddArea and DeleteArea keep servedareas in step with the chips shown
 * in the grid.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CompanyContent : ViewPresenter
{
    public InputFieldView companyNameInput;
    public InputFieldView nameInput;
    public InputFieldView phoneInput;
    public InputFieldView companyIntroduceInput;

    public RawImageView pic;
    public ButtonView selectPic;

    private Dropdown year;
    private MyToggleGroup companyPeopleContent;
    private Transform zoneContent;
    private GetLocalPic getpic;
    private string texPath;

    public SelectAreaBtn add;
    private Transform initItem;
    private List<string> servedareas;

    protected override void WhenAwake()
    {
        year = m_transform.Find("FoundedTimeDropdown/Dropdown").GetComponent<Dropdown>();
        List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();
        int curYear = DateTime.Now.Year;
        // Offers 20 years, newest first: the current year at index 0 down to the year 19 years
        // earlier at index 19.
        for (int i = 0; i < 20; i++)
        {
            list.Add(new Dropdown.OptionData((curYear - i).ToString()));
        }
        year.options = list;

        ToggleButton[] companyPeoples = m_transform.Find("CompanyPeopleContent").GetComponentsInChildren<ToggleButton>();
        companyPeopleContent = new MyToggleGroup(companyPeoples);

        zoneContent = m_transform.Find("ZoneContent");

        getpic = new GetLocalPic();
        // A null texture from the picker leaves the current preview in place.
        getpic.callback = (t) =>
        {
            if (t != null)
            {
                pic.rawImage.texture = t;
            }
        };

        selectPic.button.onClick.AddListener(getpic.SelectFile);

        add.SelectAction += AddArea;
        // The chip template sits under the add button's grandparent and is cloned by AddArea.
        initItem = add.transform.parent.parent.Find("InitItem");

        servedareas = new List<string>();
    }

    protected override void WhenStart()
    {
        FillData();
    }

    protected override void WhenDestroy()
    {
        selectPic.button.onClick.RemoveListener(getpic.SelectFile);
        // Releases the licence image that FillData loaded through texPath.
        Singleton<RawImageManager>.Instance.DestroyTex(texPath);
    }

    public void Apply(int typeid)
    {
        //提交认证信息
        string companyName = companyNameInput.TextContent;
        // Each check reports with code -1 and stops at the first failure, so only one message
        // shows per attempt.
        if (string.IsNullOrEmpty(companyName))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_CompanyName);
            return;
        }

        string name = nameInput.TextContent;
        if (string.IsNullOrEmpty(name))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Name);
            return;
        }

        string phone = phoneInput.TextContent;
        if (string.IsNullOrEmpty(phone))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Contactphone);
            return;
        }

        // The year comes from the selected option's text, so option 0 gives the current year.
        int founded = int.Parse(year.options[year.value].text);
        // The company size sent is the checked toggle's position; -1 means none is checked and is
        // refused.
        int companysize = companyPeopleContent.GetIsOnIndex();
        if (companysize == -1)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Companysize);
            return;
        }

        string servedArea = string.Empty;
        // Joins areas with underscores, so A and B give A_B, and FillData splits on the same
        // character. An empty list leaves the string empty, which is refused.
        for (int i = 0; i < servedareas.Count; i++)
        {
            if (!string.IsNullOrEmpty(servedArea))
            {
                servedArea += "_";
            }
            servedArea += servedareas[i];
        }
        if (string.IsNullOrEmpty(servedArea))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_ServerArea);
            return;
        }

        string introduction = companyIntroduceInput.TextContent;

        byte[] picData = null;
        // A licence image is required; the preview texture is cast to Texture2D and encoded as
        // JPG.
        if (pic.rawImage.texture)
        {
            picData = ((Texture2D)pic.rawImage.texture).EncodeToJPG();
        }
        else
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Businesslicense);
            return;
        }
        APIHelper.DoWaiting();
        APIHelper.ApplyEnterpriseCert(companyName, name, phone, founded, companysize, servedArea,
            introduction, picData, typeid, (e, status) =>
            {
                if (status == HTTPStatus.Success)
                {
                    // Status 2 makes FillData refill the form and makes AuthenticationView lock it
                    // the next time they run.
                    UserHelper.User.CertStatus = 2;
                    Singleton<UIManager>.Instance.BackUI();
                }
            });
    }

    private void FillData()
    {
        // Only statuses 2 and 4 fetch stored data; any other status keeps the blank form.
        if (UserHelper.User.CertStatus != 2 && UserHelper.User.CertStatus != 4)
        {
            return;
        }

        APIHelper.GetEnterpriseCert((c, s) =>
        {
            if (s == HTTPStatus.Success && c != null)
            {
                companyNameInput.TextContent = c.CompanyName;
                nameInput.TextContent = c.Contact;
                phoneInput.TextContent = c.ContactPhone;
                // Shows the stored year in the caption; year.value is left as is, since the form
                // is locked in this state.
                year.captionText.text = c.Established.ToString();
                string[] area = c.ServedAreas.Split('_');
                ToggleButton[] vals = zoneContent.GetComponentsInChildren<ToggleButton>();
                // Each stored area clicks the first toggle in ZoneContent whose label matches it;
                // areas with no matching toggle are skipped.
                for (int j = 0; j < area.Length; j++)
                {
                    for (int i = 0; i < vals.Length; i++)
                    {
                        if (area[j] == vals[i].text.text)
                        {
                            vals[i].OnClick();
                            break;
                        }
                    }
                }
                companyIntroduceInput.TextContent = c.Introduction;
                texPath = c.BusinessLicense;
                Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.None, texPath, pic.rawImage, false, null, PlaceHolderType.X1x1);
            }
        });
    }

    private void AddArea(string s)
    {
        // Duplicate areas are ignored, so each name appears once in servedareas and once in the
        // grid.
        if (servedareas.Contains(s))
        {
            return;
        }

        GameObject go = GameObject.Instantiate(initItem.gameObject);
        UIClickListener.Get(go).ClickHandler = DeleteArea;
        go.transform.SetParent(add.gameObject.transform.parent, false);
        // After SetParent the clone is the last child. Index childCount - 2 moves it before the
        // previous last child, so the add button stays at the end when it was last.
        go.transform.SetSiblingIndex(add.gameObject.transform.parent.childCount - 2);
        go.SetActive(true);
        go.GetComponentInChildren<Text>().text = s;
        GridLayoutGroup gl = go.transform.parent.GetComponent<GridLayoutGroup>();
        // A remainder of 1 means this chip opened a new row. With 4 columns and 5 children, row is
        // 2 and height is two cell heights plus one spacing. The parent grows by height / row, one
        // average row.
        if (add.gameObject.transform.parent.childCount % gl.constraintCount == 1)
        {
            int row = Mathf.CeilToInt(add.gameObject.transform.parent.childCount * 1.0f / gl.constraintCount);
            float height = row * gl.cellSize.y + (row - 1) * gl.spacing.y;
            zoneContent.GetComponent<LayoutElement>().preferredHeight = height;
            RectTransform rt = this.m_transform.parent as RectTransform;
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, rt.sizeDelta.y + height / row);
        }
        servedareas.Add(s);
    }

    private void DeleteArea(GameObject go)
    {
        string s = go.GetComponentInChildren<Text>().text;
        if (servedareas.Contains(s))
        {
            servedareas.Remove(s);
        }
        Destroy(go);
    }
}
