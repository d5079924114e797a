/*
 * Component that forwards pointer-down, drag and end-drag EventSystem callbacks, with their
 * PointerEventData, to three Action fields. BeginDragHandler is raised on pointer down rather than
 * on the first drag movement. Get finds or adds the component, activating the object first.
 * OnDestroy empties all three handlers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class UIDragListener : MonoBehaviour , IDragHandler,IEndDragHandler,IPointerDownHandler{

    public Action<PointerEventData> BeginDragHandler;

    public  Action<PointerEventData> DragHandler;

    public Action<PointerEventData> EndDragHandler;

    public static UIDragListener Get(GameObject go)
    {
        if (!go.activeSelf)
        {
            go.SetActive(true);
        }

        UIDragListener listener = go.GetComponent<UIDragListener>();

        if (listener == null)
        {
            listener = go.AddComponent<UIDragListener>();
        }

        return listener;
    }

    /// <summary>
    /// Fires on every press, including presses that end as plain clicks. BeginDragHandler
    /// subscribers therefore cannot assume a drag follows.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (BeginDragHandler != null)
        {
            BeginDragHandler(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (DragHandler != null)
        {
            DragHandler(eventData);
        }
    }

    /// <summary>
    /// EndDrag arrives only after a drag actually started on this object. A press that never moves
    /// past the drag threshold gets BeginDragHandler with no matching EndDragHandler.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {  
        if (EndDragHandler != null)
            EndDragHandler(eventData);
    }

    /// <summary>
    /// Each handler is emptied from a snapshot of its own invocation list. One array variable is
    /// reused across all three.
    /// </summary>
    public void RemoveAllListenter()
    {
        System.Delegate[] delegateList = null;

        if (BeginDragHandler != null)
        {
            delegateList = BeginDragHandler.GetInvocationList();
            for (int i = 0; i < delegateList.Length; i++)
            {
                BeginDragHandler -= delegateList[i] as System.Action<PointerEventData>;
            }
        }
        if (DragHandler != null)
        {
            delegateList = DragHandler.GetInvocationList();
            for (int i = 0; i < delegateList.Length; i++)
            {
                 DragHandler -= delegateList[i] as System.Action<PointerEventData>;
            }
        }

        if (EndDragHandler != null)
        {
            delegateList = EndDragHandler.GetInvocationList();
            for (int i = 0; i < delegateList.Length; i++)
            {
                EndDragHandler -= delegateList[i] as System.Action<PointerEventData>;
            }
        }
    }

    void OnDestroy()
    {
        RemoveAllListenter();
    } 
}
