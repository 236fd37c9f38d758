using UnityEngine;

namespace Assets.Scripts.SHQualitySettings
{
    /// <summary>
    /// The game's settings for one engine quality level; higher levels reach further.
    /// </summary>
    public class SHQualityLevel
    {
        public DirectionalLightsQuality DirectionalLights;

        public SHQualityLevel(int level)
        {
            DirectionalLights = new DirectionalLightsQuality();
            DirectionalLights.Enabled = true;
            DirectionalLights.ShadowDistanceFactor = (level + 1f) / QualitySettings.names.Length;
        }
    }
}
