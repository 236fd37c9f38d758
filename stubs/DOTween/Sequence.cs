// Stand-in for DOTween (DG.Tweening): a timeline of nested tweens and intervals played as one tween.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private readonly List<Entry> _entries = new List<Entry>();
        private float _lastInsertTime;

        private sealed class Entry
        {
            public Tween tween;
            public float start;
        }

        internal Sequence() : base(0f)
        {
            easeType = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            Insert(t, duration);
            return this;
        }

        public Sequence Join(Tween t)
        {
            Insert(t, _lastInsertTime);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += Mathf.Max(interval, 0f);
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            interval = Mathf.Max(interval, 0f);
            foreach (Entry e in _entries)
                e.start += interval;
            _lastInsertTime += interval;
            duration += interval;
            return this;
        }

        private void Insert(Tween t, float at)
        {
            if (t == null || !t.active || t.sequenceParent != null)
                return;
            TweenManager.Remove(t);
            t.sequenceParent = this;
            _lastInsertTime = at;
            var entry = new Entry { tween = t, start = at + t.delay };
            _entries.Add(entry);
            duration = Mathf.Max(duration, entry.start + t.duration);
        }

        internal override void Startup()
        {
        }

        // Nested tweens are moved in the order they were added; those not reached yet are left alone.
        internal override void Apply(float at)
        {
            float t = EaseManager.Evaluate(easeType, at, duration) * duration;
            foreach (Entry e in _entries.ToArray())
            {
                if (!active)
                    return;
                Tween nested = e.tween;
                if (!nested.active || nested.isComplete || t < e.start)
                    continue;
                nested.GotoPosition(t - e.start);
            }
        }

        internal override void Killed()
        {
            foreach (Entry e in _entries)
            {
                e.tween.active = false;
                e.tween.Killed();
            }
        }
    }
}
