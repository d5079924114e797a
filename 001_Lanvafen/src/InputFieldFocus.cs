/*
 * Extends InputField to raise OnFocus when it is selected and OnPoint when it is clicked, each
 * after the base handling has run.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputFieldFocus : InputField
{
    public Action OnFocus;
    public Action OnPoint;
    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        if (OnFocus != null)
            OnFocus();
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        if (OnPoint != null)
            OnPoint();
    }
}
