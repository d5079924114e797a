/*
 * Drives a city picker dropdown. Clicking the button fades in a list of up to 20 city toggles laid
 * out in wrapping rows. Clicking one of 26 letter buttons refilters the list by initial, and the
 * hot link restores the full list. Picking a city recolors the labels, passes its name to
 * SelectAction and fades the list out. A mouse release while the list is fully shown goes through
 * UIUtility.IsHitUI with a callback that closes it.
 */
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SelectAreaBtn : ViewPresenter
{
    public ButtonView buttonView;
    public TextView hot;
    public ViewPresenter list;
    public Action<string> SelectAction;
    private RectTransform charsGrid;
    private RectTransform cityBg;
    private Vector2 startCitySize;
    private Toggle cityItem;
    private RectTransform content;
    private RectTransform lastRect;
    /// <summary>
    /// Upper bound on how many city toggles ChangeCitys creates.
    /// </summary>
    private const int Length = 20;
    private List<Toggle> toggleList;
    /// <summary>
    /// Horizontal gap between toggles in a row.
    /// </summary>
    private float cellWidth = 75f;
    /// <summary>
    /// Vertical gap between rows, and also the first row's offset from the top.
    /// </summary>
    private float cellHeight = 30f;
    private List<City> citys;
    private string initials;

    protected override void WhenAwake()
    {
        charsGrid = list.transform.Find("Chars/CharsGrid") as RectTransform;
        content = list.transform.Find("Citys/CitysGrid").GetComponent<RectTransform>();
        cityBg = list.transform.Find("CitysBg").GetComponent<RectTransform>();
        startCitySize = cityBg.sizeDelta;
        cityItem = list.transform.Find("Toggle").GetComponent<Toggle>();
        // Assumes the first 26 children of the letters grid are letter buttons; each filters the
        // list by its own Text.
        for (int i = 0; i < 26; i++)
        {
            UIClickListener.Get(charsGrid.GetChild(i).gameObject).ClickHandler += SelectCity;
        }
        list.ViewGroup.alpha = 0f;
        list.gameObject.SetActive(false);
        buttonView = GetComponent<ButtonView>();
        // Cities are loaded and shown only when ConfigHelper.WebConfig is non-null; otherwise
        // citys stays null.
        if (ConfigHelper.WebConfig != null)
        {
            citys = ConfigHelper.Citys;
            ChangeCitys(citys);
            hot.AddClickListener((go) => { ChangeCitys(citys); });
        }
        UIClickListener.Get(buttonView.button.gameObject).ClickHandler += DisplaList;
    }
    void Update()
    {
        // Only checks while the list is fully faded in, so releases during a fade are ignored.
        if (list.ViewGroup.alpha == 1 && Input.GetMouseButtonUp(0))
        {
            UIUtility.IsHitUI(transform, null, () =>
            {
                list.ViewGroup.DOFade(0f, 0.2f).OnComplete(() =>
                {
                    list.gameObject.SetActive(false);
                }).Play();
            });
        }
    }

    private void OnDestroy()
    {
        SelectAction -= SetContent;
    }
    private void DisplaList(GameObject go)
    {
        list.gameObject.SetActive(true);
        list.ViewGroup.DOFade(1f, 0.2f).Play();
    }
    private void HideList(GameObject go)
    {

        // The toggle that is on gets a white label and all the others get black.
        foreach (Toggle item in toggleList)
        {
            if (item.isOn)
            {
                item.transform.Find("Label").GetComponent<Text>().color = Color.white;
            }
            else
            {
                item.transform.Find("Label").GetComponent<Text>().color = Color.black;
            }
        }
        if (SelectAction != null)
        {
            SelectAction(go.transform.Find("Label").GetComponent<Text>().text);
        }
        list.ViewGroup.DOFade(0f, 0.2f).OnComplete(() => { list.gameObject.SetActive(false); }).Play();

        Debug.Log("选中的城市");
    }
    public void SetContent(string str)
    {
        buttonView.TextContent = str;
        ConfigHelper.SetConfigValue("LocationAddress", str);
    }
    private void SelectCity(GameObject go)
    {
        Debug.Log("选择城市");

        // The clicked letter's text is the key matched against City.Initials.
        string key = go.GetComponent<Text>().text;

        ChangeCitys(FilterCity(key));
    }
    private void ChangeCitys(List<City> citys)
    {
        toggleList = new List<Toggle>();

        // Resets the layout chain so the first new toggle starts a new row.
        foreach (Transform item in content)
        {
            lastRect = null;
            Destroy(item.gameObject);
        }
        if (citys != null)
        {
            if (citys.Count == 0)
            {
                // An empty result restores the background's original size.
                cityBg.sizeDelta = startCitySize;
            }
            int count = citys.Count;
            for (int i = 0; i < Length; i++)
            {
                if (i < count)
                {
                    CreateToggle(citys[i]);
                }
            }
        }
    }
    private void CreateToggle(City city)
    {
        Toggle citysItem = Instantiate(cityItem, content);

        toggleList.Add(citysItem);

        // Assigns rather than adds, so each toggle has HideList as its only click handler.
        UIClickListener.Get(citysItem.gameObject).ClickHandler = HideList;
        Text text = citysItem.transform.Find("Label").GetComponent<Text>();
        text.text = city.Name;
        RectTransform rect = citysItem.GetComponent<RectTransform>();
        // Each toggle is as wide as its label's preferred text width.
        rect.sizeDelta = new Vector2(text.preferredWidth, rect.sizeDelta.y);
        if (lastRect == null)
        {
            rect.anchoredPosition = new Vector2(0, -cellHeight);
            lastRect = rect;
        }
        else
        {
            // Flow layout: the next toggle sits cellWidth past the previous one. For example, a
            // previous toggle at x 0 with width 60 puts the next one at x 135. If x plus its width
            // passes the content width, it wraps to x 0, one row height plus cellHeight lower.
            float x = lastRect.anchoredPosition.x + lastRect.rect.width + cellWidth;
            float y = lastRect.anchoredPosition.y;

            if (x + text.preferredWidth > content.rect.width)
            {
                x = 0f;
                y = lastRect.anchoredPosition.y - lastRect.rect.height - cellHeight;
            }
            rect.anchoredPosition = new Vector2(x, y);
            lastRect = rect;
            Debug.Log(y + "---------");
            // Grows the background to the lowest row's depth plus the gap and the text height. The
            // first toggle does not reach this line.
            cityBg.sizeDelta = new Vector2(cityBg.sizeDelta.x, Mathf.Abs(y) + cellHeight + text.preferredHeight);
        }

    }

    private List<City> FilterCity(string initials)
    {
        // Exact match on Initials; a letter with no cities gives an empty list.
        return citys.FindAll(c => c.Initials == initials);
    }
}
