using UnityEngine;

/// <summary>
/// Added to a playing sound to fade it in: the volume of the AudioSource on the object goes from where it was to
/// desiredVolume over fadeinTime seconds of real time.
/// </summary>
public class AudioFadeIn : MonoBehaviour
{
    public float desiredVolume = 1f;
    public float fadeinTime = 1f;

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
            Destroy(this);
            return;
        }
        elapsed += Time.unscaledDeltaTime;
        float t = fadeinTime > 0f ? Mathf.Clamp01(elapsed / fadeinTime) : 1f;
        source.volume = Mathf.Lerp(startVolume, desiredVolume, t);
        if (t >= 1f)
        {
            Destroy(this);
        }
    }
}
