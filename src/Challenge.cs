using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A VR challenge: the modifiers it switches on and the challenge-ready levels it is played over,
/// one after another. Its watch counts real seconds while StartWatch is set; a failure stops it.
/// </summary>
public class Challenge
{
    public readonly string Name;

    public readonly string[] Mods;

    public readonly List<LevelSetupVR.LevelInfoVR> Levels = new List<LevelSetupVR.LevelInfoVR>();

    public int CurrentLevelID;

    public int Progress;

    public bool IsComplete;

    public bool StartWatch;

    protected float time;

    public Challenge(string showName, string description, string name, string[] mods,
        Dictionary<MonitorEnum, string> win = null, Dictionary<MonitorEnum, string> loose = null, string[] requirements = null,
        LevelSetupVR.LevelInfoVR[] levelsExcluded = null)
    {
        Name = name;
        Mods = mods;
        foreach (LevelSetupVR.LevelInfoVR level in LevelSetupVR.Instance.LevelsInfo)
        {
            if (level.ChallengeReady && (levelsExcluded == null || System.Array.IndexOf(levelsExcluded, level) < 0))
            {
                Levels.Add(level);
            }
        }
    }

    public virtual void Init()
    {
    }

    public void ChallengeStart()
    {
        StartWatch = false;
        time = 0f;
        Init();
    }

    public virtual void Update()
    {
        if (StartWatch)
        {
            time += Time.unscaledDeltaTime;
        }
    }

    public virtual float GetTime()
    {
        return time;
    }

    public virtual string GetTextToShowOnHand()
    {
        return GetTime().ToString("00.00");
    }

    /// <summary>
    /// The level the challenge goes on with; null once all its levels are played.
    /// </summary>
    public string GetLevel()
    {
        return CurrentLevelID < Levels.Count ? Levels[CurrentLevelID].Name : null;
    }

    public virtual void Trigger()
    {
    }

    public virtual void OnLevelLoadFromSelection(string levelName)
    {
        int index = Levels.FindIndex(level => level.Name == levelName);
        if (index >= 0)
        {
            CurrentLevelID = index;
        }
    }

    public virtual void LevelRestart()
    {
    }

    public virtual void Fail()
    {
        StartWatch = false;
    }

    public virtual void Stop()
    {
        StartWatch = false;
    }
}
