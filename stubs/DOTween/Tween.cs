// Stand-in for DOTween's DG.Tweening.Tween: a timed change that plays on the engine's frames from when it is made, with delay, loops and OnComplete.
namespace DG.Tweening
{
    public abstract class Tween
    {
        /// <summary>False once killed; a tween is killed when it completes.</summary>
        internal bool active = true;
        /// <summary>A tween placed in a Sequence is moved by the Sequence only.</summary>
        internal bool inSequence;
        internal float delay;
        internal float elapsedDelay;
        /// <summary>Seconds into the current loop.</summary>
        internal float position;
        /// <summary>-1 loops forever.</summary>
        internal int loops = 1;
        internal int completedLoops;
        internal TweenCallback onComplete;
        /// <summary>What a shortcut tweens, so that DOKill finds it.</summary>
        internal object target;

        protected Tween()
        {
            TweenUpdater.Add(this);
        }

        /// <summary>Seconds of one loop.</summary>
        internal abstract float Duration { get; }

        /// <summary>Sets the target to its value at the given second of a loop.</summary>
        internal abstract void GoTo(float time);

        internal void Update(float deltaTime)
        {
            if (elapsedDelay < delay)
            {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay)
                {
                    return;
                }
                deltaTime = elapsedDelay - delay;
            }
            position += deltaTime;
            while (position >= Duration)
            {
                if (Duration <= 0f || (loops >= 0 && completedLoops + 1 >= loops))
                {
                    Complete();
                    return;
                }
                completedLoops++;
                position -= Duration;
            }
            GoTo(position);
        }

        /// <summary>Goes to the end value, calls OnComplete and kills the tween.</summary>
        internal void Complete()
        {
            GoTo(Duration);
            active = false;
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
