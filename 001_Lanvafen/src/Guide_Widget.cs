/*
 * Reset records the doorway count. On a mouse release, CheckComplete advances the guide once the
 * count has grown and the newest doorway has a wall id, first setting the line-draw state to none.
 */
using UnityEngine;
using DG.Tweening;


public class Guide_Widget : GuideListener {
	private int currCount;
	public override void Reset() {
		if (HousePlanHelper.PlanInfo != null) {
			currCount = HousePlanHelper.Plan.Doorways.Count;
		}
	}
	public override void CheckComplete() {
		if(Input.GetMouseButtonUp(0)) {
			int doorCount = HousePlanHelper.Plan.Doorways.Count;
			if (doorCount > currCount 
				&& !string.IsNullOrEmpty (HousePlanHelper.Plan.Doorways[doorCount - 1].WallId)) {
				LineDraw.State = DrawState.none;
				(Singleton<UIManager>.Instance.GetController(UIType.GuideView)as GuideController).NextStep();
			}
		}
	}
}
