/*
 * Shows one of the user's saved plans as a card and opens it on click.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class SingleMyDesignView : ViewPresenter {
	public RawImage picture;
	public TextView TipTxt;
	public TextView textView;
	public HousePlanInfo housePlanInfo;
	protected override void WhenAwake() {
		UIClickListener.Get(this.gameObject).ClickHandler += GetDeltail;
		TipTxt.text.text = string.Empty;
		textView.text.text = string.Empty;
		this.ViewGroup.alpha = 0.0f;
	}
    public void FillData(RawImageFlag flag, HousePlanInfo design) {
		this.ViewGroup.DOFade(1, 0.25f).OnComplete(() => { }).Play();
		textView.text.text = design.CreateTime;
		// The name is passed through StringUtility.CutString with a limit of 18.
		TipTxt.text.text = StringUtility.CutString(design.Name, 18, true);
        Singleton<RawImageManager>.Instance.SetRawImage(flag, design.Thumb, picture, placeHolder: PlaceHolderType.X16x9);
        this.housePlanInfo = design;
	}

	public void GetDeltail(GameObject go) {
		(UIManager.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.PlanDesign, null, true);
		foreach (HousePlanInfo item in Singleton<MainModel>.Instance.planInfos) {
			if (item.Id == this.housePlanInfo.Id) {
                HTTPEvents.InfoTipsHandle(InfoStr.Plan_Has_Open);
				return;
			}
		}
        // A plan not yet open opens only if MainModel's capacity check passes, and only after
        // HousePlanHelper.Sync calls back.
        if (Singleton<MainModel>.Instance.CheckCapacity()) {
            HousePlanHelper.Sync(this.housePlanInfo, () => {
                GlobalFunc.NewPlan(this.housePlanInfo, null, true);
            });
        }
	}

}
