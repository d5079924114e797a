/*
 * Binds the language-entry screen's controls by fixed child paths in WhenAwake, empties its two
 * scroll lists on request, and exports text through LanguageEntryModel when Left Alt+E is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageEntryView : ViewPresenter
{
    public Transform scrollView;
    public RectTransform content;
    public Transform entryItemView;

    public Button exportBtn;
    public Button importBtn;
    public Toggle showAllToggle;
    public Text titleTxt;

    public Transform mainInfoPanel;
    public Transform viewNameContent;
    public Transform viewInfoContent;
    public Transform viewNameItem;
    public Transform textItem;
    public Button close;

    public Transform oneTraPanel;
    public Button oneResteBtn;
    public Button oneTraBtn;

    public Transform translatePanel;
    public Button traAllBtn;
    public Button resetAllBtn;
    public Button preBtn;

    protected override void WhenAwake()
    {
        // Transform.Find returns null for a renamed or missing child, and GetComponent would then
        // throw, so these names must match the prefab hierarchy.
        exportBtn = transform.Find("ExportBtn").GetComponent<Button>();
        importBtn = transform.Find("ImportBtn").GetComponent<Button>();
        showAllToggle = transform.Find("ShowAllToggle").GetComponent<Toggle>();
        titleTxt = transform.Find("Title").GetComponent<Text>();

        mainInfoPanel = transform.Find("MainInfoPanel");
        viewNameContent = mainInfoPanel.Find("ViewNameScroll/Viewport/Content");
        viewInfoContent = mainInfoPanel.Find("ViewInfoScroll/Viewport/Content");
        // The item templates sit under Viewport beside Content, not inside it, so ClearItem and
        // ClearViewName never destroy them.
        viewNameItem = mainInfoPanel.Find("ViewNameScroll/Viewport/ViewNameItem");
        textItem = mainInfoPanel.Find("ViewInfoScroll/Viewport/TextItem");
        close = transform.Find("Close").GetComponent<Button>();
        preBtn = transform.Find("PreBtn").GetComponent<Button>();
    }


    public void ClearItem()
    {
        // Runs from the last child down and detaches each child before Destroy, because Destroy
        // only takes effect at frame end; detaching first lowers childCount and clears the layout
        // at once.
        for (int i = viewInfoContent.childCount - 1; i >= 0; i--)
        {
            GameObject destroyObj = viewInfoContent.GetChild(i).gameObject;
            viewInfoContent.GetChild(i).SetParent(viewInfoContent.GetChild(i).parent.parent);
            Destroy(destroyObj);
        }
    }

    public void ClearViewName()
    {
        for (int i = viewNameContent.childCount - 1; i >= 0; i--)
        {
            GameObject destroyObj = viewNameContent.GetChild(i).gameObject;
            viewNameContent.GetChild(i).SetParent(viewNameContent.GetChild(i).parent.parent);
            Destroy(destroyObj);
        }
    }

    public void Update()
    {
        //生成txt文本
        if (UnityEngine.Input.GetKey(KeyCode.LeftAlt))
        {
            // GetKeyDown inside the held-Alt check fires once per E press, and only while Left Alt
            // is down.
            if (UnityEngine.Input.GetKeyDown(KeyCode.E))
            {
                Singleton<LanguageEntryModel>.Instance.ExportTxt();
            }
        }
    }
}
