// Stand-in for DOTween's DG.Tweening.Tweener: a tween of one value from its start to an end value.
namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        internal Ease ease = Ease.OutQuad;

        /// <summary>Starts the tween again from the given value, over newDuration seconds when that is above 0.</summary>
        public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1);
    }
}
