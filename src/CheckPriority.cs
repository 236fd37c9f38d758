/// <summary>
/// How SmartPick ranks candidates inside its cone.
/// </summary>
public enum CheckPriority
{
    DistanceOverAngle
}
