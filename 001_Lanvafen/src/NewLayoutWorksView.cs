/*
 * Scene references for the layout works screen used by NewLayoutWorksController.
 */
using UnityEngine.UI;

public class NewLayoutWorksView : ViewPresenter
{
    public DropBox dropBox;
    public Button searchBtn;
    public InputField searchInputField;
    public ImageView closeBtn;
    public SupScrollView supScrollView;
}
