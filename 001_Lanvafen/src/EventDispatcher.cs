/*
 * Static facade over one shared EventController, so any code can add, remove and trigger named
 * events without holding a controller reference. Every method forwards its arguments unchanged.
 * Listeners stay registered until they are removed or cleared by ClearUpNonpermanentEvent.
 */
using System;
using System.Collections.Generic;

public class EventDispatcher
{
    /// <summary>
    /// Created once when the type initializes and never replaced, so all callers share one
    /// registry.
    /// </summary>
    private static EventController eventController = new EventController();

    /// <summary>
    /// Exposes the controller's live dictionary. Edits made through it change dispatch.
    /// </summary>
    public static Dictionary<string, Delegate> router
    {
        get { return eventController.Router; }
    }

    /// <summary>
    /// Forwards to MarkAsPermanentEvent. The name must already have a listener, or the mark is
    /// ignored.
    /// </summary>
    public static void MakeAsPermanentEvent(string eventType)
    {
        eventController.MarkAsPermanentEvent(eventType);
    }

    public static void ClearUpNonpermanentEvent()
    {
        eventController.ClearUpNonpermanentEvent();
    }

    public static void AddListener(string eventType, Action handler)
    {
        eventController.AddListener(eventType, handler);
    }

    public static void AddListener<T>(string eventType, Action<T> handler)
    {
        eventController.AddListener(eventType, handler);
    }

    public static void AddListener<T, U>(string eventType, Action<T, U> handler)
    {
        eventController.AddListener(eventType, handler);
    }

    public static void AddListener<T, U, V>(string eventType, Action<T, U, V> handler)
    {
        eventController.AddListener(eventType, handler);
    }

    public static void AddListener<T, U, V, W>(string eventType, Action<T, U, V, W> handler)
    {
        eventController.AddListener(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action handler)
    {
        eventController.RemoveListener(eventType, handler);
    }

    public static void RemoveListener<T>(string eventType, Action<T> handler)
    {
        eventController.RemoveListener(eventType, handler);
    }

    public static void RemoveListener<T, U>(string eventType, Action<T, U> handler)
    {
        eventController.RemoveListener(eventType, handler);
    }

    public static void RemoveListener<T, U, V>(string eventType, Action<T, U, V> handler)
    {
        eventController.RemoveListener(eventType, handler);
    }

    public static void RemoveListener<T, U, V, W>(string eventType, Action<T, U, V, W> handler)
    {
        eventController.RemoveListener(eventType, handler);
    }

    public static void TriggerEvent(string eventType)
    {
        eventController.TriggerEvent(eventType);
    }

    /// <summary>
    /// Type arguments are inferred at the call site and must match the registered handler exactly.
    /// For example, passing 5 infers int, so an event registered as Action&lt;float&gt; logs
    /// "callback null" and runs nothing.
    /// </summary>
    public static void TriggerEvent<T>(string eventType, T arg1)
    {
        eventController.TriggerEvent(eventType, arg1);
    }

    public static void TriggerEvent<T, U>(string eventType, T arg1, U arg2)
    {
        eventController.TriggerEvent(eventType, arg1, arg2);
    }

    public static void TriggerEvent<T, U, V>(string eventType, T arg1, U arg2, V arg3)
    {
        eventController.TriggerEvent(eventType, arg1, arg2, arg3);
    }

    public static void TriggerEvent<T, U, V, W>(string eventType, T arg1, U arg2, V arg3, W arg4)
    {
        eventController.TriggerEvent(eventType, arg1, arg2, arg3, arg4);
    }
}
