// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions: ease, delay, loops, OnComplete, and Append / Join on a Sequence.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tweener, Ease ease) where T : Tweener
        {
            tweener.ease = ease;
            return tweener;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        /// <summary>-1 loops forever; each loop starts again from the start value.</summary>
        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.loops = loops;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        /// <summary>Places the tween at the end of the sequence.</summary>
        public static Sequence Append(this Sequence sequence, Tween tween)
        {
            sequence.Place(sequence.Duration, tween);
            return sequence;
        }

        /// <summary>Places the tween at the start of the one placed last, so the two play together.</summary>
        public static Sequence Join(this Sequence sequence, Tween tween)
        {
            sequence.Place(sequence.LastStart, tween);
            return sequence;
        }
    }
}
