using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The VR levels: each one's challenge targets (speedrun times, kills) and the player's records,
/// which are kept in PlayerPrefs; loads a level by its scene name.
/// </summary>
public class LevelSetupVR : MonoBehaviourSingleton<LevelSetupVR>
{
    [Serializable]
    public class LevelInfoVR
    {
        public string Name;
        public bool ChallengeReady = true;
        public float RealTime;
        public float GameTime;
        public int KillsNeeded;
        public float BestRT;
        public float BestGT;
        public int BestKillCount;

        public void Load()
        {
            BestRT = PlayerPrefs.GetFloat("VR_" + Name + "_BestRT", 0f);
            BestGT = PlayerPrefs.GetFloat("VR_" + Name + "_BestGT", 0f);
            BestKillCount = PlayerPrefs.GetInt("VR_" + Name + "_BestKillCount", 0);
        }

        public void Save()
        {
            PlayerPrefs.SetFloat("VR_" + Name + "_BestRT", BestRT);
            PlayerPrefs.SetFloat("VR_" + Name + "_BestGT", BestGT);
            PlayerPrefs.SetInt("VR_" + Name + "_BestKillCount", BestKillCount);
        }
    }

    public List<LevelInfoVR> LevelsInfo = new List<LevelInfoVR>();

    public override void Init()
    {
        base.Init();
        foreach (LevelInfoVR level in LevelsInfo)
        {
            level.Load();
        }
    }

    public LevelInfoVR GetLevelByName(string name)
    {
        return LevelsInfo.Find(level => level.Name == name);
    }

    public void LoadLevelInternal(string levelName)
    {
        if (OmniVRMainScene.Instance != null)
        {
            OmniVRMainScene.Instance.LoadedLevelsCounter++;
        }
        SceneManager.LoadScene(levelName);
    }

    /// <summary>
    /// Loads the level at once. The three flags are taken as the callers give them; what they changed can't be worked
    /// out from the callers, so they change nothing here.
    /// </summary>
    public void LoadLevelInternal(string levelName, bool flag1, bool flag2, bool flag3)
    {
        LoadLevelInternal(levelName);
    }
}
