/*
 * Builds a two-level picker, provinces then cities, from a JSON file loaded at wake and
 * deserialized by JsonUtility into the Provinces, Province and NewCity classes below. WhenAwake
 * finds the child objects, hides the two item templates, and fills the first panel ("List") with
 * one cloned toggle per province. Clicking a province rebuilds the second panel ("TwoList") with
 * that province's cities. Clicking a city closes both panels, shows the city name on the main
 * toggle and reports its Id and name through selectObjAction. Both panels fade in and out
 * together, driven by the main toggle, by a city click or by a mouse release in Update.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 二级下拉菜单
/// </summary>
public class DoubleDropBox : ViewPresenter
{
    /// <summary>
    /// Called by TwoToggleClick with int.Parse of the city Id and the city name; null means nobody
    /// is notified.
    /// </summary>
    public System.Action<int, string> selectObjAction;

    /// <summary>
    /// Resources path without extension; the asset must be a TextAsset whose JSON has a top-level
    /// "provinces" array.
    /// </summary>
    private string jsonPath = "Configs/Provinces";
    private TextAsset configInfo;

    private Provinces provinces;

    private Toggle mainToggle;
    private ViewPresenter list;
    private ViewPresenter twoList;

    /// <summary>
    /// Holds the name of the last clicked city and is read by GetSelectCitys; it stays empty until
    /// a city is clicked.
    /// </summary>
    private string selectCity = string.Empty;

    /// <summary>
    /// Panel width taken once at wake; FillItem and FillTwoItem wrap to a new row before an item's
    /// right edge passes gridWidth - padding_Right.
    /// </summary>
    private float gridWidth;
    private float toggleHeight;
    private Toggle itemToggle;
    private Toggle twoItemToggle;

    private Text mainToggleText;
    private Image dropIcon;
    public Color layoutNormalColor = new Color(128f / 255, 128f / 255, 128f / 255);
    public Color layoutSelectColor = new Color(0f, 64f / 255, 1f);
    public Color textNormalColor = new Color(128f / 255, 128f / 255, 128f / 255);
    public Color textSelectColor = new Color(35f / 255, 100f / 255, 1f);
    public Color checkmarkColor = new Color(35f / 255, 100f / 255, 1f, 25f / 255);
    public float padding_Top = 50;
    public float padding_Bottom = 50;
    public float padding_Left = 30;
    public float padding_Right = 30;
    public float space = 20f;
    private Image checkmark;

    /// <summary>
    /// Province name to its first-level toggle; filled once by FillItem and never cleared.
    /// </summary>
    private Dictionary<string, Toggle> cityDict = new Dictionary<string, Toggle>();
    /// <summary>
    /// Province name to its list of city names, so FindEqualCity can find a city's province without
    /// the toggles.
    /// </summary>
    private Dictionary<string, List<string>> cityListDict = new Dictionary<string, List<string>>();

    /// <summary>
    /// City name to its toggle for the province shown now; FillTwoItem replaces it on every
    /// rebuild.
    /// </summary>
    private Dictionary<string, Toggle> twoCityDict = new Dictionary<string, Toggle>();

    /// <summary>
    /// Second-level toggles only, kept so FillTwoItem can destroy the previous province's cities.
    /// </summary>
    private List<Toggle> toggleList;

    public override void Show(Action callback = null)
    {
        base.Show(callback);
    }

    public void SetMainToggleText(string name)
    {
        mainToggleText.text = name;
    }

    void Update()
    {
        // Alpha is exactly 1 only after the fade-in has finished, so mouse releases during the
        // fade are ignored; the callback handed to UIUtility.IsHitUI fades out both panels and
        // turns the main toggle off.
        if (list.ViewGroup.alpha == 1.0f && Input.GetMouseButtonUp(0))
        {
            UIUtility.IsHitUI(transform, null, () =>
            {
                list.ViewGroup.DOFade(0.0f, 0.2f).OnComplete(() =>
                {
                    list.gameObject.SetActive(false);
                }).Play();
                twoList.ViewGroup.DOFade(0.0f, 0.2f).OnComplete(() =>
                {
                    twoList.gameObject.SetActive(false);
                }).Play();
                mainToggle.isOn = false;
            });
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

        // The templates stay inactive under their panels and are cloned by Instantiate;
        // toggleHeight is read from the template so every item shares its height.
        itemToggle.gameObject.SetActive(false);
        toggleHeight = itemToggle.GetComponent<RectTransform>().sizeDelta.y;
        mainToggleText = mainToggle.transform.Find("Label").GetComponent<Text>();

        twoList = transform.Find("TwoList").GetComponent<ViewPresenter>();
        twoItemToggle = twoList.transform.Find("ItemToggle").GetComponent<Toggle>();
        twoItemToggle.gameObject.SetActive(false);
        twoList.gameObject.SetActive(false);
        twoList.ViewGroup.alpha = 0;

        dropIcon = mainToggle.transform.Find("Icon").GetComponent<Image>();

        mainToggle.onValueChanged.AddListener(MainToggleClick);
        list.gameObject.SetActive(false);
        list.ViewGroup.alpha = 0;

        // The JSON field names must match the public fields of Provinces, Province and NewCity for
        // JsonUtility to fill them.
        configInfo = Resources.Load<TextAsset>(jsonPath);//加载省份city配置文件

        provinces = JsonUtility.FromJson<Provinces>(configInfo.text);

        FillItem(provinces.provinces);

        base.WhenAwake();
    }

    /// <summary>
    /// Every province whose city list contains cityName is selected, and its toggle's OnClick runs
    /// ToggleClick, which rebuilds twoCityDict. Only after that does the ContainsKey check see that
    /// province's cities, so the order of the two steps matters.
    /// </summary>
    public void FindEqualCity(string cityName)
    {
        foreach(KeyValuePair<string,List<string>> pair in cityListDict)
        {
            if (pair.Value.Contains(cityName))
            {
                cityDict[pair.Key].isOn = true;
                UIClickListener.Get(cityDict[pair.Key].gameObject).OnClick();
                if (twoCityDict.ContainsKey(cityName))
                {
                    twoCityDict[cityName].isOn = true;
                    UIClickListener.Get(twoCityDict[cityName].gameObject).OnClick();
                    Debug.Log("深圳点击");
                }
            }
        }
    }
    //主按钮点击回调
    void MainToggleClick(bool arg0)
    {
        if (arg0)
        {
            dropIcon.color = layoutSelectColor;
            list.gameObject.SetActive(true);
            list.ViewGroup.DOFade(1.0f, 0.2f).Play();
            twoList.gameObject.SetActive(true);
            twoList.ViewGroup.DOFade(1.0f, 0.2f).Play();
        }
        else
        {
            dropIcon.color = layoutNormalColor;
            list.ViewGroup.DOFade(0.0f, 0.2f).OnComplete(() =>
            {
                list.gameObject.SetActive(false);
            }).Play();
            mainToggle.isOn = false;
            twoList.ViewGroup.DOFade(0.0f, 0.2f).OnComplete(() =>
            {
                twoList.gameObject.SetActive(false);
            }).Play();
        }
    }


    /// <summary>
    /// 初始化一级类型
    /// </summary>
    /// <param name="provinces">Provinces.</param>
    public void FillItem(List<Province> provinces)
    {
        RectTransform rectTransform = null;
        // Lays items left to right, each after the previous one's right edge plus space. Example
        // with gridWidth 400, padding 30/50, space 20, height 40, widths 100, 150, 120: x = 30,
        // 150, then 320, whose right edge 440 > 370 wraps it to (30, -110).
        for (int i = 0; i < provinces.Count; i++)
        {
            Toggle itemToggleTemp = Instantiate(itemToggle, this.list.transform);
            itemToggleTemp.gameObject.SetActive(true);
            Text top_Label = itemToggleTemp.transform.Find("Label").GetComponent<Text>();
            
            top_Label.text = provinces[i].Name;
            // Dictionary.Add throws on a repeated province name, so names in the config must be
            // unique.
            cityListDict.Add(provinces[i].Name, CreateCityList(provinces[i].Cities));
            cityDict.Add(provinces[i].Name, itemToggleTemp);

            itemToggleTemp.GetComponent<DoubleDropBoxItem>().province = provinces[i];

            UIClickListener.Get(itemToggleTemp.gameObject).ClickHandler = ToggleClick;
            RectTransform rt = itemToggleTemp.GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(top_Label.preferredWidth, toggleHeight);
            if (rectTransform == null)
            {
                rt.anchoredPosition = new Vector2(padding_Left, -padding_Top);
            }
            else
            {
                rt.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x + rectTransform.sizeDelta.x + space, rectTransform.anchoredPosition.y);
            }

            // The wrap is checked once, so an item wider than the usable width still sits alone on
            // its row past the right padding.
            if (rt.anchoredPosition.x + rt.sizeDelta.x > (gridWidth - padding_Right))
            {
                rt.anchoredPosition = new Vector2(padding_Left, rt.anchoredPosition.y - rt.sizeDelta.y - space);
            }
            rectTransform = rt;
        }
        // Height is the bottom edge of the last item plus padding_Bottom; in the example |-110 -
        // 40| + 50 = 200. It needs at least one province, because rectTransform stays null for an
        // empty list.
        list.GetComponent<RectTransform>().sizeDelta = new Vector2(list.GetComponent<RectTransform>().sizeDelta.x, Mathf.Abs(rectTransform.anchoredPosition.y - rectTransform.sizeDelta.y) + padding_Bottom);
        // Puts the city panel directly under the province panel, at the same x and at list.y minus
        // list height.
        twoList.GetComponent<RectTransform>().anchoredPosition = new Vector2(list.GetComponent<RectTransform>().anchoredPosition.x, list.GetComponent<RectTransform>().anchoredPosition.y - list.GetComponent<RectTransform>().sizeDelta.y);
    }


    private List<string> CreateCityList(List<NewCity> newCityList)
    {
        List<string> tempList = new List<string>();
        for(int i=0;i< newCityList.Count; i++)
        {
            tempList.Add(newCityList[i].Name);
        }
        return tempList;
    }

    public string GetSelectCitys()
    {
        return selectCity;
    }

    void NewClick(bool arg0)
    {
        Debug.Log("点击获取 2级的toggle");
    }


    void ToggleClick(GameObject obj)
    {
        Province province = obj.GetComponent<DoubleDropBoxItem>().province;
        FillTwoItem(province.Cities);
        Debug.Log("点击获取 2级的toggle");
    }


    public void FillTwoItem(List<NewCity> citys)
    {
        if (citys == null)
        {
            return;
        }
        // Old city toggles are destroyed and forgotten before the new ones are cloned, so the
        // panel holds only the clicked province's cities.
        for(int i = 0; i < toggleList.Count; i++)//进行清空操作
        {
            Destroy(toggleList[i].gameObject);
        }
        toggleList.Clear();
        twoCityDict = new Dictionary<string, Toggle>();
        RectTransform rectTransform = null;
        for (int i = 0; i < citys.Count; i++)
        {
            Toggle itemToggleTemp = Instantiate(twoItemToggle, this.twoList.transform);
            itemToggleTemp.gameObject.SetActive(true);
            Text top_Label = itemToggleTemp.transform.Find("Label").GetComponent<Text>();
            
            
            top_Label.text = citys[i].Name;
            itemToggleTemp.GetComponent<DoubleSecDropBoxItem1>().newCity = citys[i];

            toggleList.Add(itemToggleTemp);

            UIClickListener.Get(itemToggleTemp.gameObject).ClickHandler = TwoToggleClick;

            // Throws on two cities with the same name in one province.
            twoCityDict.Add(citys[i].Name, itemToggleTemp);
            RectTransform rt = itemToggleTemp.GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(top_Label.preferredWidth, toggleHeight);
            if (rectTransform == null)
            {
                rt.anchoredPosition = new Vector2(padding_Left, -padding_Top);
            }
            else
            {
                rt.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x + rectTransform.sizeDelta.x + space, rectTransform.anchoredPosition.y);
            }

            if (rt.anchoredPosition.x + rt.sizeDelta.x > (gridWidth - padding_Right))
            {
                rt.anchoredPosition = new Vector2(padding_Left, rt.anchoredPosition.y - rt.sizeDelta.y - space);
            }
            rectTransform = rt;
        }
        // Same sizing as FillItem; an empty but non-null city list leaves rectTransform null at
        // this point.
        twoList.GetComponent<RectTransform>().sizeDelta = new Vector2(twoList.GetComponent<RectTransform>().sizeDelta.x, Mathf.Abs(rectTransform.anchoredPosition.y - rectTransform.sizeDelta.y) + padding_Bottom);
        // Repeated after each rebuild so the city panel stays under the province panel.
        twoList.GetComponent<RectTransform>().anchoredPosition = new Vector2(list.GetComponent<RectTransform>().anchoredPosition.x, list.GetComponent<RectTransform>().anchoredPosition.y - list.GetComponent<RectTransform>().sizeDelta.y);

    }

    void TwoToggleClick(GameObject obj)
    {
        list.ViewGroup.DOFade(0.0f, 0.2f).OnComplete(() =>
        {
            list.gameObject.SetActive(false);
        }).Play();
        twoList.ViewGroup.DOFade(0.0f, 0.2f).OnComplete(() =>
        {
            twoList.gameObject.SetActive(false);
        }).Play();
        mainToggle.isOn = false;
        

        NewCity city = obj.GetComponent<DoubleSecDropBoxItem1>().newCity;
        selectCity = city.Name;
        // An empty Id is replaced by "-1" on the NewCity object itself, which is also the object
        // inside provinces, so the change lasts. Any other Id must parse as an int or int.Parse
        // throws.
        if (city.Id == string.Empty)
        {
            city.Id = "-1";
        }
        SetMainToggleText(selectCity);

        if (selectObjAction != null)
        {
            selectObjAction(int.Parse(city.Id), city.Name);
        }
    }
}

/// <summary>
/// Attached to each province toggle so ToggleClick can get the Province back from the clicked
/// object.
/// </summary>
public class DoubleDropBoxItem : MonoBehaviour
{
    public Province province;    
}

public class DoubleSecDropBoxItem1 : MonoBehaviour
{
    public NewCity newCity;
}

/// <summary>
/// [Serializable] and public fields are what let JsonUtility fill NewCity, Province and Provinces.
/// </summary>
[Serializable]
public class NewCity
{
    public string Id;
    public string Name;
}
[Serializable]
public class Province
{
    public string Id;
    public string Name;
    public List<NewCity> Cities;
}

[Serializable]
public class Provinces
{
    public List<Province> provinces;
}
