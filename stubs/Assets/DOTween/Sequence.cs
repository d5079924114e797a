// Stand-in for DOTween's DG.Tweening.Sequence: tweens placed on one timeline, one after the other (Append) or together (Join).
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        private float lastStart;
        private float duration;

        internal override float Duration
        {
            get { return duration; }
        }

        internal void Place(float start, Tween tween)
        {
            tween.inSequence = true;
            items.Add(new KeyValuePair<float, Tween>(start, tween));
            lastStart = start;
            duration = Math.Max(duration, start + tween.Duration);
        }

        internal float LastStart
        {
            get { return lastStart; }
        }

        internal override void GoTo(float time)
        {
            foreach (KeyValuePair<float, Tween> item in items)
            {
                if (time >= item.Key)
                {
                    item.Value.GoTo(Math.Min(time - item.Key, item.Value.Duration));
                }
            }
        }
    }
}
