using System;
using UnityEngine;

namespace Utilities
{
    /// <summary>
    /// A curve played once over time: from its first Update, Value follows Curve until the last
    /// key's time, then the curve stops and Value keeps its end value. Stop ends it early.
    /// </summary>
    [Serializable]
    public class AnimationCurveEx
    {
        public enum AnimationState
        {
            Updating,
            Stopped
        }

        public AnimationCurve Curve = new AnimationCurve();

        private float time;

        public AnimationState State { get; private set; }

        public float Value { get; private set; }

        public void Update()
        {
            if (State != AnimationState.Updating)
            {
                return;
            }

            time += Time.deltaTime;
            float endTime = Curve.length > 0 ? Curve.keys[Curve.length - 1].time : 0f;
            Value = Curve.Evaluate(Mathf.Min(time, endTime));
            if (time >= endTime)
            {
                State = AnimationState.Stopped;
            }
        }

        public void Stop()
        {
            State = AnimationState.Stopped;
        }
    }
}
