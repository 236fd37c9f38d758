public enum OverlayDelta
{
    Scaled,
    Unscaled
}
