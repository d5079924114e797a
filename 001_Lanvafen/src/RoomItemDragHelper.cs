/*
 * Decides from the first two drag events on a scroll list whether the gesture is vertical, and if
 * so scrolls the content under the pointer by hand. The first two OnDrag calls only record mouse
 * positions. Once two points exist, the direction is fixed for the gesture. Later calls then move
 * the hovered row's GridLayoutGroup content. OnEndDrag clears the recorded points and flags so the
 * next gesture is classified afresh.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RoomItemDragHelper : MonoBehaviour, IDragHandler, IEndDragHandler
{
    private bool isVerticalDrag;
    /// <summary>
    /// Anchored y of the content when the vertical scroll starts. Each new position is an offset
    /// from this value.
    /// </summary>
    private float pointerYOnFirstDrag;
    private bool isRecording = true;
    private List<Vector3> pointList = new List<Vector3>();
    private bool isFirstScroll = true;
    public void OnDrag(PointerEventData eventData)
    {
        // This block runs only from the third drag event on. isVerticalDrag has been set for the
        // current gesture by then, so a value left from the previous drag is never read first.
        if (pointList.Count > 1)
        {
            if (isVerticalDrag)
            {
                List<RaycastResult> resultList = new List<RaycastResult>();
                EventSystem.current.RaycastAll(eventData, resultList);
                GameObject obj = eventData.pointerCurrentRaycast.gameObject;
                if (obj == null)
                {
                    return;
                }
                // The start position is captured once per gesture, on the first event that hits an
                // object. OnEndDrag re-arms this.
                if (isFirstScroll)
                {
                    if (obj.GetComponentInParent<GridLayoutGroup>() != null)
                    {
                        pointerYOnFirstDrag = obj.GetComponentInParent<GridLayoutGroup>().gameObject.GetComponent<RectTransform>().anchoredPosition.y;
                    }

                    isFirstScroll = false;
                }
                if (obj.name.Contains("PriceItemOfRoomItemOfDecorationList"))
                {
                    RectTransform contentRect = obj.GetComponentInParent<GridLayoutGroup>().gameObject.GetComponent<RectTransform>();
                    // The content follows the pointer's vertical travel since the first recorded
                    // point. With a start y of 100, a first point at y 300 and the mouse now at y
                    // 350, the new y is 150. x is pinned to 0.
                    contentRect.anchoredPosition = new Vector2(0, pointerYOnFirstDrag + Input.mousePosition.y - pointList[0].y);
                }
                else if (obj.transform.parent && obj.transform.parent.gameObject.name
                    .Contains("PriceItemOfRoomItemOfDecorationList"))
                {
                    obj.GetComponentInParent<GridLayoutGroup>().gameObject.GetComponent<RectTransform>().anchoredPosition
                        = new Vector2(0, pointerYOnFirstDrag + Input.mousePosition.y - pointList[0].y); 
                }
            }
        }
        if (isRecording)
        {
            pointList.Add(Input.mousePosition);
            if (pointList.Count > 1)
            {
                isRecording = false;

                float xItem = Mathf.Abs(pointList[0].x - pointList[1].x);
                float yItem = Mathf.Abs(pointList[0].y - pointList[1].y);
                // Ties count as horizontal. Going vertical turns raycast targeting on for every
                // Image and Text in the rows under the first child, so the pointer raycast can
                // find the row objects matched above.
                if (xItem < yItem)
                {
                    //纵向
                    isVerticalDrag = true;
                    Transform content = this.transform.GetChild(0);
                    for (int i = 0; i < content.childCount; i++)
                    {
                        Image[] imageArray = content.GetChild(i).GetComponentsInChildren<Image>();
                        for (int j = 0; j < imageArray.Length; j++)
                        {
                            imageArray[j].raycastTarget = true;
                        }
                        Text[] textArray = content.GetChild(i).GetComponentsInChildren<Text>();
                        for (int j = 0; j < textArray.Length; j++)
                        {
                            textArray[j].raycastTarget = true;
                        }
                    }
                }
                else
                {
                    isVerticalDrag = false;
                }

            }
        }
        
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        pointList.Clear();
        isRecording = true;
        isFirstScroll = true;

    }
}
