/*
 * Shows one design work as a card: it fades in when filled, loads the thumbnail and the designer
 * avatar, and shows the name, view count and designer name, with the experience button's text
 * turning white on hover and black on exit. Clicking that button, once FillData has run and the
 * capacity check passes, fetches the work's plan info and then the plan itself; only when both
 * requests succeed does it open the plan design tab and start a new plan from them.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class DesignItemView : ViewPresenter
{
    public RawImage picture;
    public ButtonView experBtn;
    public TextView theme;
    public Text seeTest;
    public RawImage avatorImg;
    public Text text;

    private DesignWork design;

    protected override void WhenAwake()
    {
        // Starts fully transparent, so the card stays invisible until FillData fades it in.
        ViewGroup.alpha = 0;

        experBtn.button.onClick.AddListener(ExperBtnClick);
    }

    public void FillData(RawImageFlag flag, DesignWork design)
    {
        ViewGroup.DOFade(1, 0.25f).OnComplete(() =>
        {

        }).Play();

        this.design = design;
        Singleton<RawImageManager>.Instance.SetRawImage(flag, design.Thumb, picture, false, null, PlaceHolderType.X16x9);

        Singleton<RawImageManager>.Instance.SetRawImage(flag, design.DesignerAvatar, avatorImg, false, null, PlaceHolderType.X1x1);

        theme.text.text = StringUtility.CutString(design.Name, 18, true);

        seeTest.text = design.Browsers.ToString();

        text.text = design.Designer;

        experBtn.AddMouseEnterListener(MoveEnter);
        experBtn.AddMouseExitListener(MoveExit);

    }

    private void ExperBtnClick()
    {
        //体验设计按钮绑定方法
        if (Singleton<MainModel>.Instance.CheckCapacity() && design != null)
        {
            APIHelper.DoWaiting();

            // The second request needs the Id returned by the first, so the calls are chained; a
            // non-success status at either step ends the flow here with nothing opened.
            APIHelper.GetDesignWorkPlanInfo(design.Id, (info, status) =>
            {
                if (status == HTTPStatus.Success)
                {
                    APIHelper.GetDesignWorkPlan(info.Id, (plan, s) =>
                    {
                        if (s == HTTPStatus.Success)
                        {
                            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.PlanDesign, null, true);

                            GlobalFunc.NewPlan(info, plan, true);
                        }
                    });
                }
            });
        }
    }

    private void MoveExit(GameObject obj)
    {
        experBtn.text.color = Color.black;
    }

    protected override void WhenDestroy()
    {
        experBtn.RemoveMouseEnterListener(MoveEnter);
        experBtn.RemoveMouseExitListener(MoveExit);
    }

    private void MoveEnter(GameObject obj)
    {
        experBtn.text.color = Color.white;
    }
}
