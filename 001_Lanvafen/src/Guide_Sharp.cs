/*
 * Reset records the plan's room count when a plan is loaded; CheckComplete advances the guide on
 * the first frame the count exceeds it, with no mouse input needed.
 */
using UnityEngine;
using DG.Tweening;

public class Guide_Sharp : GuideListener {
	private int currCount;
	public override void Reset() {
		if (HousePlanHelper.PlanInfo != null) {
			currCount = HousePlanHelper.Plan.Rooms.Count;
		}
	}
	public override void CheckComplete() {
		if (HousePlanHelper.Plan.Rooms.Count > currCount) {
			(Singleton<UIManager>.Instance.GetController(UIType.GuideView) as GuideController).NextStep();
		}
	}
	private void YieldSet() {
		int roomCount = HousePlanHelper.Plan.Rooms.Count;
		if (roomCount > currCount) {
			(Singleton<UIManager>.Instance.GetController(UIType.GuideView) as GuideController).NextStep();
		}
	}
}
