// Stand-in for Unity's UnityEngine.Transform: place in the hierarchy (parent, children in sibling order) and position, rotation, scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentTransform) return;
            bool wasLive = owner.isLive;
            RemoveFromParent();
            parentTransform = parent;
            if (parent != null) parent.children.Add(this);
            if (wasLive != owner.isLive) owner.PropagateLiveChange(owner.isLive);
        }

        /// <summary>Puts a copy that Instantiate made under its parent, as Unity places it.</summary>
        internal void PlaceClone(Transform source, Transform parent, bool worldPositionStays)
        {
            if (parent != null) SetParent(parent, worldPositionStays);
        }

        internal void RemoveFromParent()
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = null;
        }

        /// <summary>Takes over the place, children and values of the Transform it replaces on the same GameObject.</summary>
        internal void TakePlaceOf(Transform old)
        {
            parentTransform = old.parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform child in children) child.parentTransform = this;
            old.children.Clear();
            old.parentTransform = null;
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public Transform root
        {
            get
            {
                Transform current = this;
                while (current.parentTransform != null) current = current.parentTransform;
                return current;
            }
        }

        /// <summary>Finds a child by name, or a descendant by path ("Child/Grandchild").</summary>
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                current = current.FindDirectChild(part);
                if (current == null) return null;
            }
            return current;
        }

        public Transform FindChild(string name) { return Find(name); }

        private Transform FindDirectChild(string name)
        {
            foreach (Transform child in children)
                if (child.owner.name == name) return child;
            return null;
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform current = this; current != null; current = current.parentTransform)
                if (current == parent) return true;
            return false;
        }

        public int GetSiblingIndex() { return parentTransform == null ? SceneObjects.RootIndex(owner) : parentTransform.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null) return;
            List<Transform> siblings = parentTransform.children;
            siblings.Remove(this);
            siblings.Insert(System.Math.Max(0, System.Math.Min(index, siblings.Count)), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray()) child.SetParent(null);
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }
}
