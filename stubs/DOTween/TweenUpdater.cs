// Stand-in for DOTween's hidden [DOTween] object: a MonoBehaviour on a DontDestroyOnLoad GameObject that moves the playing tweens each frame.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class TweenUpdater : MonoBehaviour
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static TweenUpdater instance;

        internal static void Add(Tween tween)
        {
            EnsureInstance();
            tweens.Add(tween);
        }

        internal static void EnsureInstance()
        {
            if (instance == null)
            {
                GameObject holder = new GameObject("[DOTween]");
                DontDestroyOnLoad(holder);
                instance = holder.AddComponent<TweenUpdater>();
            }
        }

        internal static int Kill(object target, bool complete)
        {
            Tween[] found = tweens.Where(tween => tween.active && tween.target == target).ToArray();
            foreach (Tween tween in found)
            {
                tween.Kill(complete);
            }
            return found.Length;
        }

        private void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active || tween.inSequence)
                {
                    continue;
                }
                try
                {
                    tween.Update(Time.deltaTime);
                }
                catch (System.Exception exception)
                {
                    // As DOTween's safe mode: a tween whose target or callback fails is killed, the others go on.
                    tween.active = false;
                    Debug.LogWarning(exception);
                }
            }
            tweens.RemoveAll(tween => !tween.active || tween.inSequence);
        }
    }
}
