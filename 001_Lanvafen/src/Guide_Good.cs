/*
 * Guide step that frames the first item on the current page of the decorate-goods view with the
 * guide mask. It completes when the house plan gains a decoration. SetRectTransform starts
 * FindItem on MiniMonoBehaviour's instance, which waits for the view, then its page, then a short
 * delay before copying the item's position and size to the target.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class Guide_Good : GuideListener
{
	private Transform item;
	private int currCount;

	public override void SetRectTransform(RectTransform target)
	{
		base.SetRectTransform(target);
		MiniMonoBehaviour.Instance.StartCoroutine(FindItem());
	}

	private IEnumerator FindItem()
	{
		// Repeats until item is a live object. Each pass waits first for the view to load and then
		// for the page to have children.
		while (!item)
		{
			while (!Singleton<UIManager>.Instance.LoadedUI(UIType.DecorateGoodsView))
			{
				yield return null;
			}
			Transform curPage = (Singleton<UIManager>.Instance.GetController(UIType.DecorateGoodsView).View as DecorateGoodView).scrollView.CurPage;
			while (curPage.childCount <= 0)
			{
				yield return null;
			}
			item = (Singleton<UIManager>.Instance.GetController(UIType.DecorateGoodsView).View as DecorateGoodView).scrollView.CurPage.GetChild(0);
			yield return new WaitForSeconds(0.4f);
		}
		target.transform.position = item.transform.position;
		target.sizeDelta = (item as RectTransform).rect.size;
		(Singleton<UIManager>.Instance.GetController(UIType.GuideView).View as GuideView).mask.SetTarget(target);
	}

	public override void Reset()
	{
		if (HousePlanHelper.PlanInfo != null)
		{
			// Records the decoration count as a baseline. CheckComplete advances once the count
			// grows, for example from 5 to 6.
			currCount = HousePlanHelper.Plan.DecorateList.Count;
		}
	}

	public override void CheckComplete()
	{
		if (HousePlanHelper.Plan.DecorateList.Count > currCount)
		{
			(Singleton<UIManager>.Instance.GetController(UIType.GuideView) as GuideController).NextStep();
		}
	}
}
