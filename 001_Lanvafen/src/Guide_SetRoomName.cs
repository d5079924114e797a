/*
 * When a plan is loaded, Reset records the plan's last room and that room's name. CheckComplete
 * advances the guide on a mouse release once the name differs, so it needs an earlier Reset that
 * found a plan.
 */
using UnityEngine;
using DG.Tweening;

public class Guide_SetRoomName : GuideListener {
	private string roomName;
	private RoomController room;
	public override void Reset() {
		if (HousePlanHelper.PlanInfo != null) {
			string roomId = HousePlanHelper.Plan.Rooms[HousePlanHelper.Plan.Rooms.Count - 1].Id;
			room = Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][roomId];
			roomName = room.Model.Name;
		}
	}
	public override void CheckComplete() {
		if(Input.GetMouseButtonUp(0)) {
			string name = room.Model.Name;
			if (name != roomName) {
				(Singleton<UIManager>.Instance.GetController(UIType.GuideView)as GuideController).NextStep();
			}
		}
	}
}
