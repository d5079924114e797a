/*
 * Shows one house layout card and opens it as a plan. FillData stores the layout, loads its
 * thumbnail and writes its name with the layout text and area in brackets. The enter button runs
 * Click, which, when the capacity check passes, requests the layout's plan info, then the stored
 * plan by that info's Id, and opens a new plan from them.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

public class LayoutItem : ViewPresenter
{
    public RawImageView itemImage;
    public TextView content;
    public ButtonView enter;
    public HouseLayout layout;

    protected override void WhenAwake()
    {
        enter.button.onClick.AddListener(Click);
    }

    public void FillData(HouseLayout layout)
    {
        this.layout = layout;
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Plan, layout.Thumb, itemImage.rawImage, false, null, PlaceHolderType.X1x1);
        // The parts are joined without separators: Name A1, Layout 3B2B and Area 90 give
        // A1(3B2B90).
        content.TextContent = layout.Name + "(" + layout.Layout + layout.Area + ")";
    }

    void Click()
    {
        if (Singleton<MainModel>.Instance.CheckCapacity())
        {
            APIHelper.GetHouseLayoutPlanInfo(layout.Id, (info, status) =>
            {
                if (status == HTTPStatus.Success)
                {
                    Lanvafen.MelvoVio.APIHelper.GetHouseLayoutPlan(info.Id, (_plan, s) =>
                    {
                        if (s == HTTPStatus.Success)
                        {
                            // Plan info with a picture and a Scale of 0 opens without the stored
                            // plan and then raises DownLoadUnitMap with that picture.
                            if (!string.IsNullOrEmpty(info.Picture) && info.Scale == 0)
                            {
                                if (_plan == null)
                                {
                                    HousePlanHelper.Create(info);
                                }
                                GlobalFunc.NewPlan(info, null, false);
                                EventDispatcher.TriggerEvent<string>(MyEventType.DownLoadUnitMap, info.Picture);
                            }
                            else
                            {
                                // Otherwise the stored plan opens without its decorations, rooms
                                // decide the last argument, and default decorations are added. If no
                                // plan exists one is made, as above.
                                if (_plan == null)
                                {
                                    HousePlanHelper.Create(info);
                                }
                                else
                                {
                                    _plan.DecorateList.Clear();
                                }
                                // The last argument is true only for a stored plan that has rooms.
                                GlobalFunc.NewPlan(info, _plan, _plan != null && _plan.Rooms.Count != 0);
                                Singleton<DefaultDecorateManager>.Instance.AddDefaultLayoutDecorate();
                            }
                        }
                    });
                }
            });
        }
    }
}
