// Stand-in for DOTween's DG.Tweening.Ease: the eases that the files set, and OutQuad, the one a tween has by default.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InOutSine,
        OutQuad,
        OutExpo
    }

    internal static class EaseCurve
    {
        /// <summary>Share of the way from start to end value at the given share of the duration.</summary>
        internal static float Evaluate(Ease ease, float time)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return time;
                case Ease.InOutSine:
                    return -0.5f * (MathF.Cos(MathF.PI * time) - 1f);
                case Ease.OutExpo:
                    return time >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * time);
                default:
                    return -time * (time - 2f);
            }
        }
    }
}
