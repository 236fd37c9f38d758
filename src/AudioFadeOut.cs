using UnityEngine;

/// <summary>
/// Added to a playing sound to fade it out: the volume of the AudioSource on the object goes from
/// where it was to silence over fadeoutTime seconds of real time, then the sound stops.
/// </summary>
public class AudioFadeOut : MonoBehaviour
{
    public float fadeoutTime = 1f;

    private AudioSource source;
    private float startVolume;
    private float elapsed;

    private void Start()
    {
        source = GetComponent<AudioSource>();
        if (source != null)
        {
            startVolume = source.volume;
        }
    }

    private void Update()
    {
        if (source == null)
        {
            OnFadedOut();
            return;
        }
        elapsed += Time.unscaledDeltaTime;
        float t = fadeoutTime > 0f ? Mathf.Clamp01(elapsed / fadeoutTime) : 1f;
        source.volume = Mathf.Lerp(startVolume, 0f, t);
        if (t >= 1f)
        {
            source.Stop();
            OnFadedOut();
        }
    }

    protected virtual void OnFadedOut()
    {
        Destroy(this);
    }
}
