/*
 * Holds the scene references for the design search screen that NewFindDesignController drives, and
 * adds a LanguageView to its object on awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewFindDesignView : ViewPresenter
{
    public DropBox styleDropBox;
    public DropBox houseTypeDropBox;
    public DropBox areaDropBox;
    public DropBox roomDropBox;
    public ImageView close;
    public ScrollViewPage scrollViewPage;
    public InputField searchInputField;
    public Button searchBtn;
    public SupScrollView supScrollView;

    protected override void WhenAwake()
    {
        transform.gameObject.AddComponent<LanguageView>();
    }
}
