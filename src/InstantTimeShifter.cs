/// <summary>
/// One source of game time. TimeControl adds up what every live shifter gives each frame; this
/// one gives CurrentTimeModifier as it is, the frame it is set.
/// </summary>
public class InstantTimeShifter
{
    public float CurrentTimeModifier;

    public virtual bool IsFinished
    {
        get { return false; }
    }

    public virtual void Reset(float value)
    {
        CurrentTimeModifier = value;
    }

    /// <summary>
    /// Advances the shifter by one frame of real time and returns what it adds to the time scale.
    /// </summary>
    public virtual float Step(float realDeltaTime)
    {
        return CurrentTimeModifier;
    }
}
