using UnityEngine;

/// <summary>
/// Follows CurrentTimeModifier with exponential smoothing: smoothTime is the real-time constant
/// of the approach, and a smoothTime of 0 follows at once.
/// </summary>
public class SmoothInstantTimeShifter : InstantTimeShifter
{
    private readonly float smoothTime;
    private float currentValue;

    public SmoothInstantTimeShifter(float smoothTime)
    {
        this.smoothTime = smoothTime;
    }

    public override void Reset(float value)
    {
        base.Reset(value);
        currentValue = value;
    }

    public override float Step(float realDeltaTime)
    {
        if (smoothTime <= 0f)
        {
            currentValue = CurrentTimeModifier;
        }
        else
        {
            float blend = 1f - Mathf.Pow(2.7182817f, -realDeltaTime / smoothTime);
            currentValue = Mathf.Lerp(currentValue, CurrentTimeModifier, blend);
        }
        return currentValue;
    }
}
