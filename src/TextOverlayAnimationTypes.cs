public enum TextOverlayAnimationTypes
{
    NoEffect
}
