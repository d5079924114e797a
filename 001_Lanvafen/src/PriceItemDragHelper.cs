/*
 * Decides from the first two drag samples whether a drag is horizontal. If it is, the grandparent
 * RectTransform slides along x at 1.5 times the pointer's movement from the first sample. A
 * horizontal drag also turns off raycast targets inside each sibling's ScrollView, so those views
 * stop catching the pointer. OnEndDrag clears the samples and re-arms the direction check for the
 * next drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class PriceItemDragHelper : MonoBehaviour, IDragHandler, IEndDragHandler
{
	List<Vector3> _pointList = new List<Vector3>();
	bool _isRecording = true; //是否在记录拖动时方向
	bool _isHorizontalDrag;
	float pointerXOnFirstDrag;

	public void OnDrag(PointerEventData eventData)
	{
		// The item moves only once the direction is known. The target is start x plus 1.5 ×
		// pointer dx, tweened over 0.15 s; for example, start 0 and a 40-pixel move give 60.
		if (_pointList.Count > 1 && _isHorizontalDrag)
		{
			RectTransform itemRect = transform.parent.parent.GetComponent<RectTransform>();
			itemRect.DOAnchorPosX(pointerXOnFirstDrag + 1.5f * (Input.mousePosition.x - _pointList[0].x), 0.15f).SetEase(Ease.Linear).Play();
		}
		if (_isRecording)
		{
			_pointList.Add(Input.mousePosition);
			if (_pointList.Count == 1)
			{
				// The first sample records the item's starting x for later moves.
				pointerXOnFirstDrag = transform.parent.parent.GetComponent<RectTransform>().anchoredPosition.x;
			}
			if (_pointList.Count > 1)
			{
				_isRecording = false;
				//1个象限是-45到45度之间
				float x = Mathf.Abs(_pointList[0].x - _pointList[1].x);
				float y = Mathf.Abs(_pointList[0].y - _pointList[1].y);
				// Ties count as horizontal; for example, dx 5 and dy 5 give a horizontal drag.
				if (x >= y) _isHorizontalDrag = true; else _isHorizontalDrag = false;
				if (_isHorizontalDrag)
				{
					for (int i = 0; i < transform.parent.parent.childCount; i++)
					{
						Transform t = transform.parent.parent.GetChild(i).Find("ScrollView");
						t.GetComponent<Image>().raycastTarget = false;
						Image[] childImage = t.GetComponentsInChildren<Image>();
						for (int j = 0; j < childImage.Length; j++)
						{
							childImage[j].raycastTarget = false;
						}
						Text[] childText = t.GetComponentsInChildren<Text>();
						for (int j = 0; j < childText.Length; j++)
						{
							childText[j].raycastTarget = false;
						}
					}
				}
			}
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		_pointList.Clear();
		_isRecording = true;
	}

}
