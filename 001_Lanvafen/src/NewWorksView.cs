/*
 * One design-work card: FillData keeps the DesignWork and loads its thumbnail and designer avatar,
 * and hovering swaps the button text color. A click on the experience button, once a capacity
 * check passes and a work is set, fetches the plan info, then the plan itself, adds a PlanDesign
 * tab on the personal controller, opens the plan and destroys all top-layer UI.
 */
using System;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class NewWorksView : ViewPresenter
{
    public RawImage picture;
    public ButtonView experBtn;
    public RawImage avatorImg;
    public Text designerName;
    public Text workName;


    private DesignWork design;
    private static Action<HousePlanInfo, HTTPStatus> bhs;

    protected override void WhenAwake()
    {
        experBtn.button.onClick.AddListener(ExperBtnClick);

        UIClickListener.Get(experBtn.gameObject).MouseEnterHandler = ExperBtnMouseEnter;
        UIClickListener.Get(experBtn.gameObject).MouseExitHandler = ExperBtnMouseExit;
    }

    private void ExperBtnMouseExit(GameObject obj)
    {
        experBtn.text.color = Color.black;
    }

    private void ExperBtnMouseEnter(GameObject obj)
    {
        experBtn.text.color = Color.white;
    }

    private void ExperBtnClick()
    {
        // Before FillData has run, design is null and the click is ignored.
        if (Singleton<MainModel>.Instance.CheckCapacity() && design!=null)
        {
            APIHelper.DoWaiting();
            APIHelper.GetDesignWorkPlanInfo(design.Id, (info, status) =>
            {
                if (status == HTTPStatus.Ok)
                {
                    // The second request uses the id from the plan info, not the design work's id.
                    APIHelper.GetDesignWorkPlan(info.Id, (plan, s) =>
                    {
                        if (s == HTTPStatus.Ok)
                        {
                            //添加标签
                            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).
                                AddTitle(Tabpage.PlanDesign, null, true);

                            GlobalFunc.NewPlan(info, plan, true);
                            // Both list screens shown here are opened on UILayer.Top, so this
                            // closes them once the plan is open.
                            Singleton<UIManager>.Instance.DestoryAllTopUI();
                        }
                    });
                }
            });
        }
    }

    public void FillData(RawImageFlag flag, DesignWork design)
    {
        this.design = design;

        // The thumbnail uses a 16:9 placeholder and the avatar a 1:1 placeholder while they load.
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Plan, design.Thumb, picture, false, null, PlaceHolderType.X16x9);
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, design.DesignerAvatar, avatorImg, true, null, PlaceHolderType.X1x1);
        designerName.text = design.Designer;
        workName.text = design.Name;
    }
}
