/*
 * Component that forwards pointer clicks, pointer enter and pointer exit on its GameObject to
 * Action<GameObject> fields. Pointer clicks are dropped while UIManager's UIAnimation() returns
 * true, but OnClick invokes the click handler directly without that check. Get finds or adds the
 * component, and destroying it clears the click handlers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using System;


public class UIClickListener : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler {

    public  Action<GameObject> ClickHandler;

    public Action<GameObject> MouseEnterHandler;

    public Action<GameObject> MouseExitHandler;

    /// <summary>
    /// Activates an inactive object, then reuses any existing listener, so handlers added through
    /// several Get calls land on one component.
    /// </summary>
    public static UIClickListener Get(GameObject go)
    {
        if (!go.activeSelf)
        {
            go.SetActive(true);
        }

        UIClickListener listener = go.GetComponent<UIClickListener>();

        if (listener == null)
        {
            listener = go.AddComponent<UIClickListener>();
        }

        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks made while this returns true are lost, not queued.
        if (Singleton<UIManager>.Instance.UIAnimation())
        {
            return;
        }

        if (ClickHandler != null)
        {
            ClickHandler(gameObject);
        }
    }

    public void OnClick()
    {
        if (ClickHandler != null)
        {
            ClickHandler(gameObject);
        }
    }

    /// <summary>
    /// Only ClickHandler is cleared. The enter and exit handlers keep their subscribers.
    /// </summary>
    public void RemoveAllListenter()
    {
        if (ClickHandler != null)
        {
            System.Delegate[] delegateList = ClickHandler.GetInvocationList();
            for (int i = 0; i < delegateList.Length; i++)
            {
                ClickHandler -= delegateList[i] as System.Action<GameObject>;
            }
        }
    }

    void OnDestroy()
    {
        RemoveAllListenter();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(MouseEnterHandler != null)
        {
            MouseEnterHandler(gameObject);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (MouseExitHandler != null)
        {
            MouseExitHandler(gameObject);
        }
    }
}
