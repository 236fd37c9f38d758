/// <summary>
/// Added to a playing sound to fade it in: the volume goes from where it was to desiredVolume over fadeinTime seconds
/// of real time.
/// </summary>
public class AudioFadeIn : AudioFade
{
    public float desiredVolume = 1f;
    public float fadeinTime = 1f;

    protected override float TargetVolume
    {
        get { return desiredVolume; }
    }

    protected override float FadeTime
    {
        get { return fadeinTime; }
    }
}
