// Stand-in for DOTween's DO* shortcuts (ShortcutExtensions and its UI module): tweens of a transform's, a UI element's or a canvas group's values.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Builds each tween either through DOTween.To or as a ValueTweener with an Interpolation
    /// blend; single-axis shortcuts read the current vector on every step and write back only their
    /// axis, so the other axes follow any changes made meanwhile. Only the canvas-group fade sets a
    /// target, so DOKill on a transform or graphic finds none of the other tweens, whereas
    /// DOTween's shortcuts all set their target. DOAnchorPosX takes no snapping argument here,
    /// unlike DOTween's.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            Tweener tween = DOTween.To(() => target.alpha, value => target.alpha = value, endValue, duration);
            tween.target = target;
            return tween;
        }

        /// <summary>Kills the tweens made on this target by the shortcuts that record it (the canvas group's fade); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenUpdater.Kill(target, complete);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.To(() => target.color.a, value =>
            {
                Color color = target.color;
                color.a = value;
                target.color = color;
            }, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new ValueTweener<Color>(() => target.color, value => target.color = value, endValue, duration, Interpolation.Color);
        }

        /// <summary>With snapping, the position takes whole numbers only; so in DOAnchorPosY and DOSizeDelta.</summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.anchoredPosition, value => target.anchoredPosition = Snap(value, snapping), endValue, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.To(() => target.anchoredPosition.x, value => target.anchoredPosition = new Vector2(value, target.anchoredPosition.y), endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.anchoredPosition.y, value => target.anchoredPosition = Snap(new Vector2(target.anchoredPosition.x, value), snapping), endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.sizeDelta, value => target.sizeDelta = Snap(value, snapping), endValue, duration);
        }

        private static Vector2 Snap(Vector2 value, bool snapping)
        {
            return snapping ? new Vector2(Mathf.Round(value.x), Mathf.Round(value.y)) : value;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(() => target.position, value => target.position = value, endValue, duration, Interpolation.Vector3);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.position.y, value =>
            {
                Vector3 position = target.position;
                position.y = value;
                target.position = position;
            }, endValue, duration);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.position.z, value =>
            {
                Vector3 position = target.position;
                position.z = value;
                target.position = position;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localPosition.y, value =>
            {
                Vector3 position = target.localPosition;
                position.y = value;
                target.localPosition = position;
            }, endValue, duration);
        }

        /// <summary>Turns the shortest way to the given euler angles.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Quaternion>(() => target.rotation, value => target.rotation = value, Quaternion.Euler(endValue), duration, Interpolation.Quaternion);
        }

        /// <summary>Turns the shortest way to the given local euler angles.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return target.DOLocalRotateQuaternion(Quaternion.Euler(endValue), duration);
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return new ValueTweener<Quaternion>(() => target.localRotation, value => target.localRotation = value, endValue, duration, Interpolation.Quaternion);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(() => target.localScale, value => target.localScale = value, endValue, duration, Interpolation.Vector3);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localScale.y, value =>
            {
                Vector3 scale = target.localScale;
                scale.y = value;
                target.localScale = scale;
            }, endValue, duration);
        }
    }
}
