// Stand-in for DOTween's typed tweeners (TweenerCore): moves a value through its getter and setter. The start value is read when the tween first moves.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> interpolate;
        private readonly T endValue;
        private T startValue;
        private bool started;
        private float duration;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> interpolate)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.interpolate = interpolate;
        }

        internal override float Duration
        {
            get { return duration; }
        }

        internal override void GoTo(float time)
        {
            if (!started)
            {
                startValue = getter();
                started = true;
            }
            float share = duration > 0f ? EaseCurve.Evaluate(ease, Math.Min(time / duration, 1f)) : 1f;
            setter(interpolate(startValue, endValue, share));
        }

        public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1)
        {
            startValue = newStartValue is T value ? value : (T)Convert.ChangeType(newStartValue, typeof(T));
            started = true;
            if (newDuration > 0f)
            {
                duration = newDuration;
            }
            position = 0f;
            completedLoops = 0;
            setter(startValue);
            return this;
        }
    }
}
