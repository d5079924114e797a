// Stand-in for Unity's engine UI: UnityEngine.Events.UnityEventBase, the listener list that UnityEvent calls in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> m_Calls = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            m_Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            m_Calls.RemoveAll(listener => listener.Equals(call));
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        // A listener added or removed while the event runs counts from the next Invoke on.
        protected Delegate[] Calls()
        {
            return m_Calls.ToArray();
        }
    }
}
