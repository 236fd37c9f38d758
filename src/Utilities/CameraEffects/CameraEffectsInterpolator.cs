using UnityEngine;

namespace Utilities.CameraEffects
{
    /// <summary>
    /// One named camera effect. It runs its time from 0 to 1 (or back, reversed) in Duration
    /// seconds divided by TimeScale, for the given number of loops (0 or less: until stopped).
    /// There is no camera image here for it to change.
    /// </summary>
    public class CameraEffectsInterpolator
    {
        public float Duration = 1f;
        public float TimeScale = 1f;
        public float Time;
        public int Loops = 1;

        private PlayMode mode;

        public InterpolatorState State { get; private set; }

        public void Play(PlayMode playMode = PlayMode.Normal, int loops = 1)
        {
            mode = playMode;
            Loops = loops;
            Time = playMode == PlayMode.Reversed ? 1f : 0f;
            State = InterpolatorState.Playing;
        }

        public void Stop()
        {
            State = InterpolatorState.Stopped;
        }

        public void Reset()
        {
            State = InterpolatorState.Stopped;
            Time = 0f;
        }

        public void SetTimeAndUpdate(float time)
        {
            Time = Mathf.Clamp01(time);
        }

        internal void Advance(float deltaTime)
        {
            if (State != InterpolatorState.Playing)
                return;
            float step = Duration > 0f ? deltaTime * TimeScale / Duration : 1f;
            Time += mode == PlayMode.Reversed ? -step : step;
            if (Time > 0f && Time < 1f)
                return;
            if (Loops == 1)
            {
                Time = Mathf.Clamp01(Time);
                State = InterpolatorState.Stopped;
                return;
            }
            if (Loops > 1)
                Loops--;
            Time = mode == PlayMode.Reversed ? 1f : 0f;
        }
    }
}
