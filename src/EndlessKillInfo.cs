/// <summary>
/// An endless arena's bests: kills in the standard and timed modes, the fastest race to the kill
/// count, and kills with hotswitch.
/// </summary>
public class EndlessKillInfo
{
    public int normalBest;
    public float raceToKillBestTime = float.MaxValue;
    public int hotswitchBest;
}
