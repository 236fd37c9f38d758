using UnityEngine;

/// <summary>
/// Fades the volume of the AudioSource on its object from where it was to a target over a time in real seconds;
/// what happens at the end is the subclass's.
/// </summary>
public abstract class AudioFade : MonoBehaviour
{
    private AudioSource source;
    private float startVolume;
    private float elapsed;

    protected abstract float TargetVolume { get; }

    protected abstract float FadeTime { get; }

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
            OnFadeEnd(null);
            return;
        }
        elapsed += Time.unscaledDeltaTime;
        float t = FadeTime > 0f ? Mathf.Clamp01(elapsed / FadeTime) : 1f;
        source.volume = Mathf.Lerp(startVolume, TargetVolume, t);
        if (t >= 1f)
        {
            OnFadeEnd(source);
        }
    }

    protected virtual void OnFadeEnd(AudioSource faded)
    {
        Destroy(this);
    }
}
