// Stand-in for Unity's engine UI: UnityEngine.UI.HorizontalOrVerticalLayoutGroup, children in a row or a column with spacing between.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] private float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        internal abstract bool isVertical { get; }

        internal override string Settings()
        {
            return base.Settings() + "," + m_Spacing;
        }

        internal override void Place(List<RectTransform> children, Vector2 size)
        {
            float along = isVertical ? padding.top : padding.left;
            foreach (RectTransform child in children)
            {
                // Children keep their own size: nothing here stretches or expands them, as Unity's
                // childControl and childForceExpand settings can.
                Vector2 childSize = child.rect.size;
                if (isVertical)
                    PlaceChild(child, padding.left, along, childSize);
                else
                    PlaceChild(child, along, padding.top, childSize);
                along += (isVertical ? childSize.y : childSize.x) + m_Spacing;
            }
        }
    }
}
