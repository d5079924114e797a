/*
 * Reset clears the selected room id when a plan is loaded; after that, a mouse release advances
 * the guide once any room id is selected.
 */
using UnityEngine;
using DG.Tweening;

public class Guide_SelectRoom : GuideListener {
	public override void Reset() {
		if (HousePlanHelper.PlanInfo != null) {
			DecorateMenuModel.curSelectRoomId = string.Empty;
		}
	}
	public override void CheckComplete() {
		if(Input.GetMouseButtonUp(0)
			&& !string.IsNullOrEmpty (DecorateMenuModel.curSelectRoomId)) {
			(Singleton<UIManager>.Instance.GetController(UIType.GuideView)as GuideController).NextStep();
		}
	}
}
