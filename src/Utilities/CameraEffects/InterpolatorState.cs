namespace Utilities.CameraEffects
{
    public enum InterpolatorState
    {
        Stopped,
        Playing
    }
}
