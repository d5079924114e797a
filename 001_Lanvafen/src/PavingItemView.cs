/*
 * Thumbnail tile in a scrolling list that can be dragged out to place a paving item. Pointer and
 * drag events go both to the parent ScrollRect and to a DragPanel. Hover toggles a mask, and the
 * info button shows the shared info panel and reports the item through a callback. Starting a
 * drag, or releasing without dragging, requests the paving cell from the API. A coroutine then
 * waits until the drag ends and a drop position is recorded, and raises AddPaving with the cell,
 * that position and the currently selected paving name.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PavingItemView : MonoBehaviour,IDragHandler, IEndDragHandler ,IPointerDownHandler,IPointerUpHandler,IBeginDragHandler
{
    PavingItem pavingItem;
    RawImage rawImage;
    public DragPanel dragItem;
    RectTransform m_Transform;
    ScrollRect scrollRect;
    bool isDraging;
    Transform mask;
    Transform infoTip;
    Transform info;
    Button infoTipButton;

    string sendName;

    System.Action<GameObject, PavingItem> PavingItemAciton;
    void Awake()
    {
        rawImage = transform.Find("RawImage").GetComponent<RawImage>();
        m_Transform = transform as RectTransform;
        // The DragPanel works on this tile's own rect. Its end-drag callback records the drop
        // position that YieldAddPaving waits for.
        dragItem = new DragPanel(m_Transform, Direction.Honrizontal, false);
        dragItem.OnEndDrag = ImageEndDrag;
        mask = transform.Find("Mask");
        infoTip = transform.Find("infoTip");
        infoTipButton = infoTip.GetComponent<Button>();
        UIClickListener.Get(this.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(this.gameObject).MouseExitHandler = MouseExit;
        infoTipButton.onClick.AddListener(InfoMouseEnter);
    }



    void InfoMouseEnter()
    {
        info.gameObject.SetActive(true);
        // info and PavingItemAciton are set only in FillItem, so the tile must be filled before
        // its info button is clicked.
        PavingItemAciton(this.gameObject, pavingItem);
    }

    void MouseExit(GameObject obj)
    {
        mask.gameObject.SetActive(false);
    }
    void MouseEnter(GameObject obj)
    {
        mask.gameObject.SetActive(true);
    }
    void Update()
    {
        if (dragItem != null)
        {
            dragItem.Update();
        }
    }

    void ImageEndDrag(GameObject obj)
    {
        EndDrag();
    }

    void Start()
    {
        scrollRect = GetComponentInParent<ScrollRect>();
    }

    

    public void FillItem(int index, PavingItem pavingItem, Transform info, System.Action<GameObject, PavingItem> PavingItemAciton)
    {
        this.info= info;
        this.pavingItem = pavingItem;
        this.PavingItemAciton = PavingItemAciton;
        sendName = pavingItem.Id.ToString();
        // sendName holds the id last requested, and the callback applies a texture only when its
        // name matches, so a texture for a different id is ignored.
        JoinToolModel.Instance.LoadTexture(index, pavingItem.Thumb, pavingItem.Id.ToString(), rawImage, (text, name) =>
        {
            if (sendName.Equals(name))
            {
                rawImage.texture = text;
            }
        });

    }

    public void OnDrag(PointerEventData eventData)
    {
            // The list scrolls only while DragPanel is not dragging its icon, so the list stays
            // still during an icon drag.
            if (!dragItem.m_DraggingIcon)
            {
                scrollRect.OnDrag(eventData);
            }
            isDraging = true;
            dragItem.Drag(eventData);
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        scrollRect.OnEndDrag(eventData);
        isDraging = false;
        dragItem.EndDrag(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        dragItem.BeginDrag(eventData);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // A release with no drag counts as a click. It builds the drag image at 512 and starts the
        // same add flow.
        if (!isDraging)
        {
            dragItem.CreateImage(rawImage.rectTransform, rawImage.texture, 512);
            StartDrag();
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        scrollRect.OnBeginDrag(eventData);
        StartDrag();
    }

    void EndDrag()
    {
        // Setting a non-null position releases the waiting coroutine.
        mousePosition = Input.mousePosition;
    }

    IVector3 mousePosition;
    public void StartDrag()
    {
        // Cleared so the coroutine waits for the next drop rather than reusing an earlier
        // position.
        mousePosition = null;
        int id = pavingItem.Id;
        APIHelper.GetPavingCell(id, (result, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                StartCoroutine(YieldAddPaving(result, pavingItem.Name));
            }
        });
    }

    IEnumerator YieldAddPaving(PavingCell pavingCell, string pavingname)
    {
        // Waits with no timeout, so AddPaving fires only after a drop has been recorded.
        yield return new WaitUntil(() => { return mousePosition != null; });
        if (pavingCell != null)
        {
            EventDispatcher.TriggerEvent(MyEventType.AddPaving, pavingCell, mousePosition, JoinToolModel.Instance.selectPavingName);
        }
      
    }


}
