using UnityEngine;

/// <summary>
/// Added to a playing sound to fade it out: the volume goes from where it was to silence over fadeoutTime seconds of
/// real time, then the sound stops.
/// </summary>
public class AudioFadeOut : AudioFade
{
    public float fadeoutTime = 1f;

    protected override float TargetVolume
    {
        get { return 0f; }
    }

    protected override float FadeTime
    {
        get { return fadeoutTime; }
    }

    protected override void OnFadeEnd(AudioSource faded)
    {
        if (faded != null)
        {
            faded.Stop();
        }
        OnFadedOut();
    }

    protected virtual void OnFadedOut()
    {
        Destroy(this);
    }
}
