/*
 * Lets a texture image be dragged between numbered slots under the TextureGroup panel and reorders
 * its neighbours to keep the slots filled. Pointer down lifts the image out of its slot onto the
 * panel. Each drag frame moves it with the pointer and asks MovePicture to shift the images
 * between its home slot and the target slot in TextureCell.publiNumber. Pointer up drops it into
 * whatever slot downNumber names by then. Slots are found by child name, so each slot under the
 * panel must be named with its integer index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.EventSystems;

public class DragTo : MonoBehaviour, IPointerDownHandler, IDragHandler, IEndDragHandler, IPointerUpHandler
{
    private RectTransform t;
    private Vector2 offset;

    /// <summary>
    /// Index of the slot the dragged image currently counts as its home; MovePicture moves it as
    /// neighbours shift.
    /// </summary>
    public int downNumber;
    private RectTransform panelRectTransform;
    private Transform panelTrans;
    public int Id;
    // Use this for initialization
    void Start()
    {

        t = transform as RectTransform;
        // The panel is found by name once, so a GameObject named TextureGroup must exist when
        // Start runs.
        panelRectTransform = GameObject.Find("TextureGroup").transform as RectTransform;
        panelTrans = panelRectTransform;
    }

    public void OnPointerDown(PointerEventData eventData)
    {

        //选中一个图片移到最上层
        downNumber = int.Parse(transform.parent.name);
        t.transform.SetParent(panelTrans);
        // Reparenting to the panel and moving to last sibling draws the image above every slot
        // while dragging.
        t.SetAsLastSibling();
        Vector2 localPos;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform, eventData.position, eventData.pressEventCamera, out localPos))
        {
            // Keeps the grab point under the pointer, so the image does not jump to centre on the
            // cursor.
            offset = t.anchoredPosition - localPos;
        }
        // Raycasts pass through the dragged image to whatever lies under the pointer.
        GetComponent<RawImage>().raycastTarget = false;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        Transform trans = panelTrans.Find(downNumber.ToString());
        t.SetParent(trans);
        // Snaps the image to the slot's origin.
        t.anchoredPosition = Vector2.zero;
        GetComponent<RawImage>().raycastTarget = true;
    }
    public void OnDrag(PointerEventData eventData)
    {
        Vector2 screenPos;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform, eventData.position, eventData.pressEventCamera, out screenPos))
        {
            t.anchoredPosition = screenPos + offset;
        }


        // Reorders on every drag frame; once downNumber reaches the target, later frames return at
        // once.
        MovePicture(downNumber, TextureCell.publiNumber);


    }

    /// <summary>
    /// Shifts each image between from and to one slot toward from, and moves downNumber along with
    /// the gap. Example: from 2, to 4 moves slot 3's image to 2 and slot 4's to 3, leaving
    /// downNumber at 4. An empty slot is skipped and does not advance downNumber.
    /// </summary>
    public void MovePicture(int from, int to)
    {
        if (from == to)
        {
            return;
        }
        else if (from < to)
        {
            for (int i = from; i < to; i++)
            {
                Transform moveTo = panelTrans.Find(i.ToString());
                var childCount = panelTrans.Find((i + 1).ToString()).transform.childCount;
                if (childCount != 0)
                {
                    Transform moveFrom = panelTrans.Find((i + 1).ToString()).transform.GetChild(0);

                    var rawImage = moveFrom as RectTransform;
                    // The moving image cannot be dragged or hit until its 0.4 second tween ends.
                    rawImage.GetComponent<DragTo>().enabled = false;
                    rawImage.GetComponent<RawImage>().raycastTarget = false;
                    moveFrom.SetParent(moveTo, true);
                    rawImage.DOAnchorPos(Vector2.zero, 0.4f).Play().OnComplete(() =>
                    {
                        rawImage.GetComponent<DragTo>().enabled = true;
                        rawImage.GetComponent<RawImage>().raycastTarget = true;
                    });

                    downNumber = i + 1;
                }
            }
        }
        else if (from > to)
        {
            for (int i = from; i > to; i--)
            {
                Transform moveTo = panelTrans.Find(i.ToString());
                var childCount = panelTrans.Find((i - 1).ToString()).transform.childCount;
                if (childCount != 0)
                {
                    Transform moveFrom = panelTrans.Find((i - 1).ToString()).transform.GetChild(0);

                    var rawImage = moveFrom as RectTransform;
                    rawImage.GetComponent<DragTo>().enabled = false;
                    rawImage.GetComponent<RawImage>().raycastTarget = false;
                    moveFrom.SetParent(moveTo, true);
                    rawImage.DOAnchorPos(Vector2.zero, 0.4f).Play().OnComplete(() =>
                    {
                        rawImage.GetComponent<DragTo>().enabled = true;
                        rawImage.GetComponent<RawImage>().raycastTarget = true;
                    });
                    downNumber = i - 1;
                }

            }
        }

    }
    public void OnEndDrag(PointerEventData eventData)
    {

    }
}
