/*
 * A challenge built only from levels with a positive kill target. Progress counts the levels whose
 * best kill count is above that target. On selection a level's target is stored, and LevelRestart
 * saves a new best when EndlessVRFlowControl reports more kills. The hand text compares the target
 * with the best. Fail does nothing, and GetTime is always 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndlessChallenge : Challenge
{
    private LevelSetupVR.LevelInfoVR currentLevel;
    private int KillsToBeat;

    public EndlessChallenge(string showName, string description, string name, string[] mods,
        Dictionary<MonitorEnum, string> win = null, Dictionary<MonitorEnum, string> loose = null, string[] requirements = null,
        LevelSetupVR.LevelInfoVR[] levelsExcluded = null) : base(showName, description, name, mods, win, loose, requirements,
        levelsExcluded)
    {
        // Drops the list the base constructor filled and keeps only levels with KillsNeeded above
        // 0.
        Levels.Clear();
        foreach (LevelSetupVR.LevelInfoVR level in LevelSetupVR.Instance.LevelsInfo)
        {
            if (level.KillsNeeded > 0)
            {
                Levels.Add(level);
            }
        }

        foreach (LevelSetupVR.LevelInfoVR level in Levels)
        {
            // The comparison is strict: with KillsNeeded 20, a best of 20 is not done and 21 is.
            bool levelDone = level.BestKillCount > level.KillsNeeded;
            CurrentLevelID += levelDone ? 1 : 0;
        }
    }

    public override void Fail()
    {
    }

    public override void OnLevelLoadFromSelection(string levelName)
    {
        // An empty name returns before currentLevel changes or the base call runs, so the previous
        // level and target stay.
        if (levelName == string.Empty)
        {
            return;
        }
        currentLevel = LevelSetupVR.Instance.GetLevelByName(levelName);
        KillsToBeat = currentLevel.KillsNeeded;
        base.OnLevelLoadFromSelection(levelName);
    }

    public override void Update()
    {
        base.Update();
    }

    public override float GetTime()
    {
        return 0;
    }

    public override string GetTextToShowOnHand()
    {
        // With KillsToBeat 20 and best 25, recordBroke is true and the result is "H>  BEAT:
        // 20;RH>BEST: 25". The "R" prefix goes on BEAT while the record stands and on BEST once it
        // is broken.
        bool recordBroke = KillsToBeat < currentLevel.BestKillCount;
        string round = (recordBroke ? string.Empty : "R") + "H>  BEAT: " + KillsToBeat + ";" +
                       (recordBroke ? "R" : string.Empty) + "H>BEST: " + currentLevel.BestKillCount;

        return round;
    }

    public override void LevelRestart()
    {
        EndlessVRFlowControl endlessVRFlowControl = Object.FindObjectOfType<EndlessVRFlowControl>();
        // Only a higher total replaces the stored best and triggers a save.
        if (endlessVRFlowControl.totalKilled > currentLevel.BestKillCount)
        {
            currentLevel.BestKillCount = endlessVRFlowControl.totalKilled;
            currentLevel.Save();
        }
    }
    

    /// <summary>
    /// Recounts with the same filter and rule as the constructor, but reads LevelsInfo directly
    /// instead of Levels.
    /// </summary>
    public override void Init()
    {
        CurrentLevelID = 0;
        foreach (LevelSetupVR.LevelInfoVR levelInfoVR in LevelSetupVR.Instance.LevelsInfo)
        {
            if (levelInfoVR.KillsNeeded > 0)
            {
                bool levelDone = levelInfoVR.BestKillCount > levelInfoVR.KillsNeeded;
                CurrentLevelID += levelDone ? 1 : 0;
            }
        }
    }
}
