/*
 * Guide step that completes on a left-button release when every vertex of the most recently added
 * room lies on screen inside the target rectangle.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;
public class Guide_PutArea : GuideListener
{
	private Room room;
	public override void Reset()
	{
		if(HousePlanHelper.PlanInfo != null)
		{
			// The last room in the list is taken as the one to place, and the drawing state is
			// reset to none.
			room= HousePlanHelper.Plan.Rooms[HousePlanHelper.Plan.Rooms.Count-1];
			LineDraw.State = DrawState.none;
		}
	}
    public override void CheckComplete()
	{

		if (Input.GetMouseButtonUp(0))
		{
			if (room != null)
			{
			    // A room with no vertices passes the check and advances the guide.
			    bool complete = true;
				for (int i = 0; i < room.VertexIds.Count; i++)
				{
					Vector2 ver2 = HousePlanExtension.GetVertexData(HousePlanHelper.Plan, room.VertexIds[i]);
					// Each vertex is lifted to half the floor height, projected with the main
					// camera, and tested against target using the UI camera.
					Vector3 ver3 = Helper.Vec2ToVec3(ver2, HousePlanHelper.FloorHeight * 0.5f);
					Vector3 screenVer3=Camera.main.WorldToScreenPoint(ver3);
					if(!RectTransformUtility.RectangleContainsScreenPoint(target,screenVer3,Singleton<UIManager>.Instance.uiCamera))
					{
					    complete = false;
						break;
					}
				}
			    if(complete)
				{
				    (Singleton<UIManager>.Instance.GetController(UIType.GuideView) as GuideController).NextStep();
				}
			}
		}
	}
}
