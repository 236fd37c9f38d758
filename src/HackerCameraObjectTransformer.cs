using NodeCanvas;
using UnityEngine;

/// <summary>
/// The hacker room's security camera: an ObjectTransformer that a timeline steps frame by frame. Each
/// UpdateSecurityCamera call moves and turns it a step further toward its start pose plus the set amounts, the whole
/// sweep taking the given real time; it reports Success once the sweep is done.
/// </summary>
public class HackerCameraObjectTransformer : ObjectTransformer
{
    private bool sweeping;
    private float progress;
    private Vector3 startPosition;
    private Quaternion startRotation;

    public Status UpdateSecurityCamera(float seconds)
    {
        if (!sweeping)
        {
            sweeping = true;
            startPosition = transform.localPosition;
            startRotation = transform.localRotation;
        }
        progress = seconds > 0f ? Mathf.Clamp01(progress + Time.unscaledDeltaTime / seconds) : 1f;
        transform.localPosition = startPosition + DeltaPosition * progress;
        transform.localRotation = startRotation * Quaternion.Euler(DeltaRotation * progress);
        return progress >= 1f ? Status.Success : Status.Running;
    }
}
