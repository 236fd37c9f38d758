namespace Utilities.CameraEffects
{
    public enum PlayMode
    {
        Normal,
        Reversed
    }
}
