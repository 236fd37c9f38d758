using UnityEngine;

/// <summary>
/// Added to a sound so repeated plays do not sound alike: on Start the pitch of the AudioSource on
/// the object is scaled by a random factor within 1 - PitchRandomization .. 1 + PitchRandomization.
/// </summary>
public class RandomizePitchOnStart : MonoBehaviour
{
    public float PitchRandomization = 0.1f;

    private void Start()
    {
        AudioSource source = GetComponent<AudioSource>();
        if (source != null)
        {
            source.pitch *= 1f + Random.Range(-PitchRandomization, PitchRandomization);
        }
    }
}
