/*
 * One dropdown in a design-list filter bar, configured by its GameObject name. DesignStyle lists
 * styles from ConfigHelper.Category, TimeSort offers a single modified-time entry, and OpenHide
 * lists plan access levels from ConfigHelper.WebConfig. The three filter values live in static
 * fields shared by every dropdown, so picking an entry in one calls ChangeList with all three
 * current values. WhenAwake finds the child objects, wires the header and the All entry, then
 * builds the entries.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class NewSelect : ViewPresenter
{
    public GameObject backPanelText;

    public GameObject textGroup;

    public TextView backText;

    public string selectName;

    public GameObject normalText;

    public TextView upText;

    public TextView allText;

    /// <summary>
    /// Entries that AddClick wires; the first entry doubles as a caption that later picks
    /// overwrite.
    /// </summary>
    public List<TextView> list = new List<TextView>();


    public System.Action<int> DesignStyle;

    public System.Action<List<HousePlanInfo>> TimeSort;
    public System.Action<int> OpenHide;

    /// <summary>
    /// Called with the style id, the sort flag and the access-level id; for style and access picks,
    /// its returned plans are copied into housePlanList.
    /// </summary>
    public System.Func<int, bool, int, List<HousePlanInfo>> ChangeList;

    /// <summary>
    /// Static, so the last filtered result is shared across all dropdowns.
    /// </summary>
    public static List<HousePlanInfo> housePlanList = new List<HousePlanInfo>();

    public static bool isSort = false;

    /// <summary>
    /// Zero is the value the All entry restores, for both ids.
    /// </summary>
    public static int designStyleId = 0;

    public static int openHideId = 0;

    protected override void WhenAwake()
    {

        // SeletCell switches on this name, so it is read before the entries are built.
        selectName = transform.name;

        backPanelText = transform.Find("BackPanelText").gameObject;
        textGroup = transform.Find("TextGroup").gameObject;

        backText = backPanelText.GetComponentInChildren<TextView>();
        backText.AddClickListener((go) =>
        {
            textGroup.SetActive(true);
        });

        normalText = transform.Find("NormalText").gameObject;
        upText = transform.Find("TextGroup/UpText").GetComponent<TextView>();
        allText = transform.Find("TextGroup/AllText").GetComponent<TextView>();

        upText.AddClickListener((go) =>
        {
            textGroup.SetActive(false);
        });

        // The All entry clears only this dropdown's own filter (the style id to 0, isSort to
        // false, or the access id to 0). It reruns ChangeList with the other two unchanged and
        // puts the default caption back on the header.
        allText.AddClickListener((go) =>
        {
            upText.TextContent = allText.TextContent;
            if (transform.name == "DesignStyle")
            {
                designStyleId = 0;
                if (ChangeList != null)
                {
                    ChangeList(designStyleId, isSort, openHideId);
                }
                backText.TextContent = "设计风格";
            }
            else if (transform.name == "TimeSort")
            {
                // Here isSort is reset only when a ChangeList handler is set.
                if (ChangeList != null)
                {
                    isSort = false;
                    ChangeList(designStyleId, isSort, openHideId);
                }
                backText.TextContent = "综合排序";
            }
            else if (transform.name == "OpenHide")
            {
                openHideId = 0;
                if (ChangeList != null)
                {
                    ChangeList(designStyleId, isSort, openHideId);
                }
                backText.TextContent = "是否公开";
            }
            HideList();
        });
        SeletCell();
    }



    private void Update()
    {
        // While the list is open, holding the left button anywhere outside this dropdown's
        // transform closes it.
        if (Input.GetMouseButton(0) && textGroup.activeSelf && !UIUtility.IsHitUI(transform))
        {
            textGroup.SetActive(false);
        }
    }

    /// <summary>
    /// 给列表赋值以及点击事件
    /// </summary>
    public void AddClick()
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (i == 0)
            {
                list[i].AddClickListener((go) =>
                {
                    backText.TextContent = list[0].TextContent;
                });
            }
            else
            {
                // Copying i gives each closure its own index. Entry 0 only updates the header; any
                // other entry also copies its text into entry 0, e.g. clicking entry 2 makes both
                // the header and entry 0 read entry 2's text.
                int id = i;
                list[id].AddClickListener((go) =>
                {
                    backText.TextContent = list[id].TextContent;
                    list[0].TextContent = list[id].TextContent;
                });
            }
        }
    }

    public void SeletCell()
    {
        switch (selectName)
        {
            case "DesignStyle":
                // One cloned NormalText entry per configured style, parented under TextGroup.
                for (int i = 0; i < ConfigHelper.Category.Styles.Count; i++)
                {
                    GameObject designInstant = Instantiate(normalText);
                    designInstant.transform.SetParent(textGroup.transform);
                    designInstant.GetComponent<TextView>().TextContent = ConfigHelper.Category.Styles[i].Name;
                    // The id is copied per iteration so each entry's click sets its own style.
                    int id = ConfigHelper.Category.Styles[i].Id;
                    designInstant.GetComponent<TextView>().AddClickListener((go) =>
                    {
                        upText.TextContent = designInstant.GetComponent<TextView>().TextContent;
                        designStyleId = id;
                        if (ChangeList != null)
                        {
                            var list = ChangeList(designStyleId, isSort, openHideId);
                            // housePlanList is replaced, not appended to, with the filtered
                            // result.
                            if (housePlanList.Count > 0)
                            {
                                housePlanList.Clear();
                            }
                            housePlanList.AddRange(list);
                        }
                        OnSortChanged(designInstant.GetComponent<TextView>().TextContent);
                        HideList();
                    });

                }
                break;
            case "TimeSort":
                GameObject timeInstant = Instantiate(normalText);
                timeInstant.transform.SetParent(textGroup.transform);
                timeInstant.GetComponent<TextView>().TextContent = "修改时间";
                timeInstant.GetComponent<TextView>().AddClickListener((go) =>
                {
                    upText.TextContent = timeInstant.GetComponent<TextView>().TextContent;
                    if (ChangeList != null)
                    {
                        // Picking the time entry turns sorting on; its ChangeList result is not
                        // stored in housePlanList.
                        isSort = true;
                        ChangeList(designStyleId, isSort, openHideId);
                    }
                    HideList();
                    OnSortChanged(timeInstant.GetComponent<TextView>().TextContent);
                });
                break;
            case "OpenHide":
                // Same pattern as DesignStyle, keyed by access-level id into openHideId.
                for (int i = 0; i < ConfigHelper.WebConfig.PlanAccessLevels.Count; i++)
                {
                    GameObject openInstant = Instantiate(normalText);
                    openInstant.transform.SetParent(textGroup.transform);
                    openInstant.GetComponent<TextView>().TextContent = ConfigHelper.WebConfig.PlanAccessLevels[i].Name;
                    int id = ConfigHelper.WebConfig.PlanAccessLevels[i].Id;
                    openInstant.GetComponent<TextView>().AddClickListener((go) =>
                    {
                        upText.TextContent = openInstant.GetComponent<TextView>().TextContent;
                        openHideId = id;
                        if (ChangeList != null)
                        {
                            var list = ChangeList(designStyleId, isSort, openHideId);
                            if (housePlanList.Count > 0)
                            {
                                housePlanList.Clear();
                            }
                            housePlanList.AddRange(list);
                        }
                        OnSortChanged(openInstant.GetComponent<TextView>().TextContent);
                        HideList();
                    });
                }
                break;
            // Any other name builds no entries.
            default:
                break;
        }
    }

    /// <summary>
    /// 隐藏文本列表
    /// </summary>
    private void HideList()
    {
        textGroup.SetActive(false);
    }

    /// <summary>
    /// 改变按钮中文字显示
    /// </summary>
    /// <param name="sortName"></param>
    private void OnSortChanged(string sortName)
    {
        backText.TextContent = sortName;
    }
}
