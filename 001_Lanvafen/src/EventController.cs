/*
 * Keeps a registry of multicast delegates keyed by event name. AddListener combines a handler into
 * the entry for a name. RemoveListener subtracts it and drops the entry once it is empty.
 * TriggerEvent invokes each handler in the entry with the given arguments. OnListenerAdding and
 * OnListenerRemoving require that all handlers under one name share the same delegate type, and
 * throw otherwise. Names marked permanent survive ClearUpNonpermanentEvent, which removes every
 * other entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventController
{
    /// <summary>
    /// Maps an event name to its combined delegate. A key holds null between OnListenerAdding
    /// creating it and the handler being combined in.
    /// </summary>
    private Dictionary<string, Delegate> router = new Dictionary<string, Delegate>();

    /// <summary>
    /// Names exempt from ClearUpNonpermanentEvent. Add does not check for duplicates, so a name can
    /// appear more than once.
    /// </summary>
    private List<string> permanentEvent = new List<string>();

    /// <summary>
    /// Returns the live dictionary, not a copy, so callers can change dispatch directly.
    /// </summary>
    public Dictionary<string, Delegate> Router
    {
        get
        {
            return router;
        }
    }

    /// <summary>
    /// Only names that currently have an entry are marked. Marking before any listener is added
    /// does nothing.
    /// </summary>
    public void MarkAsPermanentEvent(string eventType)
    {
        if (router.ContainsKey(eventType))
        {
            permanentEvent.Add(eventType);
        }
    }

    public bool ContainEvent(string eventType)
    {
        return router.ContainsKey(eventType);
    }

    /// <summary>
    /// Keys are collected first and removed afterwards, because removing from a Dictionary while
    /// enumerating it throws InvalidOperationException.
    /// </summary>
    public void ClearUpNonpermanentEvent()
    {
        List<string> removeList = new List<string>();

        foreach (KeyValuePair<string, Delegate> kevv in router)
        {
            bool needRemove = true;

            for (int i = 0; i < permanentEvent.Count; i++)
            {
                if (kevv.Key == permanentEvent[i])
                {
                    needRemove = false;
                    break;
                }
            }

            if (needRemove)
            {
                removeList.Add(kevv.Key);
            }
        }

        foreach (string key in removeList)
        {
            router.Remove(key);
        }
    }

    /// <summary>
    /// OnListenerAdding must run first. It creates the key with a null value, so the indexer read
    /// below does not throw. It also rejects a mismatched delegate type before the cast could fail.
    /// Combining null with the handler yields the handler.
    /// </summary>
    public void AddListener(string eventType, Action handler)
    {
        OnListenerAdding(eventType, handler);

        router[eventType] = (Action)router[eventType] + handler;
    }

    public void AddListener<T>(string eventType, Action<T> handler)
    {
        OnListenerAdding(eventType, handler);

        router[eventType] = (Action<T>)router[eventType] + handler;
    }

    public void AddListener<T, U>(string eventType, Action<T, U> handler)
    {
        OnListenerAdding(eventType, handler);

        router[eventType] = (Action<T, U>)router[eventType] + handler;
    }

    public void AddListener<T, U, V>(string eventType, Action<T, U, V> handler)
    {
        OnListenerAdding(eventType, handler);

        router[eventType] = (Action<T, U, V>)router[eventType] + handler;
    }

    public void AddListener<T, U, V, W>(string eventType, Action<T, U, V, W> handler)
    {   
        OnListenerAdding(eventType, handler);

        router[eventType] = (Action<T, U, V, W>)router[eventType] + handler;
    }

    /// <summary>
    /// Subtracting a handler that is not in the list leaves the delegate unchanged. Removing the
    /// last handler yields null, and OnListenerRemoved then deletes the key.
    /// </summary>
    public void RemoveListener(string eventType, Action handler)
    {   
        if (OnListenerRemoving(eventType, handler))
        {
            router[eventType] = (Action)router[eventType] - handler;

            OnListenerRemoved(eventType);
        }
    }

    public void RemoveListener<T>(string eventType, Action<T> handler)
    {
        if (OnListenerRemoving(eventType, handler))
        {
            router[eventType] = (Action<T>)router[eventType] - handler;

            OnListenerRemoved(eventType);
        }
    }
    public void RemoveListener<T, U>(string eventType, Action<T, U> handler)
    {
        if (OnListenerRemoving(eventType, handler))
        {
            router[eventType] = (Action<T, U>)router[eventType] - handler;

            OnListenerRemoved(eventType);
        }
    }

    public void RemoveListener<T, U, V>(string eventType, Action<T, U, V> handler)
    {
        if (OnListenerRemoving(eventType, handler))
        {
            router[eventType] = (Action<T, U, V>)router[eventType] - handler;

            OnListenerRemoved(eventType);
        }
    }

    public void RemoveListener<T, U, V, W>(string eventType, Action<T, U, V, W> handler)
    {
        if (OnListenerRemoving(eventType, handler))
        {
            router[eventType] = (Action<T, U, V, W>)router[eventType] - handler;

            OnListenerRemoved(eventType);
        }
    }

    /// <summary>
    /// Works on a snapshot of the invocation list, so listeners added or removed inside callbacks
    /// do not change the current pass. An unknown name returns silently.
    /// </summary>
    public void TriggerEvent(string eventType)
    {

        Delegate tmp;

        if (!router.TryGetValue(eventType, out tmp))
        {
            return;
        }

        Delegate[] delegateList = tmp.GetInvocationList();

        for (int i = 0; i < delegateList.Length; i++)
        {
            Action callback = delegateList[i] as Action;

            // Returns rather than continuing, so handlers after a mismatched entry are not called.
            if (callback == null)
            {
                Debug.Log(eventType + " callback null");

                return;
            }

            callback();
        }
    }

    /// <summary>
    /// The cast uses the caller's T. If T differs from the type used at registration, for example
    /// an int argument for an Action&lt;float&gt; entry, the cast yields null and the loop ends
    /// after logging.
    /// </summary>
    public void TriggerEvent<T>(string eventType, T arg1)
    {

        Delegate tmp;

        if (!router.TryGetValue(eventType, out tmp))
        {
            return;
        }

        Delegate[] delegateList = tmp.GetInvocationList();

        for (int i = 0; i < delegateList.Length; i++)
        {
            Action<T> callback = delegateList[i] as Action<T>;

            if (callback == null)
            {
                Debug.Log(eventType + " callback null");

                return;
            }

            callback(arg1);
        }
    }

    public void TriggerEvent<T, U>(string eventType, T arg1, U arg2)
    {

        Delegate tmp;

        if (!router.TryGetValue(eventType, out tmp))
        {
            return;
        }

        Delegate[] delegateList = tmp.GetInvocationList();

        for (int i = 0; i < delegateList.Length; i++)
        {
            Action<T, U> callback = delegateList[i] as Action<T, U>;
            if (callback == null)
            {
                Debug.Log(eventType + " callback null");

                return;
            }

            callback(arg1, arg2);
        }
    }

    public void TriggerEvent<T, U, V>(string eventType, T arg1, U arg2, V arg3)
    {

        Delegate tmp;

        if (!router.TryGetValue(eventType, out tmp))
        {
            return;
        }

        Delegate[] delegateList = tmp.GetInvocationList();

        for (int i = 0; i < delegateList.Length; i++)
        {
            Action<T, U,V> callback = delegateList[i] as Action<T, U,V>;
            if (callback == null)
            {
                Debug.Log(eventType + " callback null");

                return;
            }

            callback(arg1, arg2, arg3);
        }
    }

    public void TriggerEvent<T, U, V, W>(string eventType, T arg1, U arg2, V arg3, W arg4)
    {

        Delegate tmp;

        if (!router.TryGetValue(eventType, out tmp))
        {
            return;
        }

        Delegate[] delegateList = tmp.GetInvocationList();


        for (int i = 0; i < delegateList.Length; i++)
        {
            Action<T, U, V, W> callback = delegateList[i] as Action<T, U, V, W>;
            if (callback == null)
            {
                Debug.Log(eventType + " callback null");

                return;
            }

            callback(arg1, arg2, arg3, arg4);
        }
    }

    /// <summary>
    /// Creates an empty entry for a new name. It then throws if the existing non-null delegate has
    /// a different runtime type. For example, a name holding Action&lt;int&gt; rejects an
    /// Action&lt;string&gt; handler.
    /// </summary>
    private void OnListenerAdding(string eventType, Delegate listenerBeingAdd)
    {
        if (!router.ContainsKey(eventType))
        {
            router.Add(eventType, null);
        }

        Delegate d = router[eventType];

        //如果事件对象不为空则必须参数类型一至
        if (d != null && d.GetType() != listenerBeingAdd.GetType())
        {
            throw new Exception("different type");
        }
    }

    /// <summary>
    /// Returns false for an unknown name so the caller skips the subtraction. It applies the same
    /// type check as adding.
    /// </summary>
    private bool OnListenerRemoving(string eventType, Delegate listenerBeingRemoved)
    {
        if (!router.ContainsKey(eventType))
        {
            return false;
        }

        Delegate d = router[eventType];

        if (d != null && d.GetType() != listenerBeingRemoved.GetType())
        {
            throw new Exception("different type");
        }

        return true;
    }

    /// <summary>
    /// Deletes the entry when subtraction leaves null, so ContainEvent reports false for names with
    /// no handlers left.
    /// </summary>
    private void OnListenerRemoved(string eventType)
    {
        if (router.ContainsKey(eventType) && router[eventType] == null)
        {
            router.Remove(eventType);
        }
    }
}
