// Stand-in for Unity's engine UI: UnityEngine.UI.ScrollRect, a viewport over a larger content; a drag or a normalized position moves
// the content, kept within the viewport's range (no elastic overshoot, no inertia), and raises onValueChanged, as content moved
// otherwise (a tween, a script) does after the frame's updates.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Drags and the normalized-position setters move the content, and SetNormalizedPosition clamps
    /// it into the viewport's range using Measure. ValueChanged stores the content's
    /// anchoredPosition, so LateUpdate reports only moves made elsewhere.
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private float m_ScrollSensitivity = 1f;
        private readonly ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [NonSerialized] private Vector2 m_PointerStartLocalCursor;
        [NonSerialized] private Vector2 m_ContentStartPosition;
        [NonSerialized] private bool m_Dragging;
        [NonSerialized] private Vector2 m_PrevPosition;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        /// <summary>
        /// Stored only: this stub handles no scroll-wheel event, unlike Unity's ScrollRect, which
        /// scales wheel scrolling by this value.
        /// </summary>
        public float scrollSensitivity
        {
            get { return m_ScrollSensitivity; }
            set { m_ScrollSensitivity = value; }
        }

        /// <summary>
        /// Always zero in this stub; Unity's ScrollRect keeps the velocity that its inertia carries
        /// from frame to frame.
        /// </summary>
        public Vector2 velocity
        {
            get { return Vector2.zero; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        private Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set
            {
                // Raises onValueChanged at once in this stub; Unity's setter only moves the
                // content and leaves the report to its LateUpdate.
                if (SetNormalizedPosition(value, 0))
                    ValueChanged();
            }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set
            {
                if (SetNormalizedPosition(value, 1))
                    ValueChanged();
            }
        }

        private RectTransform viewRect
        {
            get { return (RectTransform)transform; }
        }

        /// <summary>
        /// 0 when the content's start (left, bottom) lines up with the viewport's, 1 when its end does.
        /// </summary>
        private float GetNormalizedPosition(int axis)
        {
            if (m_Content == null)
                return 0f;
            float viewMin, viewSize, contentMin, contentSize;
            Measure(axis, out viewMin, out viewSize, out contentMin, out contentSize);
            float hiddenLength = contentSize - viewSize;
            if (hiddenLength <= 0f || Mathf.Approximately(hiddenLength, 0f))
                return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / hiddenLength;
        }

        /// <summary>
        /// Moves the content to the position within the viewport's range; true when it moved.
        /// </summary>
        private bool SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null)
                return false;
            float viewMin, viewSize, contentMin, contentSize;
            Measure(axis, out viewMin, out viewSize, out contentMin, out contentSize);
            float offset = viewMin - Mathf.Clamp01(value) * (contentSize - viewSize) - contentMin;
            if (Mathf.Abs(offset) <= 0.01f)
                return false;
            Vector3 localPosition = m_Content.localPosition;
            if (axis == 0)
                localPosition.x += offset;
            else
                localPosition.y += offset;
            m_Content.localPosition = localPosition;
            return true;
        }

        /// <summary>
        /// The viewport's and the content's start and length along the axis (0 across, 1 up), in the viewport's local space.
        /// </summary>
        private void Measure(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            Rect view = viewRect.rect;
            Rect contentRect = m_Content.rect;
            Vector2 corner = viewRect.InverseTransformPoint(m_Content.TransformPoint(new Vector2(contentRect.xMin, contentRect.yMin)));
            Vector2 oppositeCorner = viewRect.InverseTransformPoint(m_Content.TransformPoint(new Vector2(contentRect.xMax, contentRect.yMax)));
            viewMin = axis == 0 ? view.xMin : view.yMin;
            viewSize = axis == 0 ? view.width : view.height;
            contentMin = axis == 0 ? Math.Min(corner.x, oppositeCorner.x) : Math.Min(corner.y, oppositeCorner.y);
            contentSize = axis == 0 ? Math.Abs(oppositeCorner.x - corner.x) : Math.Abs(oppositeCorner.y - corner.y);
        }

        /// <summary>
        /// As Unity's ScrollRect does in its LateUpdate: content that moved since the last report raises onValueChanged.
        /// </summary>
        protected virtual void LateUpdate()
        {
            if (m_Content != null && m_Content.anchoredPosition != m_PrevPosition)
                ValueChanged();
        }

        private void ValueChanged()
        {
            m_PrevPosition = m_Content.anchoredPosition;
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            // Any pointer button starts a drag here; Unity's ScrollRect ignores every button but
            // the left one.
            if (!IsActive() || m_Content == null)
                return;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive())
                return;
            Vector2 localCursor;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out localCursor);
            Vector2 position = m_ContentStartPosition + localCursor - m_PointerStartLocalCursor;
            MoveContent(position);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        /// <summary>
        /// Puts the content at the position along the axes it scrolls, then back within the viewport's range.
        /// </summary>
        private void MoveContent(Vector2 position)
        {
            Vector2 current = m_Content.anchoredPosition;
            if (!m_Horizontal)
                position.x = current.x;
            if (!m_Vertical)
                position.y = current.y;
            m_Content.anchoredPosition = position;
            if (m_Horizontal)
                SetNormalizedPosition(horizontalNormalizedPosition, 0);
            if (m_Vertical)
                SetNormalizedPosition(verticalNormalizedPosition, 1);
            if (m_Content.anchoredPosition != current)
                ValueChanged();
        }
    }
}
