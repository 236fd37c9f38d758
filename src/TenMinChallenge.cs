using System.Collections.Generic;

/// <summary>
/// The whole game against one clock: the watch starts with the first level and keeps running across
/// levels; the challenge fails when the time limit runs out. The hand shows the time left.
/// </summary>
public class TenMinChallenge : Challenge
{
    private readonly float timeLimit;

    public TenMinChallenge(string showName, string description, string name, string[] mods,
        Dictionary<MonitorEnum, string> win, Dictionary<MonitorEnum, string> loose, string[] requirements,
        LevelSetupVR.LevelInfoVR[] levelsExcluded, float timeLimit) : base(showName, description, name, mods, win, loose,
        requirements, levelsExcluded)
    {
        this.timeLimit = timeLimit;
    }

    public override void Trigger()
    {
        StartWatch = true;
    }

    public override void Update()
    {
        base.Update();
        if (StartWatch && time >= timeLimit)
        {
            time = timeLimit;
            Fail();
        }
    }

    public override string GetTextToShowOnHand()
    {
        float left = timeLimit - time;
        return ((int)left / 60).ToString("00") + ":" + ((int)left % 60).ToString("00");
    }
}
