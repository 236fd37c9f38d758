public enum OverlayMaterial
{
    Default,
    Custom
}
