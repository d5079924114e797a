/*
 * Moves the guide to its next step once the current UI is anything other than HomeView.
 */
using UnityEngine;
public class Guide_Direction : GuideListener
{
	public override void CheckComplete()
	{
		if (Singleton<UIManager>.Instance.currentUI != UIType.HomeView)
		{
			(Singleton<UIManager>.Instance.GetController(UIType.GuideView) as GuideController).NextStep();
		}
	}
}
