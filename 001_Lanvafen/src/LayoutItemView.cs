/*
 * Shows one house layout entry in the layout list. FillItem stores the layout, asks the estates
 * model for its thumbnail and sets the two labels. Hovering shows a mask with an add button. The
 * add button checks capacity, then fetches the layout's plan info and its plan, and either raises
 * a map download or opens the layout as a new design plan and closes the estates view. The info
 * button opens the layout works view for this layout and estate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

public class LayoutItemView : ViewPresenter
{
    /// <summary>
    /// Every thumbnail is scaled to this width, with its height kept in proportion.
    /// </summary>
    private const float static_width = 436f;

    private HouseLayout houseLayout;
    public RawImage rawImage;
    public Text layoutName;
    public Text cityName;
    public ButtonView info;
    public GameObject mask;
    public Button addBtn;
    private int estatesID;

    /// <summary>
    /// Id of the layout this item shows now. Texture callbacks carrying any other name are dropped.
    /// </summary>
    string sendName;
    protected override void WhenAwake()
    {
        base.WhenAwake();
        info.button.onClick.AddListener(InfoClick);
        UIClickListener.Get(gameObject).MouseEnterHandler = MaskMouseEnter;
        UIClickListener.Get(gameObject).MouseExitHandler = MaskMouseExit;
        addBtn.onClick.AddListener(addBtnClick);
        mask.SetActive(false);
    }

    /// <summary>
    /// index is the item's position in the list. The model uses it to release thumbnails that lie
    /// far from it.
    /// </summary>
    public void FillItem(HouseLayout houseLayout,int index,int estatesID)
    {
        this.houseLayout = houseLayout;
        this.estatesID = estatesID;
        sendName = houseLayout.Id.ToString();

        Singleton<NewEstatesModel>.Instance.LoadTexture(index, houseLayout.Thumb, houseLayout.Id.ToString(), rawImage, (text, name) =>
        {
            // Item views are reused by the scroll view, so a texture that arrives late for an
            // earlier layout no longer matches and is ignored.
            if (sendName.Equals(name))
            {
                rawImage.texture = text;
                rawImage.SetNativeSize();
                var tempSize = rawImage.rectTransform.sizeDelta;

                // Worked example: a native size of 872x654 gives 436 wide and 436 / 872 * 654 =
                // 327 high.
                rawImage.rectTransform.sizeDelta = new Vector2(static_width, static_width/ tempSize.x * tempSize.y);
            }
        });
        layoutName.text = houseLayout.Name;
        cityName.text = houseLayout.Layout;
    }

    private void MaskMouseExit(GameObject obj)
    {
        mask.gameObject.SetActive(false);
    }
    private void addBtnClick()
    {
        mask.gameObject.SetActive(false);
        // If the capacity check fails, nothing is requested.
        if (!Singleton<MainModel>.Instance.CheckCapacity())
        {
            return;
        }

        APIHelper.GetHouseLayoutPlanInfo(houseLayout.Id, (info, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                APIHelper.GetHouseLayoutPlan(info.Id, (_plan, s) =>
                {
                    if (s == HTTPStatus.OK)
                    {


                        // A picture with a zero scale raises the download event, and no plan is
                        // opened here.
                        if (!string.IsNullOrEmpty(info.Picture) && info.Scale == 0)
                        {
                            EventDispatcher.TriggerEvent(MyEventType.DownLoadUnitMap, info.Picture, info);
                        }
                        else
                        {
                            // The plan's decorations are cleared before it is loaded as a new
                            // plan, and defaults are added after that. If no plan exists an empty
                            // one is made.
                            if (_plan == null)
                            {
                                HousePlanHelper.Create(info);
                            }
                            else
                            {
                                _plan.DecorateList.Clear();
                            }
                            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.PlanDesign, null, true);
                            //更换模型
                            GlobalFunc.NewPlan(info, _plan, true);
                            Singleton<DefaultDecorateManager>.Instance.AddDefaultLayoutDecorate();
                            // Closing the estates view ends layout picking once the plan is open.
                            Singleton<UIManager>.Instance.DestroyUI(UIType.NewEstatesView);
                        }
                    }
                });
            }
        });
    }

    private void MaskMouseEnter(GameObject obj)
    {
        mask.gameObject.SetActive(true);
    }

    private void InfoClick()
    {
        // The layout and estate id go to ShowUI as extra arguments. The callback then refreshes
        // the view and sets it to the last depth.
        Singleton<UIManager>.Instance.ShowUI(UIType.NewLayoutWorksView, () =>
        {
            Singleton<UIManager>.Instance.Refresh(UIType.NewLayoutWorksView);
            Singleton<UIManager>.Instance.SetUIDepth(UIType.NewLayoutWorksView, UIDepth.LastDepth);
            
        },houseLayout, estatesID);
    }
}
