/*
 * Lists the user's brands. Each enable clears the grid and requests the personal brand list,
 * building one row per brand with its logo, name and status text, and mapping its remove button to
 * the brand id. Removing a brand asks for confirmation, calls the remove API and, on OK, deletes
 * the row and re-lays out. AdjustView sizes the grid and content from the row count and moves the
 * apply button. The apply button opens the brand apply view and hides this one.
 */
using UnityEngine;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;

public class BrandManagerView : PersonalNextView
{
    public UnityEngine.UI.GridLayoutGroup grid;
    public ScrollRect scrollRect;
    public Button applyButton;
    public GameObject content;
    /// <summary>
    /// Keyed by each row's RemoveButton object and read when that button is clicked.
    /// </summary>
    private Dictionary<GameObject, int> brandDictionary = new Dictionary<GameObject, int>();

    protected override void WhenAwake()
    {
        base.WhenAwake();
        UIClickListener.Get(applyButton.gameObject).ClickHandler = OnApplyButtonClick;
    }

    void OnEnable()
    {
        // Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
        // and every old row is visited.
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            Destroy(grid.transform.GetChild(i).gameObject);
        }
        ShowBrandList();
    }

    private void OnApplyButtonClick(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.BrandApplyView, () => Singleton<UIManager>.Instance.HideUI(UIType.BrandManagerView));
    }

    private void OnRemoveButtonClick(GameObject go)
    {
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Sure_Remove, MessageInfoStr.Sure, MessageInfoStr.Cancel, null,
            () =>
                {
                    // The remove request is sent only from the message box's confirm action.
                    APIHelper.RemoveBrand(brandDictionary[go], (result, status) =>
                        {
                            if (status == HTTPStatus.OK)
                            {
                                // DestroyImmediate removes the row from the grid at once, so the
                                // AdjustView call that follows counts the remaining rows
                                // correctly.
                                DestroyImmediate(go.transform.parent.gameObject);
                                AdjustView();
                            }
                        }); 
                });
    }

    /// <summary>
    /// 给后台发请求，获得品牌列表
    /// </summary>
    private void ShowBrandList()
    {
        APIHelper.GetPersonalBrandDetails((result, status) =>
        {
            APIHelper.DoWaiting();
            if (status == HTTPStatus.OK)
            {
                for (int i = 0; i < result.Count; i++)
                {
                    GameObject newItem = Instantiate(Resources.Load("UI/Prefabs/BrandSingleItem")) as GameObject;
                    Transform prefab = newItem.transform;
                    prefab.SetParent(grid.transform, false);
                    MJTextureLoader texLoader = new MJTextureLoader();
                    RawImage logoRawImage = prefab.Find("Logo").GetComponent<RawImage>();
                    // The loader's indexer takes the full picture URL, built from the configured
                    // picture path plus the logo, and a callback that assigns the texture again
                    // when it arrives.
                    logoRawImage.texture  = texLoader[ConfigHelper.WebConfig.PicturePath + result[i].Logo, (tex) => logoRawImage.texture = tex];
                    prefab.Find("BrandName").GetComponent<Text>().text = result[i].Name.ToString();
                    prefab.Find("Status").GetComponent<Text>().text = ConvertIDIntoStatus(result[i].Status);
                    // Dictionary.Add throws on a duplicate key. Each row's button is a newly
                    // instantiated object, so its key is new.
                    brandDictionary.Add(prefab.Find("RemoveButton").gameObject, result[i].Id);
                    UIClickListener.Get(prefab.Find("RemoveButton").gameObject).ClickHandler = OnRemoveButtonClick;
                }
                AdjustView();
            }
        });
    }

    public void AdjustView()
    {
        // Rows are 170 high and the width is fixed at 1868. With 5 rows, the grid and content are
        // 850 high, scrolling is off and the apply button sits at -(194+170) = -364. With 0–3 rows
        // it sits at -194. With 7 or more rows, scrolling is enabled and the button stays at -619.
        int childCount = grid.transform.childCount;
        float childHeight = 170;
        grid.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(1868, childCount * childHeight);
        if (grid.transform.childCount >= 1)
        {
            // Hides the first row's top separator line.
            grid.transform.GetChild(0).Find("TopLine").gameObject.SetActive(false);
        }
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(1868, childHeight * childCount);
        if (grid.transform.childCount >= 7)
        {
            scrollRect.enabled = true;
        }
        else
        {
            scrollRect.enabled = false;
        }
        if (grid.transform.childCount <= 3)
        {
            applyButton.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -194, 0);
        }
        else if (grid.transform.childCount >= 4 && grid.transform.childCount <= 6)
        {
            applyButton.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -(194 + childHeight), 0);
        }
        else
        {
            applyButton.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -619, 0);
        }

    }

    /// <summary>
    /// Maps status codes 1, 2 and 3 to fixed display labels. Any other code yields an empty string.
    /// </summary>
    private string ConvertIDIntoStatus(int status)
    {
        string result = string.Empty;
        switch (status)
        {
            case 1:
                result = "审核中";
                break;
            case 2:
                result = "审核不通过";
                break;
            case 3:
                result = "正常";
                break;
        }
        return result;
    }
}
