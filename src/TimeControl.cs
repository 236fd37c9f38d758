using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries the game's rule that time runs only while the player acts. Every frame the time scale
/// is the sum of what all live time shifters add (movement, jumps, shots, pickups ...), kept
/// between minTimescale, where the world nearly stops, and maxTimescale. A forcedTimeScale other
/// than -1 replaces the sum until it is set back to -1.
/// </summary>
public class TimeControl : MonoBehaviourSingleton<TimeControl>
{
    public static float forcedTimeScale = -1f;

    private static readonly List<InstantTimeShifter> timeShifters = new List<InstantTimeShifter>();

    public float minTimescale = 0.01f;

    public float maxTimescale = 1f;

    public override void Init()
    {
        base.Init();
        forcedTimeScale = -1f;
    }

    /// <summary>
    /// The shifters belong to the scene's objects: they go with the scene's TimeControl.
    /// </summary>
    public override void OnDestroy()
    {
        if (Instance == this)
        {
            TerminateAllTimeShifters();
        }
        base.OnDestroy();
    }

    public static InstantTimeShifter GetNewInstantTimeShifter()
    {
        return Register(new InstantTimeShifter());
    }

    public static InstantTimeShifter GetNewAsymmetricSmoothLinearInstantTimeShifter(float riseTime, float fallTime)
    {
        return Register(new AsymmetricSmoothLinearInstantTimeShifter(riseTime, fallTime));
    }

    public static SmoothInstantTimeShifter GetNewSmoothInstantTimeShifter(float smoothTime)
    {
        return (SmoothInstantTimeShifter)Register(new SmoothInstantTimeShifter(smoothTime));
    }

    /// <summary>
    /// A pulse: time runs by sw (the shift's weight) for duration seconds, by default the attack pulse's 0.05 s.
    /// </summary>
    public static InstantTimeShifter GetNewSimplifiedTimeShifter(float duration = 0.05f, float sw = 1f)
    {
        return Register(new SimplifiedTimeShifter(duration, sw));
    }

    public static void TerminateAllTimeShifters()
    {
        timeShifters.Clear();
    }

    /// <summary>
    /// Maps value linearly from the range fromMin..fromMax onto toMin..toMax, without clamping.
    /// </summary>
    public static float MapRange(float value, float fromMin, float fromMax, float toMin, float toMax)
    {
        if (fromMax == fromMin)
        {
            return toMin;
        }
        return toMin + (value - fromMin) * (toMax - toMin) / (fromMax - fromMin);
    }

    private static InstantTimeShifter Register(InstantTimeShifter shifter)
    {
        timeShifters.Add(shifter);
        return shifter;
    }

    private void Update()
    {
        float realDeltaTime = Time.unscaledDeltaTime;
        float sum = 0f;
        for (int i = timeShifters.Count - 1; i >= 0; i--)
        {
            InstantTimeShifter shifter = timeShifters[i];
            sum += shifter.Step(realDeltaTime);
            if (shifter.IsFinished)
            {
                timeShifters.RemoveAt(i);
            }
        }

        if (forcedTimeScale != -1f)
        {
            Time.timeScale = Mathf.Max(forcedTimeScale, 0f);
        }
        else
        {
            Time.timeScale = Mathf.Min(Mathf.Max(sum, minTimescale), maxTimescale);
        }
    }
}
