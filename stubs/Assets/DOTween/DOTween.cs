// Stand-in for DOTween's DG.Tweening.DOTween: Init, Sequence and the generic To tweens.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static void Init()
        {
            TweenUpdater.EnsureInstance();
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(getter, setter, endValue, duration, Interpolation.Float);
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return new ValueTweener<Vector2>(getter, setter, endValue, duration, Interpolation.Vector2);
        }

        /// <summary>A tween of no target: the setter gets each value from startValue to endValue.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return new ValueTweener<float>(() => startValue, setter, endValue, duration, Interpolation.Float);
        }
    }
}
