// Stand-in for DOTween's DG.Tweening.TweenExtensions: Play, Kill and IsActive on a tween.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>Tweens play from when they are made (nothing pauses them), so this only hands the tween on.</summary>
        public static T Play<T>(this T tween) where T : Tween
        {
            return tween;
        }

        /// <summary>Stops the tween for good; with complete, it first goes to its end and calls OnComplete.</summary>
        public static void Kill(this Tween tween, bool complete = false)
        {
            if (!tween.active)
            {
                return;
            }
            if (complete)
            {
                tween.Complete();
                return;
            }
            tween.active = false;
        }

        public static bool IsActive(this Tween tween)
        {
            return tween.active;
        }
    }
}
