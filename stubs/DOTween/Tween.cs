// Stand-in for DOTween (DG.Tweening): a tween's clock (delay, position, time scale) and its callbacks.
using System;
using DG.Tweening.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        public float timeScale = 1f;
        internal float delay;
        internal float elapsedDelay;
        internal float duration;
        internal float position;
        internal Ease easeType = Ease.OutQuad;
        internal bool isIndependentUpdate;
        internal bool autoKill = true;
        internal bool active = true;
        internal bool isPlaying = true;
        internal bool startupDone;
        internal bool isComplete;
        internal Sequence sequenceParent;
        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;

        internal Tween(float duration)
        {
            this.duration = Mathf.Max(duration, 0f);
        }

        // True when the object the tween animates has been destroyed.
        internal virtual bool TargetGone
        {
            get { return false; }
        }

        // Reads the values the tween starts from; runs when the tween first plays.
        internal abstract void Startup();

        // Sets what the tween animates to its state at the given position.
        internal abstract void Apply(float at);

        // One frame of a tween that runs on its own: the delay first, then the position.
        internal void Advance(float deltaTime)
        {
            if (elapsedDelay < delay)
            {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay)
                    return;
                deltaTime = elapsedDelay - delay;
            }
            GotoPosition(position + deltaTime);
        }

        internal void GotoPosition(float to)
        {
            if (!active)
                return;
            if (!startupDone)
            {
                startupDone = true;
                Startup();
                Call(onStart);
                if (!active)
                    return;
            }
            position = Mathf.Clamp(to, 0f, duration);
            Apply(position);
            if (!active)
                return;
            Call(onUpdate);
            if (!active || isComplete || position < duration)
                return;
            isComplete = true;
            Call(onComplete);
            if (active && autoKill && sequenceParent == null)
                Kill(false);
        }

        internal void Kill(bool complete)
        {
            if (!active)
                return;
            if (complete && !isComplete)
            {
                elapsedDelay = delay;
                GotoPosition(duration);
                if (!active)
                    return;
            }
            active = false;
            Killed();
            TweenManager.Remove(this);
        }

        internal virtual void Killed()
        {
        }

        private static void Call(TweenCallback callback)
        {
            if (callback == null)
                return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal readonly Object target;

        internal Tweener(float duration, Object target) : base(duration)
        {
            this.target = target;
        }

        internal override bool TargetGone
        {
            get { return !ReferenceEquals(target, null) && target == null; }
        }
    }
}
