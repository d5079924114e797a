/*
 * Drives a search screen where the user picks a city and types an estate name, and gets back
 * matching estate names. SearchController wires the SearchView widgets to a SearchModel. Each
 * typing change or click on the field calls SearchModel.EstateValueChange, which fetches estates
 * for the current city and passes their names through EstateCallback to FillLabel. Finishing an
 * edit with text that exactly matches one of those names selects that estate and opens the estates
 * view. AdjustStartPos keeps the estate input just right of the city button whenever a city is
 * picked.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class AdjustStartPos : MonoBehaviour
{
    public RectTransform city;
    public RectTransform search;//房屋输入框只需要调整位置

    public SelectAreaBtn btn;

    private void Start()
    {
        btn = city.GetComponent<SelectAreaBtn>();
        btn.SelectAction += AdjustPos;
    }

    private void Destroy()
    {
        btn.SelectAction -= AdjustPos;
    }

    private void AdjustPos(string s)
    {
        // Example: city at x 100 with width 200 puts the search field at x 300, keeping its own y.
        search.anchoredPosition = new Vector2(city.anchoredPosition.x + city.sizeDelta.x, search.anchoredPosition.y);
    }
}

public class SearchController : UIController
{
    private SearchModel model;

    public SearchController() : base(UIType.SearchView, UILayer.Forward, UIDepth.Forward)
    {
    }

    protected override void SetView()
    {
        if (view != null)
        {
            model = new SearchModel();

            model.EstateCallback = FillLabel;

            (view as SearchView).back.AddClickListener(Back);

            // The main-close button is only shown when a plan is loaded.
            if (HousePlanHelper.PlanInfo == null)
            {
                (view as SearchView).mainclose.gameObject.SetActive(false);
            }
            else
            {
                (view as SearchView).mainclose.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            }

            (view as SearchView).find.button.onClick.AddListener(GoFind);
            (view as SearchView).draw.button.onClick.AddListener(GoDraw);
            (view as SearchView).upload.button.onClick.AddListener(UpLoad);

            //城市按钮
            (view as SearchView).city.GetComponent<SelectAreaBtn>().SelectAction += (view as SearchView).city.GetComponent<SelectAreaBtn>().SetContent;
            (view as SearchView).city.GetComponent<SelectAreaBtn>().SelectAction += model.SetCity;

            (view as SearchView).search.inputField.onValueChanged.AddListener(model.EstateValueChange);
            //点击输入框时 展开列表
            (view as SearchView).search.GetComponent<InputFieldEx>().SelectAction += OnEndEdit;
            (view as SearchView).search.inputField.onEndEdit.AddListener(OnEndEdit);
            //Add Select Events
            UIClickListener.Get((view as SearchView).search.inputField.gameObject).ClickHandler += (GameObject gameObject) =>
            {
                if ((view as SearchView).search.GetComponentInChildren<InputField>().text == string.Empty)
                {
                    model.EstateValueChange(string.Empty);
                }
                else
                {
                    GameObject go = (view as SearchView).search.gameObject.transform.Find("List").gameObject;

                    if (!go.activeSelf)
                    {
                        go.SetActive(true);;
                        go.GetComponent<CanvasGroup>().alpha = 1;
                    }

                    model.EstateValueChange((view as SearchView).search.GetComponentInChildren<InputField>().text);
                }
            };

            (view as SearchView).city.GetComponent<SelectAreaBtn>().SelectAction.Invoke("厦门");
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            // Drops the FillLabel delegate first, so an estate request still pending when the view
            // closes no longer writes into it.
            model.EstateCallback -= FillLabel;

            (view as SearchView).back.RemoveClickListener(Back);

            (view as SearchView).find.button.onClick.RemoveListener(GoFind);

            (view as SearchView).draw.button.onClick.RemoveListener(GoDraw);

            (view as SearchView).upload.button.onClick.RemoveListener(UpLoad);

            (view as SearchView).city.GetComponent<SelectAreaBtn>().SelectAction -= model.SetCity;

            (view as SearchView).search.GetComponent<InputFieldEx>().SelectAction -= OnEndEdit;
            (view as SearchView).search.inputField.onEndEdit.RemoveListener(OnEndEdit);
            (view as SearchView).search.inputField.onValueChanged.RemoveListener(model.EstateValueChange);

            base.DestroyView(callback);
        }
    }

    #region Object Event

    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }

    private void FillLabel(string[] names)
    {
        (view as SearchView).search.GetComponent<InputFieldEx>().FillLabel(names);
    }

    private void GoFind()
    {
        DestroyView();
        // The text typed into the estate field is passed to the find-design view as its argument.
        Singleton<UIManager>.Instance.ShowUI(UIType.FindDesignView, null, (view as SearchView).search.TextContent);
    }

    private void GoDraw()
    {
        // A new plan is created only when the capacity check passes; otherwise the click does
        // nothing here.
        if (Singleton<MainModel>.Instance.CheckCapacity())
        {
            GlobalFunc.NewPlan();
        }
    }

    private void UpLoad()
    {
        TakePic.isNewDesign = true;

        EventDispatcher.TriggerEvent(MyEventType.UploadButton);
    }

    private void OnEndEdit(string s)
    {
        // Only exact matches against the latest fetched names count; with no match, or no names
        // yet, nothing is selected or opened, and only the first equal name is used.
        if (model.estateNames.Length > 0)
        {//遍历匹配的小区数组 确定当前小区
            foreach (var item in model.estateNames)
            {
                if (s == item)
                {
                    model.SetCurEstate(s);
                    Singleton<UIManager>.Instance.ShowUI(UIType.EstatesView, null, model.curEstate);
                    break;
                }
            }
        }
    }

    #endregion Object Event
}

/// <summary>
/// Holds the selected city, estate and house layout, together with the latest estate and layout
/// lists fetched for the search screen.
/// </summary>
public class SearchModel
{
    #region Data

    public City curCity { get; private set; }

    public Estate curEstate { get; private set; }
    public string[] estateNames;
    public Action<string[]> EstateCallback;

    public SimpleHouseLayout curHouseLayout { get; private set; }

    public Action<string[]> HouseLayoutCallback;

    private List<Estate> estate;
    private List<SimpleHouseLayout> houseLayouts;

    #endregion Data

    public SearchModel()
    {
        // Placeholders with Id -1 let curCity.Id and curEstate.Id be read before anything is
        // selected.
        curCity = new City { Id = -1 };
        curEstate = new Estate { Id = -1 };
        curHouseLayout = new SimpleHouseLayout { Id = -1 };
        estate = new List<Estate>();
        houseLayouts = new List<SimpleHouseLayout>();
        estateNames = new string[0];
    }

    /// <summary>
    /// Sets the city, then looks up the estate by name within it and, after that request succeeds,
    /// the layout within that estate. An empty estate or layout name stops the chain at that step.
    /// </summary>
    public void AllSet(string cityName, string estateName, string layoutName)
    {
        SetCity(cityName);
        if (string.IsNullOrEmpty(estateName)) return;

        APIHelper.GetEstates(curCity.Id, estateName, 1, 6, (estates, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                estate = estates.Items;
                estateNames = new string[estate.Count];
                for (int i = 0; i < estate.Count; i++)
                {
                    estateNames[i] = estate[i].Name;
                }
                SetCurEstate(estateName);

                if (string.IsNullOrEmpty(layoutName)) return;
                APIHelper.GetSimpleHouseLayouts(curEstate.Id, layoutName, (list, s) =>
                {
                    if (s == HTTPStatus.Success)
                    {
                        houseLayouts = list;
                        string[] layoutNames = new string[list.Count];
                        for (int i = 0; i < list.Count; i++)
                        {
                            layoutNames[i] = list[i].Name;
                        }

                        SetCurHouseLayout(layoutName);
                    }
                });
            }
        });
    }

    public void SetCity(string name)
    {
        // A repeat of the current name is ignored; a name not found in ConfigHelper.Citys leaves
        // the current city unchanged.
        if (curCity.Name == name) return;

        //根据用户Input的城市名字 去获取该城市的数据
        var tmp = ConfigHelper.Citys.Find(c => c.Name == name);
        if (tmp != null) curCity = tmp;
    }

    /// <summary>
    /// Searches only the estate list from the most recent successful GetEstates response, so it
    /// must follow one of those requests.
    /// </summary>
    public void SetCurEstate(string name)
    {
        //根据用户Input的小区名字 获取小区数据
        var tmp = estate.Find(e => e.Name == name);

        if (tmp != null)
        {
            curEstate = tmp;
        }
    }

    public void SetCurHouseLayout(string name)
    {
        var tmp = houseLayouts.Find(h => h.Name == name);
        if (tmp != null) curHouseLayout = tmp;
    }

    /// <summary>
    /// Each successful response replaces estate and estateNames as a whole, so when requests
    /// overlap the last response to arrive decides the list that OnEndEdit matches against.
    /// </summary>
    public void EstateValueChange(string str)
    {
        //根据当前输入的小区名字 接收匹配小区数据
        APIHelper.GetEstates(curCity.Id, str, 1, 6, (estates, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                estate = estates.Items;
                estateNames = new string[estate.Count];

                for (int i = 0; i < estate.Count; i++)
                {
                    estateNames[i] = estate[i].Name;
                }

                if (estateNames != null)
                    EstateCallback?.Invoke(estateNames);
            }
        });
    }

    /// <summary>
    /// Works like EstateValueChange but for layouts of the current estate, reporting names through
    /// HouseLayoutCallback.
    /// </summary>
    public void HouseLayoutValueChange(string str)
    {
        APIHelper.GetSimpleHouseLayouts(curEstate.Id, str, (list, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                houseLayouts = list;
                string[] layoutNames = new string[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    layoutNames[i] = list[i].Name;
                }

                if (layoutNames != null)
                    HouseLayoutCallback(layoutNames);
            }
        });
    }
}
