using UnityEngine;

/// <summary>
/// Moves linearly towards CurrentTimeModifier at its own speed each way: riseTime and fallTime
/// are the real seconds a full change of 1 takes going up and going down. Short rise and long fall
/// let time start at once when the player acts and run down gently when they stop.
/// </summary>
public class AsymmetricSmoothLinearInstantTimeShifter : InstantTimeShifter
{
    private readonly float riseTime;
    private readonly float fallTime;
    private float currentValue;

    public AsymmetricSmoothLinearInstantTimeShifter(float riseTime, float fallTime)
    {
        this.riseTime = riseTime;
        this.fallTime = fallTime;
    }

    public override void Reset(float value)
    {
        base.Reset(value);
        currentValue = value;
    }

    public override float Step(float realDeltaTime)
    {
        float target = CurrentTimeModifier;
        if (currentValue < target)
        {
            currentValue = riseTime <= 0f ? target : Mathf.Min(target, currentValue + realDeltaTime / riseTime);
        }
        else if (currentValue > target)
        {
            currentValue = fallTime <= 0f ? target : Mathf.Max(target, currentValue - realDeltaTime / fallTime);
        }
        return currentValue;
    }
}
