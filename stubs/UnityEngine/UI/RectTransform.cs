// Stand-in for Unity's engine UI: UnityEngine.RectTransform, the Transform of a UI object: a rect placed by anchors in its parent's rect.
// The rect's pivot sits at localPosition, which follows anchoredPosition: a change of the anchors, pivot or size (here or in a parent)
// keeps anchoredPosition and moves localPosition. A root Canvas covers the screen, so a UI object's world x and y are screen pixels.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchoredPosition;
        // The localPosition (x, y) this RectTransform last put there; another value means code moved the Transform itself.
        [SerializeField] private Vector2 m_DrivenPosition;

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { ChangeLayout(() => m_AnchorMin = value); }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { ChangeLayout(() => m_AnchorMax = value); }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { ChangeLayout(() => m_SizeDelta = value); }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { ChangeLayout(() => m_Pivot = value); }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Sync();
                return m_AnchoredPosition;
            }
            set
            {
                m_AnchoredPosition = value;
                Apply();
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - m_SizeDelta * m_Pivot; }
            set
            {
                Vector2 offset = value - offsetMin;
                ChangeLayout(() =>
                {
                    m_SizeDelta -= offset;
                    m_AnchoredPosition += offset * (Vector2.one - m_Pivot);
                });
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + m_SizeDelta * (Vector2.one - m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                ChangeLayout(() =>
                {
                    m_SizeDelta += offset;
                    m_AnchoredPosition += offset * m_Pivot;
                });
            }
        }

        /// <summary>
        /// The rect in local space, around the pivot: the part of the parent's rect between the anchors, grown by sizeDelta.
        /// </summary>
        public Rect rect
        {
            get
            {
                Vector2 size = m_SizeDelta;
                if (parentTransform is RectTransform parentRect)
                    size += parentRect.rect.size * (m_AnchorMax - m_AnchorMin);
                else if (GetComponent<Canvas>() != null)
                    size = new Vector2(Screen.width, Screen.height);
                return new Rect(-m_Pivot * size, size);
            }
        }

        /// <summary>
        /// Where in the parent's local space the pivot sits when anchoredPosition is zero.
        /// </summary>
        private Vector2 AnchorReference(Transform parent)
        {
            if (!(parent is RectTransform parentRectTransform))
                return Vector2.zero;
            Rect parentRect = parentRectTransform.rect;
            Vector2 anchorPivot = m_AnchorMin + (m_AnchorMax - m_AnchorMin) * m_Pivot;
            return parentRect.position + anchorPivot * parentRect.size;
        }

        private void Sync()
        {
            Sync(parentTransform);
        }

        private void Sync(Transform parent)
        {
            Vector2 local = localPositionValue;
            if (local == m_DrivenPosition)
                return;
            m_AnchoredPosition = local - AnchorReference(parent);
            m_DrivenPosition = local;
        }

        private void Apply()
        {
            Vector2 local = AnchorReference(parentTransform) + m_AnchoredPosition;
            localPositionValue = new Vector3(local.x, local.y, localPositionValue.z);
            m_DrivenPosition = local;
        }

        /// <summary>
        /// Changes this rect while this object and every RectTransform below it keep their anchoredPosition.
        /// </summary>
        private void ChangeLayout(Action change)
        {
            List<RectTransform> placed = new List<RectTransform>();
            CollectRectTransforms(this, placed);
            foreach (RectTransform rectTransform in placed)
                rectTransform.Sync();
            change();
            foreach (RectTransform rectTransform in placed)
                rectTransform.Apply();
        }

        private static void CollectRectTransforms(Transform current, List<RectTransform> placed)
        {
            if (current is RectTransform rectTransform)
                placed.Add(rectTransform);
            foreach (Transform child in current.children)
                CollectRectTransforms(child, placed);
        }

        /// <summary>
        /// Parented with worldPositionStays false, a RectTransform keeps its anchoredPosition in the new parent; otherwise its world place.
        /// </summary>
        internal override void OnParentChanged(Transform oldParent, bool worldPositionStays)
        {
            if (worldPositionStays)
            {
                m_DrivenPosition = new Vector2(float.NaN, float.NaN);
                Sync();
                return;
            }
            Sync(oldParent);
            ChangeLayout(() => { });
        }
    }
}
