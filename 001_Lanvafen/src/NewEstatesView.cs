/*
 * Holds the estate search view's widgets and finds most of them by fixed child paths on awake. On
 * each left click it asks UIUtility.IsHitUI about the input panel, with a callback that hides the
 * suggestion list.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// search界面试图
/// </summary>
public class NewEstatesView : ViewPresenter
{
    /// <summary>
    /// 初始显示的滚动组件
    /// </summary>
    public ScrollViewPage estatesScrollView;
    public InputField inputField;
    public ImageView close;
    public GameObject hotGame;
    public GameObject floorItem;
    public GameObject inputFieldPanel;
    public SelectAreaBtn selectAreaBtn;
    public SupScrollView supScrollView;
    /// <summary>
    /// 输入框匹配
    /// </summary>
    public Transform estateItemGroups;
    public EstateItemInfo[] estateItems;



    protected override void WhenAwake()
    {
        // These lookups overwrite any inspector values, and the paths must match the prefab. A
        // path that isn't found makes the .gameObject or GetComponent call throw.
        hotGame = transform.Find("Search/HotFloor/Text").gameObject;
        floorItem = transform.Find("Search/HotFloor/FloorItem").gameObject;
        inputFieldPanel = transform.Find("Search/InputFieldPanel").gameObject;
        selectAreaBtn = transform.Find("SelectAreaBtn").GetComponent<SelectAreaBtn>();
        supScrollView = transform.Find("ItemGroup/SupScrollView").GetComponent<SupScrollView>();

        // Collected before the group is hidden below, because GetComponentsInChildren skips
        // inactive objects by default.
        estateItems = inputFieldPanel.transform.GetComponentsInChildren<EstateItemInfo>();
        estateItemGroups = inputFieldPanel.transform.Find("EstateItemGroups");

        estateItemGroups.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {

            UIUtility.IsHitUI(inputFieldPanel.transform, null, () => estateItemGroups.gameObject.SetActive(false));
        }
    }
}
