/*
 * Click step whose highlight is moved onto a sort-view item. Once the target is set, a coroutine
 * polls every 0.4 s for the first child of the second child of the grid's second child. It then
 * moves and resizes the target to that item and points the guide mask at it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Guide_Sort : GuideClickListener {
	private Transform item;

	public override void SetRectTransform (RectTransform target) {
		base.SetRectTransform (target);
		// Runs on the MiniMonoBehaviour singleton, because this plain listener object cannot start
		// coroutines itself.
		MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine (FindItem());
	}

	private IEnumerator FindItem () {
		while (!item) {
			DecorateSortView view = Singleton<UIManager>.Instance.GetController(UIType.DecorateSortView).View
				as DecorateSortView;
			if (view != null && view.grid != null && view.grid.childCount > 1) {
				Transform row = view.grid.GetChild (1);
				if (row.childCount > 1 && row.GetChild (1).childCount > 0)
					item = row.GetChild (1).GetChild (0);
			}
			yield return new WaitForSeconds (0.4f);
		}
		target.transform.position = item.transform.position;
		target.sizeDelta = (item as RectTransform).rect.size;
		(Singleton<UIManager>.Instance.GetController(UIType.GuideView).View
			as GuideView).mask.SetTarget (target);
	}
}
