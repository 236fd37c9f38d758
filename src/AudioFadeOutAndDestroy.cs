using UnityEngine;

/// <summary>
/// Fades the sound out like AudioFadeOut, then destroys its object.
/// </summary>
public class AudioFadeOutAndDestroy : AudioFadeOut
{
    protected override void OnFadedOut()
    {
        Destroy(gameObject);
    }
}
