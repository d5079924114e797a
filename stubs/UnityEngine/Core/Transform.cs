// Stand-in for Unity's UnityEngine.Transform: place in the hierarchy (parent, children in sibling order) and position, rotation, scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue = Vector3.zero;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotationValue.eulerAngles; }
            set { localRotationValue = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
            set { localPositionValue = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue; }
            set { localRotationValue = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            // Multiplies the local scales down the parent chain axis by axis and ignores
            // rotations, while Unity's value also reflects how a rotated child sits inside a
            // parent scaled unevenly.
            get { return parentTransform == null ? localScaleValue : Multiply(parentTransform.lossyScale, localScaleValue); }
        }

        /// <summary>The matrix from local to world space (without the skew that non-uniform scales of parents would give).</summary>
        public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }

        /// <summary>The inverse of localToWorldMatrix: its rows are the world axes of this transform divided by their scale.</summary>
        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Vector3 scale = lossyScale;
                Vector3 offset = position;
                Vector3 rowX = rotation * Vector3.right / scale.x;
                Vector3 rowY = rotation * Vector3.up / scale.y;
                Vector3 rowZ = rotation * Vector3.forward / scale.z;
                Matrix4x4 matrix = new Matrix4x4();
                matrix.m00 = rowX.x;
                matrix.m01 = rowX.y;
                matrix.m02 = rowX.z;
                matrix.m03 = -Vector3.Dot(rowX, offset);
                matrix.m10 = rowY.x;
                matrix.m11 = rowY.y;
                matrix.m12 = rowY.z;
                matrix.m13 = -Vector3.Dot(rowY, offset);
                matrix.m20 = rowZ.x;
                matrix.m21 = rowZ.y;
                matrix.m22 = rowZ.z;
                matrix.m23 = -Vector3.Dot(rowZ, offset);
                matrix.m33 = 1f;
                return matrix;
            }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value, Vector3.up); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = FromToRotation(Vector3.up, value); }
        }

        /// <summary>
        /// Only a getter here, while Unity's right can also be set to turn the transform.
        /// </summary>
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 inParent = localPositionValue + localRotationValue * Multiply(localScaleValue, position);
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 inParent = parentTransform == null ? position : parentTransform.InverseTransformPoint(position);
            return Divide(Quaternion.Inverse(localRotationValue) * (inParent - localPositionValue), localScaleValue);
        }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

        public void Translate(float x, float y, float z, Transform relativeTo)
        {
            Vector3 translation = new Vector3(x, y, z);
            position += relativeTo != null ? relativeTo.TransformDirection(translation) : translation;
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) { Rotate(Quaternion.Euler(eulers), relativeTo); }

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) { Rotate(Quaternion.AngleAxis(angle, axis), relativeTo); }

        private void Rotate(Quaternion turn, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotationValue = localRotationValue * turn;
            else rotation = turn * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up); }

        private static Vector3 Multiply(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }

        private static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            Vector3 axis = Vector3.Cross(from, to);
            if (axis == Vector3.zero) axis = Vector3.Cross(from, Vector3.right) == Vector3.zero ? Vector3.up : Vector3.Cross(from, Vector3.right);
            return Quaternion.AngleAxis(Vector3.Angle(from, to), axis);
        }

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
            Transform oldParent = parentTransform;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            RemoveFromParent();
            parentTransform = parent;
            if (parent != null) parent.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                localScaleValue = parent == null ? worldScale : Divide(worldScale, parent.lossyScale);
            }
            OnParentChanged(oldParent, worldPositionStays);
            if (wasLive != owner.isLive) owner.PropagateLiveChange(owner.isLive);
        }

        /// <summary>Puts a copy that Instantiate made under its parent, as Unity places it.</summary>
        internal void PlaceClone(Transform source, Transform parent, bool worldPositionStays)
        {
            if (parent == null || worldPositionStays)
            {
                localPositionValue = source.position;
                localRotationValue = source.rotation;
            }
            if (parent != null) SetParent(parent, worldPositionStays);
        }

        /// <summary>Lets a derived Transform (RectTransform) adjust itself after SetParent placed it.</summary>
        internal virtual void OnParentChanged(Transform oldParent, bool worldPositionStays) { }

        internal void RemoveFromParent()
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = null;
        }

        /// <summary>Takes over the place, children and values of the Transform it replaces on the same GameObject.</summary>
        internal void TakePlaceOf(Transform old)
        {
            localPositionValue = old.localPositionValue;
            localRotationValue = old.localRotationValue;
            localScaleValue = old.localScaleValue;
            parentTransform = old.parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform child in children) child.parentTransform = this;
            old.children.Clear();
            old.parentTransform = null;
        }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// An index out of range raises the list's ArgumentOutOfRangeException here, unlike Unity,
        /// which throws a UnityException that the child is out of bounds.
        /// </summary>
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
            // As Unity's path lookup, an empty segment (a trailing '/') names no child.
            foreach (string part in name.Split('/', StringSplitOptions.RemoveEmptyEntries))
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
            // A root transform is left where it is here, whereas Unity's SetSiblingIndex also
            // reorders root objects in the scene.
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
