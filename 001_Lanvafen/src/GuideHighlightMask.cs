/*
 * Draws a darkening overlay with a rectangular hole over a target control and lets clicks through
 * only inside that hole. SetTarget marks the vertices dirty. OnPopulateMesh then rebuilds four
 * quads around the target's rectangle, converted into this graphic's local space.
 * IsRaycastLocationValid blocks raycasts everywhere except over the target. With no target, the
 * overlay is one full quad and blocks every click.
 */
namespace UnityEngine.UI
{
    /// <summary>
    /// 新手引导的遮罩：整个界面变暗，只留出目标控件的位置；点击穿过留出的位置落到目标上，其余位置被挡住
    /// </summary>
    public class GuideHighlightMask : MaskableGraphic, ICanvasRaycastFilter
    {
        private RectTransform target;

        /// <summary>
        /// 设置要留出的控件，null时整个界面都被遮住
        /// </summary>
        public void SetTarget(RectTransform rectTransform)
        {
            target = rectTransform;
            SetVerticesDirty();
        }

        /// <summary>
        /// 目标在遮罩自身坐标中的范围
        /// </summary>
        private Rect TargetRect()
        {
            Rect rect = target.rect;
            // Both corners pass through world space, so any scale, rotation or nesting between
            // target and mask is accounted for. Min and Abs keep the rect valid if the conversion
            // flips an axis.
            Vector3 min = rectTransform.InverseTransformPoint(target.TransformPoint(rect.min));
            Vector3 max = rectTransform.InverseTransformPoint(target.TransformPoint(rect.max));
            return new Rect(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y), Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y));
        }

        /// <summary>
        /// 目标四周各一块：下、上、左、右
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect outer = rectTransform.rect;
            if (target == null)
            {
                AddQuad(vh, outer.xMin, outer.yMin, outer.xMax, outer.yMax);
                return;
            }
            Rect inner = TargetRect();
            // The bottom and top strips span the full width. The left and right strips fill only
            // the band between them, so no area is drawn twice.
            AddQuad(vh, outer.xMin, outer.yMin, outer.xMax, inner.yMin);
            AddQuad(vh, outer.xMin, inner.yMax, outer.xMax, outer.yMax);
            AddQuad(vh, outer.xMin, inner.yMin, inner.xMin, inner.yMax);
            AddQuad(vh, inner.xMax, inner.yMin, outer.xMax, inner.yMax);
        }

        private void AddQuad(VertexHelper vh, float xMin, float yMin, float xMax, float yMax)
        {
            UIVertex[] quad = new UIVertex[4];
            // Corners go bottom-left, top-left, top-right, bottom-right, the order AddUIVertexQuad
            // splits into two triangles.
            Vector3[] corners = { new Vector3(xMin, yMin), new Vector3(xMin, yMax), new Vector3(xMax, yMax), new Vector3(xMax, yMin) };
            for (int i = 0; i < 4; i++)
            {
                quad[i].position = corners[i];
                quad[i].color = color;
            }
            vh.AddUIVertexQuad(quad);
        }

        /// <summary>
        /// 目标范围内的点击穿过遮罩
        /// </summary>
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            if (target == null)
                return true;
            return !RectTransformUtility.RectangleContainsScreenPoint(target, sp, eventCamera);
        }
    }
}
