/*
 * A challenge that, after the base failure handling, sets CurrentLevelID back to 0.
 */
using System.Collections.Generic;

public class NoDeathChallenge : Challenge
{
    public NoDeathChallenge(string showName, string description, string name, string[] mods, Dictionary<MonitorEnum, string> win = null, Dictionary<MonitorEnum, string> loose = null, string[] requirements = null, LevelSetupVR.LevelInfoVR[] levelsExcluded = null) 
        : base(showName, description, name, mods, win, loose, requirements, levelsExcluded) 
    {
        CurrentLevelID = 0;
    }

    public override void Fail()
    {
        base.Fail();
        // Runs after base.Fail, so the base logic still sees the old level index.
        CurrentLevelID = 0;
    }
}
