/*
 * Forwards pointer and drag events from a thumbnail to a DragPanel set through FillItem, and
 * ignores them while none is set. A release with no drag since the last end drag creates the drag
 * image from the thumbnail's texture.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/// <summary>
/// 缩略图
/// </summary>
public class SortRawImageView : ViewPresenter, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    private RawImage goodImage;
    public DragPanel dragItem;

    void Update()
    {
    }

    void Awake()
    {

    }
    public void FillItem(DragPanel dragItem,RawImage goodImage)
    {
        this.goodImage = goodImage;
        this.dragItem = dragItem;
    }



    public void OnEndDrag(PointerEventData eventData)
    {
        // Cleared so that the next press and release counts as a click.
        isDraging = false;
        if (dragItem != null)
        {
            dragItem.EndDrag(eventData);
        }
    }

    private bool isDraging;
    public void OnDrag(PointerEventData eventData)
    {
        isDraging = true;
        if (dragItem != null)
        {
            dragItem.Drag(eventData);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (dragItem != null)
        {
            dragItem.BeginDrag(eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // goodImage must be set too; FillItem sets both.
        if (dragItem != null && !isDraging)
        {
            dragItem.CreateImage(goodImage.rectTransform, goodImage.texture);
        }

    }
}
