/*
 * Moves the guide to its next step once the current UI is anything other than RichHomeView.
 */
using UnityEngine;
public class Guide_Draw : GuideListener
{
	public override void CheckComplete()
	{
		if (Singleton<UIManager>.Instance.currentUI != UIType.RichHomeView)
		{
			(Singleton<UIManager>.Instance.GetController(UIType.GuideView) as GuideController).NextStep();
		}
	}
}
