/// <summary>
/// A one-off pulse of time: it adds its amount for the given real seconds and then ends.
/// </summary>
public class SimplifiedTimeShifter : InstantTimeShifter
{
    private float remainingTime;

    public SimplifiedTimeShifter(float duration, float amount)
    {
        remainingTime = duration;
        CurrentTimeModifier = amount;
    }

    public override bool IsFinished
    {
        get { return remainingTime <= 0f; }
    }

    public override float Step(float realDeltaTime)
    {
        if (IsFinished)
        {
            return 0f;
        }
        remainingTime -= realDeltaTime;
        return CurrentTimeModifier;
    }
}
