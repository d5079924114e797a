/*
 * Shows a one-level dropdown whose items come from the caller through FillItem, as a list of
 * DropBoxItemInfo. The main toggle fades the "List" panel in and out, and a mouse release in
 * Update can also close it. Clicking an item recolors every label, shows the clicked text cut by
 * StringUtility.CutString on the main toggle, closes the panel and reports the item's id and name.
 * FillItem only adds toggles; Init removes earlier ones. When isOpenBtn is set, an extra "OpenBtn"
 * button is placed after the last item and raises BtnClickAction.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// 简单下拉菜单
/// </summary>
public class DropBox : ViewPresenter
{
    /// <summary>
    /// Receives the clicked item's id and its untrimmed name.
    /// </summary>
    public System.Action<int, string> selectObjAction;
    public System.Action BtnClickAction;
    /// <summary>
    /// Raised only when the panel opens, not when it closes.
    /// </summary>
    public System.Action MainToggleAction;
    /// <summary>
    /// Read in WhenAwake and FillItem, so it must be set before wake, e.g. in the inspector; when
    /// true the panel must have an "OpenBtn" child.
    /// </summary>
    public bool isOpenBtn;

    private Toggle mainToggle;
    private ViewPresenter list;
    private float gridWidth;
    private float toggleHeight;
    private Toggle itemToggle;

    private Text mainToggleText;
    private Image dropIcon;
    public Color layoutNormalColor = new Color(128f / 255, 128f / 255, 128f / 255);
    public Color layoutSelectColor = new Color(0f, 64f / 255, 1f);
    public Color textNormalColor = new Color(128f / 255, 128f / 255, 128f / 255);
    public Color textSelectColor = new Color(35f / 255, 100f / 255, 1f);
    public Color checkmarkColor = new Color(35f / 255, 100f / 255, 1f, 25f / 255);
    public float padding_Top = 50f;
    public float padding_Bottom = 30f;
    public float padding_Left = 30;
    public float padding_Right = 30;
    public float hSpace = 40f;
    public float vSpace = 30f;
    private Image checkmark;
    private Button openbtn;

    private List<Toggle> toggleList;

    public override void Show(System.Action callback = null)
    {
        base.Show(callback);
    }

    public void SetMainToggleText(string name)
    {
        // Display text goes through StringUtility.CutString(name, 8, true) the same way
        // ToggleClick does.
        name = StringUtility.CutString(name, 8, true);
        mainToggleText.text = name;
    }

    void Update()
    {
        // Alpha equals 1 only after the fade-in completes; the callback passed to
        // UIUtility.IsHitUI fades the panel out and turns the main toggle off.
        if (list.ViewGroup.alpha == 1.0f && Input.GetMouseButtonUp(0))
        {
            UIUtility.IsHitUI(transform, null, () =>
            {
                list.ViewGroup.DOFade(0.0f, 0.2f).OnComplete(() =>
                {
                    list.gameObject.SetActive(false);
                }).Play();
                mainToggle.isOn = false;
            });
        }
    }

    /// <summary>
    /// Removes every child of the panel except the first two siblings, which is where FillItem's
    /// clones add up. Call it before refilling.
    /// </summary>
    public void Init()
    {
        List<GameObject> destoryList = new List<GameObject>();
        foreach (Transform tran in list.transform)
        {
            // Children are collected first and destroyed afterwards, so the panel's transform is
            // not changed while it is being enumerated.
            if (tran.GetSiblingIndex() > 1)
            {
                destoryList.Add(tran.gameObject);
            }
        }
        for (int i = destoryList.Count - 1; i > -1; i--)
        {
            Destroy(destoryList[i]);
        }
    }

    protected override void WhenAwake()
    {
        toggleList = new List<Toggle>();
        mainToggle = transform.Find("MainToggle").GetComponent<Toggle>();
        list = transform.Find("List").GetComponent<ViewPresenter>();
        gridWidth = list.GetComponent<RectTransform>().sizeDelta.x;
        itemToggle = list.transform.Find("ItemToggle").GetComponent<Toggle>();
        checkmark = itemToggle.transform.Find("Background/Checkmark").GetComponent<Image>();
        checkmark.color = checkmarkColor;
        itemToggle.gameObject.SetActive(false);
        toggleHeight = itemToggle.GetComponent<RectTransform>().sizeDelta.y;
        mainToggleText = mainToggle.transform.Find("Label").GetComponent<Text>();
        // Looked up only when isOpenBtn is true; otherwise openbtn stays null.
        if (isOpenBtn) openbtn = list.transform.Find("OpenBtn").GetComponent<Button>();
        dropIcon = mainToggle.transform.Find("Icon").GetComponent<Image>();
        mainToggle.onValueChanged.AddListener(MainToggleClick);
        list.gameObject.SetActive(false);
        list.ViewGroup.alpha = 0;
        if (isOpenBtn) openbtn.onClick.AddListener(OpenBtnClick);
        base.WhenAwake();
    }

    protected override void WhenDestroy()
    {
        base.WhenDestroy();
        mainToggle.onValueChanged.RemoveListener(MainToggleClick);
    }

    void MainToggleClick(bool arg0)
    {
        if (arg0)
        {
            dropIcon.color = layoutSelectColor;
            list.gameObject.SetActive(true);
            list.ViewGroup.DOFade(1.0f, 0.2f).Play();

            if (MainToggleAction != null)
            {
                MainToggleAction();
            }
        }
        else
        {
            dropIcon.color = layoutNormalColor;
            list.ViewGroup.DOFade(0.0f, 0.2f).OnComplete(() =>
            {
                list.gameObject.SetActive(false);
            }).Play();
            mainToggle.isOn = false;
        }
    }

    /// <summary>
    /// 初始化下拉菜单选项
    /// </summary>
    /// <param name="infoList">Info list.</param>
    public void FillItem(List<DropBoxItemInfo> infoList)
    {
        // Only the list is reset; toggles from an earlier call stay under the panel until Init
        // removes them.
        toggleList = new List<Toggle>();
        RectTransform rectTransform = null;
        for (int i = 0; i < infoList.Count; i++)
        {
            Toggle itemToggleTemp = Instantiate(itemToggle, list.transform);
            itemToggleTemp.gameObject.SetActive(true);

            Text top_Label = itemToggleTemp.transform.Find("Label").GetComponent<Text>();
            itemToggleTemp.transform.Find("Label").gameObject.AddComponent<LanguageItem>();
            top_Label.text = infoList[i].name;
            itemToggleTemp.GetComponent<DropBoxItem>().dropBoxItemInfo = infoList[i];
            toggleList.Add(itemToggleTemp);

            UIClickListener.Get(itemToggleTemp.gameObject).ClickHandler = ToggleClick;
            RectTransform rt = itemToggleTemp.GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(top_Label.preferredWidth, toggleHeight);
            if (rectTransform == null)
            {
                rt.anchoredPosition = new Vector2(padding_Left, -padding_Top);
            }
            else
            {
                rt.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x + rectTransform.sizeDelta.x + hSpace, rectTransform.anchoredPosition.y);
            }

            // Same wrap rule as the province panel, but with separate horizontal and vertical
            // gaps. Example: gridWidth 400, padding_Right 30, item at x 300 with width 100: 400 >
            // 370, so it moves to padding_Left one row down.
            if (rt.anchoredPosition.x + rt.sizeDelta.x > gridWidth - padding_Right)
            {
                rt.anchoredPosition = new Vector2(padding_Left, rt.anchoredPosition.y - rt.sizeDelta.y - vSpace);
            }
            rectTransform = rt;
            //openbtn置底
            if (i == infoList.Count - 1 && isOpenBtn)
            {
                RectTransform openrt = openbtn.GetComponent<RectTransform>();
                openbtn.gameObject.SetActive(true);
                // The button is right-aligned at gridWidth - padding_Right - its width. Example:
                // width 80 gives x 290. It shares the last item's row only if item x + item width
                // + 80 fits within 370; otherwise it drops one row.
                if (rt.anchoredPosition.x + rt.sizeDelta.x + openrt.sizeDelta.x > gridWidth - padding_Right)
                {
                    openrt.anchoredPosition = new Vector2(gridWidth - padding_Right - openrt.sizeDelta.x,
                        rt.anchoredPosition.y - rt.sizeDelta.y - vSpace);
                }
                else
                {
                    openrt.anchoredPosition = new Vector2(gridWidth - padding_Right - openrt.sizeDelta.x,
                        rt.anchoredPosition.y);
                }
            }
        }
        if (isOpenBtn)
        {
            RectTransform openbtnrt = openbtn.GetComponent<RectTransform>();

            // Height uses the button's y with the last item's height, so the button is assumed as
            // tall as an item. An empty infoList sizes by the button's position alone.
            list.GetComponent<RectTransform>().sizeDelta = new Vector2(list.GetComponent<RectTransform>().sizeDelta.x, Mathf.Abs(openbtnrt.anchoredPosition.y - (rectTransform != null ? rectTransform.sizeDelta.y : 0f)) + padding_Bottom);
        }
        else
        {
            // With no items the panel is only padding_Top + padding_Bottom high.
            list.GetComponent<RectTransform>().sizeDelta = new Vector2(list.GetComponent<RectTransform>().sizeDelta.x, rectTransform != null ? Mathf.Abs(rectTransform.anchoredPosition.y - rectTransform.sizeDelta.y) + padding_Bottom : padding_Top + padding_Bottom);
        }
    }

    void OpenBtnClick()
    {
        if (BtnClickAction != null)
        {
            BtnClickAction();
        }
    }

    void ToggleClick(GameObject obj)
    {

        DropBoxItemInfo info = obj.GetComponent<DropBoxItem>().dropBoxItemInfo;
        string maintext = obj.transform.Find("Label").GetComponent<Text>().text;

        // Every label is reset to the normal color, and any toggle whose isOn is true gets the
        // selected color.
        for (int i = 0; i < toggleList.Count; i++)
        {
            toggleList[i].transform.Find("Label").GetComponent<Text>().color = textNormalColor;
            if (toggleList[i].GetComponent<Toggle>().isOn)
                toggleList[i].transform.Find("Label").GetComponent<Text>().color = textSelectColor;
        }

        // Only the shown text is trimmed and cut; selectObjAction still receives info.name
        // unchanged.
        maintext = maintext.Trim();
        maintext = StringUtility.CutString(maintext, 8, true);
        mainToggleText.text = maintext;

        list.ViewGroup.DOFade(0.0f, 0.2f).OnComplete(() =>
        {
            list.gameObject.SetActive(false);
        }).Play();
        mainToggle.isOn = false;

        if (selectObjAction != null)
            selectObjAction(info.id, info.name);
    }
}


/// <summary>
/// Holds the info record on each cloned toggle so ToggleClick can read it back.
/// </summary>
public class DropBoxItem : MonoBehaviour
{
    public DropBoxItemInfo dropBoxItemInfo;
}

public class DropBoxItemInfo
{
    public int id;
    public string name;
}
