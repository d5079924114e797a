/*
 * Component that turns EventSystem pointer and selection callbacks into Action<GameObject> fields,
 * each receiving this component's GameObject. Get finds or adds the component, activating the
 * object first. Code then assigns or combines handlers on the public fields. Each parameterless
 * On* method raises the same handler as its EventSystem counterpart, so these events can also be
 * fired from code without pointer data.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

internal sealed class EventTriggerListener : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, ISelectHandler, IUpdateSelectedHandler
{
    public Action<GameObject> ClickHandler;
    
    public Action<GameObject> DownHandler;

    public Action<GameObject> EnterHandler;

    public Action<GameObject> ExitHandler;

    public Action<GameObject> UpHandler;

    public Action<GameObject> SelectHandler;

    public Action<GameObject> UpdateSelectHandler;

    /// <summary>
    /// Activates the object if it is inactive itself. Only activeSelf is checked, so a disabled
    /// parent still keeps it hidden. It then returns the existing listener or adds one, so repeated
    /// calls never add a second component.
    /// </summary>
    public static EventTriggerListener Get(GameObject go)
    {
        if (!go.activeSelf)
        {
            go.SetActive(true);
        }

        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();

        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }

        return listener;
    }

    public void OnEnter()
    {
        if (EnterHandler != null)
        {
            EnterHandler(gameObject);
        }
    }

    public void OnExit()
    {
        if (ExitHandler != null)
        {
            ExitHandler(gameObject);
        }
    }

    public void OnDown()
    {
        if (DownHandler != null)
        {
            DownHandler(gameObject);
        }
    }

    public void OnUp()
    {
        if (UpHandler != null)
        {
            UpHandler(gameObject);
        }
    }

    public void OnClick()
    {
        if (ClickHandler != null)
        {
            ClickHandler(gameObject);
        }
    }

    public void OnSelect()
    {
        if (SelectHandler != null)
        {
            SelectHandler(gameObject);
        }
    }

    public void OnUpdateSelected()
    {
        if (UpdateSelectHandler != null)
        {
            UpdateSelectHandler(gameObject);
        }
    }

    /// <summary>
    /// Called by the EventSystem. eventData is dropped, so handlers get only this GameObject, the
    /// same as with OnEnter.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (EnterHandler != null)
        {
            EnterHandler(gameObject);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (ExitHandler != null)
        {
            ExitHandler(gameObject);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (DownHandler != null)
        {
            DownHandler(gameObject);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (UpHandler != null)
        {
            UpHandler(gameObject);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (ClickHandler != null)
        {
            ClickHandler(gameObject);
        }
    }

    /// <summary>
    /// Selection callbacks arrive only while this object is the EventSystem's selected object.
    /// OnUpdateSelected is sent every frame while it stays selected.
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
        if (SelectHandler != null)
        {
            SelectHandler(gameObject);
        }
    }

    public void OnUpdateSelected(BaseEventData eventData)
    {
        if (UpdateSelectHandler != null)
        {
            UpdateSelectHandler(gameObject);
        }
    }
}
