namespace Assets.Scripts.SHQualitySettings
{
    /// <summary>
    /// Whether directional lights are on at a quality level, and how far their shadows reach as a
    /// fraction of each light's own shadow distance.
    /// </summary>
    public class DirectionalLightsQuality
    {
        public bool Enabled;

        public float ShadowDistanceFactor;
    }
}
