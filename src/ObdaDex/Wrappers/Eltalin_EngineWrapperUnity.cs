using UnityEngine;

namespace ObdaDex.Wrappers
{
    /// <summary>
    /// Session time is real time, so a paused game still counts; no headset or GPU timer is attached here, so the
    /// refresh rate and GPU time are unknown (0) and the audio levels are silent.
    /// </summary>
    public class Eltalin_EngineWrapperUnity : Eltalin_EngineWrapper
    {
        public override float TimeSinceStart()
        {
            return Time.realtimeSinceStartup;
        }

        public override float Deltatime()
        {
            return Time.unscaledDeltaTime;
        }

        public override float HeadsetRefreshRate()
        {
            return 0f;
        }

        public override float GPUTimeLastFrame()
        {
            return 0f;
        }

        public override void AudioLevels(ref float left, ref float right)
        {
            left = 0f;
            right = 0f;
        }
    }
}
