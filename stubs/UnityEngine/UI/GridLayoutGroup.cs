// Stand-in for Unity's engine UI: UnityEngine.UI.GridLayoutGroup, children in cells of one size, a fixed number of rows or columns if asked.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint
        {
            Flexible,
            FixedColumnCount,
            FixedRowCount
        }

        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Spacing = Vector2.zero;
        [SerializeField] private Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] private int m_ConstraintCount = 2;

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set { m_CellSize = value; }
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        public Constraint constraint
        {
            get { return m_Constraint; }
            set { m_Constraint = value; }
        }

        public int constraintCount
        {
            get { return m_ConstraintCount; }
            set { m_ConstraintCount = Mathf.Max(1, value); }
        }

        internal override string Settings()
        {
            return base.Settings() + "," + m_CellSize + m_Spacing + m_Constraint + m_ConstraintCount;
        }

        /// <summary>Row by row from the upper left: as many columns as fit the width, or as the constraint fixes.</summary>
        internal override void Place(List<RectTransform> children, Vector2 size)
        {
            int columns;
            if (m_Constraint == Constraint.FixedColumnCount)
                columns = m_ConstraintCount;
            else if (m_Constraint == Constraint.FixedRowCount)
                columns = Mathf.Max(1, Mathf.CeilToInt(children.Count / (float)m_ConstraintCount));
            else
                columns = Mathf.Max(1, Mathf.FloorToInt((size.x - padding.horizontal + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
            // Cells start at the padding's top-left corner with no shift for childAlignment, while
            // Unity's grid moves the whole block of cells within the rect by that alignment.
            for (int i = 0; i < children.Count; i++)
                PlaceChild(children[i], padding.left + i % columns * (m_CellSize.x + m_Spacing.x), padding.top + i / columns * (m_CellSize.y + m_Spacing.y), m_CellSize);
        }
    }
}
