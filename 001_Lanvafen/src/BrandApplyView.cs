/*
 * Form for applying to join a brand. The user first picks a second-level category from a popup
 * built from the category config, then types a brand name; each edit queries the public brands and
 * fills up to five result labels. Apply sends the chosen brand's id. selectedLevelID gates the
 * search, and selectedBrandID is cleared on every edit and set only by clicking a result.
 * isClickResultItem suppresses the search that writing the chosen name into the input would
 * otherwise trigger.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using DG.Tweening;

public class BrandApplyView : PersonalNextView
{
    public GameObject addCategoryButton;
    public GameObject brandApplyButton;
    public GameObject createBrandButton;
    public Text categoryText;
    public InputField brandInput;
    public GameObject searchList;
    /// <summary>
    /// A value of -1 means no category is chosen, and searches are skipped until a second-level
    /// button sets it.
    /// </summary>
    private int selectedLevelID = -1;
    /// <summary>
    /// A value of -1 means no brand is chosen. Every input edit resets it, and a result click sets
    /// it from resultListDic.
    /// </summary>
    private int selectedBrandID = -1;
    private Text[] labels;
    /// <summary>
    /// Maps each second-level button to its category id. It is cleared each time the popup is
    /// rebuilt.
    /// </summary>
    private Dictionary<GameObject, int> secondLevelDic = new Dictionary<GameObject, int>();
    /// <summary>
    /// Maps each visible result label to the brand id of the current search result.
    /// </summary>
    private Dictionary<GameObject, int> resultListDic = new Dictionary<GameObject, int>();
    private bool isClickResultItem;

    protected override void WhenAwake()
    {
        base.WhenAwake();
        UIClickListener.Get(addCategoryButton).ClickHandler = OnSelectedCategoryButtonClick;
        UIClickListener.Get(brandApplyButton).ClickHandler = OnBrandApplyButtonClick;
        UIClickListener.Get(createBrandButton).ClickHandler = OnCreateBrandButtonClick;
        brandInput.onValueChanged.AddListener(OnInputValueChanged);
        // Result filling indexes labels 0 through 4, so searchList needs at least five Text
        // children.
        labels = searchList.GetComponentsInChildren<Text>();
        for (int i = 0; i < labels.Length; i++)
        {
            UIClickListener.Get(labels[i].gameObject).ClickHandler += OnLabelClick;
        }
        searchList.gameObject.SetActive(false);
    }

    void Update()
    {
        if (searchList.activeSelf && Input.GetMouseButton(0))
        {
            // This is checked every frame while the left button is held. The callback passed as
            // IsHitUI's third argument hides the list.
            UIUtility.IsHitUI(searchList.transform.Find("Backgroud"), null, () => { searchList.SetActive(false); });
        }
    }

    private void OnCreateBrandButtonClick(GameObject go)
    {
        // The create-brand view is shown first, and this view is hidden in its completion
        // callback.
        Singleton<UIManager>.Instance.ShowUI(UIType.CreateBrandView, () => Singleton<UIManager>.Instance.HideUI(UIType.BrandApplyView));
    }

    private void OnBrandApplyButtonClick(GameObject go)
    {
        // BackUI runs only on an OK status; any other status leaves the form open.
        APIHelper.ApplyForBrand(selectedBrandID, (result, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                Singleton<UIManager>.Instance.BackUI();
            }
        });
    }

    private void OnLabelClick(GameObject go)
    {
        // This matches the placeholder text that the empty-result branch writes into labels[0].
        // That entry has no id mapped, so it only closes the list.
        if (go.GetComponent<Text>().text == "无")
        {
            searchList.SetActive(false);
            return;
        }
        // The flag is set before the text assignment, because setting brandInput.text fires
        // OnInputValueChanged. That handler sees the flag, hides the list, clears the flag and
        // skips the search.
        isClickResultItem = true;
        brandInput.text = go.GetComponent<Text>().text;
        // This must come after the text assignment, since OnInputValueChanged has just reset
        // selectedBrandID to -1.
        selectedBrandID = resultListDic[go];
        searchList.SetActive(false);
    }

    private void OnSelectedCategoryButtonClick(GameObject go)
    {
        // Each click instantiates a fresh popup under this view. It is destroyed by its Close
        // button or after a second-level pick.
        GameObject brandSelectView = Instantiate(Resources.Load("UI/Prefabs/BrandSelectView")) as GameObject;
        UIClickListener.Get(brandSelectView.transform.Find("Close").gameObject).ClickHandler = OnCloseBrandSelectView;
        brandSelectView.transform.SetParent(gameObject.transform, false);

        secondLevelDic.Clear();
        for (int i = 0; i < ConfigHelper.Category.Categorys.Count; i++)
        {
            // Buttons are laid out left to right from 199.5. Each is 58 + 31·len wide, and its
            // anchor sits 26 plus half its width past the running edge. The halving is integer
            // division. For len 2, the button is 120 wide with itemWidth 60, is anchored at 285.5,
            // and the edge moves to 345.5. For len 1, 89/2 gives 44.
            float width = 199.5f;
            GameObject prefab = Instantiate(Resources.Load("UI/Prefabs/BrandSelectSingleItem")) as GameObject;
            prefab.transform.SetParent(brandSelectView.transform.Find("BrandSelectView/Grid"), false);
            prefab.transform.Find("FirstLevelButton/Text").GetComponent<Text>().text = ConfigHelper.Category.Categorys[i].Name;
            for (int j = 0; j < ConfigHelper.Category.Categorys[i].SecondLevels.Count; j++)
            {
                GameObject item = Instantiate(Resources.Load("UI/Prefabs/SecondLevelButton")) as GameObject;
                item.GetComponentInChildren<Text>().text = ConfigHelper.Category.Categorys[i].SecondLevels[j].Name;
                secondLevelDic.Add(item, ConfigHelper.Category.Categorys[i].SecondLevels[j].Id);
                item.transform.SetParent(prefab.transform, false);
                int len = ConfigHelper.Category.Categorys[i].SecondLevels[j].Name.Length;
                float itemWidth = (58 + len * 31) / 2;
                width += 26 + itemWidth;
                item.GetComponent<RectTransform>().anchoredPosition = new Vector2(width, 0);
                width += itemWidth;
                item.GetComponent<RectTransform>().sizeDelta = new Vector2(58 + len * 31, 58);
                item.GetComponent<ToggleButton>().ClickAction = OnSecondTagButtonClick;
            }
        }
        var toggleBtnList = brandSelectView.GetComponentsInChildren<ToggleButton>();
        MyToggleGroup group = new MyToggleGroup(toggleBtnList);
    }

    private void OnSecondTagButtonClick(GameObject go)
    {
        // Records the category id and shows "first-level name - second-level name" in
        // categoryText.
        selectedLevelID = secondLevelDic[go];
        categoryText.text = go.transform.parent.Find("FirstLevelButton").GetComponentInChildren<Text>().text + " - " + go.GetComponentInChildren<Text>().text;
        Transform brandSelectView = go.GetComponentInParent<BrandSelectView>().transform;
        // Raycasts are disabled so the popup can't be clicked again during its 0.3 s fade, before
        // it is destroyed.
        brandSelectView.GetComponent<CanvasGroup>().blocksRaycasts = false;

        brandSelectView.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() => Destroy(go.GetComponentInParent<BrandSelectView>().gameObject)).Play();

    }

    private void OnCloseBrandSelectView(GameObject go)
    {
        Destroy(go.GetComponentInParent<BrandSelectView>().gameObject);
    }


    private void OnInputValueChanged(string s)
    {
        // Any edit invalidates an earlier brand pick, even before the category check.
        selectedBrandID = -1;
        if (selectedLevelID == -1)
        {
            return;
        }
        if (isClickResultItem)
        {
            searchList.SetActive(false);
            isClickResultItem = false;
            return;
        }
        if (brandInput.text == string.Empty)
        {
            searchList.SetActive(false);
            return;
        }
        // The list is shown for any response status but filled only on OK. The empty-text check
        // repeats because the input may have been cleared while the request was pending.
        APIHelper.GetPublicBrands(brandInput.text, (result, status) =>
        {
            searchList.SetActive(true);
            if (status == HTTPStatus.OK)
            {
                if (brandInput.text == string.Empty)
                {
                    searchList.SetActive(false);
                    return;
                }

                // At most five results are shown. With five or more, exactly the first five fill
                // labels 0–4.
                if (result.Count >= 5)
                {
                    resultListDic.Clear();
                    for (int i = 0; i < 5; i++)
                    {
                        labels[i].gameObject.SetActive(true);
                        labels[i].text = result[i].Name;
                        resultListDic.Add(labels[i].gameObject, result[i].Id);
                    }
                }
                else
                {
                    if (result.Count > 0)
                    {
                        resultListDic.Clear();
                        for (int i = 0; i < result.Count; i++)
                        {
                            labels[i].gameObject.SetActive(true);
                            labels[i].text = result[i].Name;
                            resultListDic.Add(labels[i].gameObject, result[i].Id);
                        }
                        // Unused labels are hidden. For example, 3 results fill labels 0–2 and
                        // hide labels 3 and 4.
                        for (int i = result.Count; i < 5; i++)
                        {
                            labels[i].gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        // labels[0] shows the placeholder that OnLabelClick treats as close-only,
                        // and labels 1–4 are hidden.
                        labels[0].text = "无";
                        for (int i = 1; i < 5; i++)
                        {
                            labels[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
        });
    }
}
