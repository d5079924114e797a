/*
 * Guide click step that frames, with the guide mask, the Apply button of the first item on the
 * current page of the decorate-sort view. A coroutine started from SetRectTransform searches for
 * that button.
 */
using UnityEngine;
using System.Collections;
using Lanvafen.MelvoVio;
using UnityEngine.UI;
public class Guide_OnDecorateApply : GuideClickListener
{
    private Transform item;

    public override void SetRectTransform(RectTransform target)
    {
        base.SetRectTransform(target);
        MiniMonoBehaviour.Instance.StartCoroutine(FindItem());
    }

    private IEnumerator FindItem()
    {
        while (!item)
        {
            while (!Singleton<UIManager>.Instance.LoadedUI(UIType.DecorateSortView))
            {
                yield return null;
            }
            Transform curPage = (Singleton<UIManager>.Instance.GetController(UIType.DecorateSortView).View as DecorateSortView).scrollView.CurPage;
            while (curPage.childCount <= 0)
            {
                yield return null;
            }
            // If the first item has no child named Apply, Find returns null. After the 0.4 second
            // wait, the loop then checks the page again.
            item = (Singleton<UIManager>.Instance.GetController(UIType.DecorateSortView).View as DecorateSortView).scrollView.CurPage.GetChild(0).Find("Apply");
            yield return new WaitForSeconds(0.4f);
        }
        target.transform.position = item.transform.position;
        target.sizeDelta = (item as RectTransform).rect.size;
        (Singleton<UIManager>.Instance.GetController(UIType.GuideView).View as GuideView).mask.SetTarget(target);
    }
}
