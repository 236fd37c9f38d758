using UnityEngine;

/// <summary>
/// Plays every ObjectTransformer under it at once (e.g. the two leaves of a door).
/// </summary>
public class ObjectTransformerDistributor : MonoBehaviour
{
    public void Play()
    {
        foreach (ObjectTransformer transformer in GetComponentsInChildren<ObjectTransformer>())
        {
            transformer.Play();
        }
    }
}
