/*
 * Times level runs in real time or in game time and keeps a best time per level.
 * OnLevelLoadFromSelection picks the target and resets the clock. Trigger starts the clock outside
 * HackerRoomVR, and Update adds time and calls Fail once the run passes the target. Stop records
 * bests, queues the result words, saves, and recounts progress through Init. When every level is
 * beaten, Stop unlocks achievements. A level counts as done when its best time is non-zero and
 * below its RealTime or GameTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SpeedrunChallenge : Challenge
{
    private LevelSetupVR.LevelInfoVR currentLevel;
    private float timeToBeat;

    public float RunTime;

    public bool StartClock;
    private bool challengeStop = false;
    private bool failed = false;

    public SpeedrunChallenge(string showName, string description, string name, string[] mods,
        Dictionary<MonitorEnum, string> win = null, Dictionary<MonitorEnum, string> loose = null, string[] requirements = null,
        LevelSetupVR.LevelInfoVR[] levelsExcluded = null) : base(showName, description, name, mods, win, loose, requirements,
        levelsExcluded)
    {
        CurrentLevelID = 0;

        bool speedrunGt = false;

        // The mode comes from this challenge's own mods, not from VRModifiers, whose flags belong
        // to whichever challenge is active.
        foreach (string mod in mods)
        {
            if (mod.Equals("SpeedrunGT"))
            {
                speedrunGt = true;
            }
        }

        foreach (LevelSetupVR.LevelInfoVR level in Levels)
        {
            // A best of 0 means no time is recorded. With RealTime 60, a BestRT of 45 is done and
            // a BestRT of 0 is not.
            bool levelDone = !speedrunGt ? (level.BestRT != 0 && level.BestRT < level.RealTime) : (level.BestGT != 0 && level.BestGT < level.GameTime);
            CurrentLevelID += levelDone ? 1 : 0;
        }
        Progress = CurrentLevelID;
        // The challenge is complete only when every level in Levels is done.
        IsComplete = CurrentLevelID == Levels.Count;
    }

    public override void Update()
    {
        base.Update();
        if (StartClock)
        {
            // unscaledDeltaTime ignores Time.timeScale, while deltaTime follows it, so in
            // game-time mode slowed time adds less.
            RunTime += !VRModifiers.Instance.SpeedrunGT ? Time.unscaledDeltaTime : Time.deltaTime;

            // The failed flag limits Fail to one call per run. The clock keeps counting after
            // that.
            if (RunTime > timeToBeat && !failed)
            {
                Fail();
            }
        }
    }

    public override string GetTextToShowOnHand()
    {
        return RunTime.ToString("00.00");
    }

    public override void Trigger()
    {
        base.Trigger();
        // Triggers are ignored while the clock runs, or after Stop until a load or restart clears
        // challengeStop.
        if (StartClock || challengeStop)
        {
            return;
        }
        if (SceneManager.GetActiveScene().name.Equals("HackerRoomVR"))
        {
            return;
        }


        StartWatch = true;
        StartClock = true;
    }

    public override void OnLevelLoadFromSelection(string levelName)
    {
        challengeStop = false;
        currentLevel = LevelSetupVR.Instance.GetLevelByName(levelName);
        // The target follows the active mode flag: RealTime for real-time runs, GameTime for
        // game-time runs.
        timeToBeat = !VRModifiers.Instance.SpeedrunGT ? currentLevel.RealTime : currentLevel.GameTime;
        RunTime = 0;

        StartClock = false;
        base.OnLevelLoadFromSelection(levelName);
    }

    public override void LevelRestart()
    {
        StartClock = false;
        challengeStop = false;
        RunTime = 0;
        failed = false;
        base.LevelRestart();
    }

    public override void Fail()
    {
        // Only plays the sound and marks the run as failed; it does not call base.Fail or stop the
        // clock.
        AudioManager.Instance.PlayClip(AudioManager.AudioClips["Sounds/Source/FailChallenge"], null, 1f, AudioManager.Instance.mixerInterfaceSFX,
            128);
        failed = true;
    }

    public override void Stop()
    {
        // Stop does nothing unless one of the speedrun flags is on.
        if (!VRModifiers.Instance.SpeedrunGT && !VRModifiers.Instance.SpeedrunRT)
        {
            return;
        }
        StartWatch = false;
        bool worldRecord = false;
        challengeStop = true;
        StartClock = false;

        float oldRecord = !VRModifiers.Instance.SpeedrunGT ? currentLevel.BestRT : currentLevel.BestGT;
        // The old record is read before it is updated. With timeToBeat 60 and an old record of 50,
        // fallback is 50, so a run of 48 is a record. With no record (0), fallback is 60.
        float fallback = (oldRecord > 0 && timeToBeat > oldRecord) ? oldRecord : timeToBeat;

        // Runs of 0.5 seconds or less change no best time and never count as a record.
        if (RunTime > 0.5f)
        {
            if (VRModifiers.Instance.SpeedrunGT)
            {
                if (currentLevel.BestGT == 0 || currentLevel.BestGT > RunTime)
                {
                    currentLevel.BestGT = RunTime;
                }
            }
            else if (currentLevel.BestRT == 0 || currentLevel.BestRT > RunTime)
            {
                currentLevel.BestRT = RunTime;
            }

            if (fallback <= 0 || RunTime < fallback)
                worldRecord = true;
        }


        string newRecord = !worldRecord ? "S>" + "YOUR TIME" : "S>" + "RECORD!";
        // Appends the result word and the time pair one hundred times to the MindController main
        // sequence.
        for (int i = 0; i < 100; i++)
        {
            MindController.Instance.MainSequence()
                .AddWord(newRecord, 1.5f)
                .SetDurationMultiplier(0.75f)
                .SetStyle(MindControlWordStyle.FullFrontal)
                .SetAppearAudio("SUPER")
                .SetScale(1.3f)
                .AddWord("H>" + GetTextToShowOnHand(), 1.5f)
                .SetDurationMultiplier(0.75f)
                .SetStyle(MindControlWordStyle.FullFrontal)
                .SetAppearAudio("HOT")
                .SetScale(1.3f);
        }

        if (worldRecord && RunTime > 0)
        {
            VrTrackingSystem.Avatar.LeftController.SetActiveRedState(true);
            VrTrackingSystem.Avatar.RightController.SetActiveRedState(true);
            AudioManager.Instance.PlayClip(AudioManager.AudioClips["Sounds/Source/explosion"], null, 1f, AudioManager.Instance.mixerInterfaceSFX,
                128);
        }

        // The level is saved after every Stop, whether or not a best changed.
        currentLevel.Save();
        failed = false;
        // Init recounts the done levels, so CurrentLevelID equal to Levels.Count means every level
        // is beaten.
        Init();

        if (CurrentLevelID == Levels.Count)
        {
            // The achievement is picked by the challenge Name, compared case-insensitively. Either
            // way, GgEz gets this Name added.
            if (Name.Equals("SpeedrunRT", StringComparison.OrdinalIgnoreCase))
            {
                AchievementsSystem.UnlockTriggerAchievement(AchievementId.Faster);
            }
            else if (Name.Equals("SpeedrunGT", StringComparison.OrdinalIgnoreCase))
            {
                AchievementsSystem.UnlockTriggerAchievement(AchievementId.TakeYourTime);
            }
            AchievementsSystem.UpdateAchievementFieldList(AchievementId.GgEz, Name);
        }
    }

    /// <summary>
    /// Reads the mode from VRModifiers, which SetModifires fills, instead of from the mods array.
    /// </summary>
    public override void Init()
    {
        CurrentLevelID = 0;
        foreach (LevelSetupVR.LevelInfoVR levelInfoVR in Levels)
        {
            // Same rule as the constructor, over the same levels (only challenge-ready ones are in the list).
            bool levelDone = !VRModifiers.Instance.SpeedrunGT
            ? levelInfoVR.BestRT != 0 && levelInfoVR.BestRT < levelInfoVR.RealTime
            : levelInfoVR.BestGT != 0 && levelInfoVR.BestGT < levelInfoVR.GameTime;
            CurrentLevelID += levelDone ? 1 : 0;
        }
    }
}
