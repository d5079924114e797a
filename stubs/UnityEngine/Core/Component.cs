// Stand-in for Unity's UnityEngine.Component: a part of a GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { ThrowIfDestroyed(); return owner; } }

        public Transform transform { get { ThrowIfDestroyed(); return owner.transform; } }

        public bool CompareTag(string tag) { return gameObject.tag == tag; }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObject.GetComponentsInChildren(type, includeInactive); }

        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return gameObject.GetComponentsInParent<T>(includeInactive); }


        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (this is Transform) { owner.DestroyNow(); return; }
            OnDestroying();
            owner.components.Remove(this);
            destroyed = true;
        }

        /// <summary>Tells the component that its object started (true) or stopped (false) being active in the scene.</summary>
        internal virtual void OnLiveChanged(bool live) { }

        /// <summary>Lets a component react before it is removed (MonoBehaviour calls OnDisable and OnDestroy).</summary>
        internal virtual void OnDestroying() { }
    }
}
