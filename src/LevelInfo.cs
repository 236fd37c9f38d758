using System.Collections.Generic;

/// <summary>
/// One level of the game's table (a story level or an endless arena) as GameData describes it,
/// with the player's times, found secrets and endless bests, which it loads from and keeps in the
/// save.
/// </summary>
public class LevelInfo
{
    public int ID = -1;
    public string SceneFileName;
    public string UniqueSHName;
    public bool IsIntermission;
    public bool IgnoreInChallenges;
    public bool IsTalking;
    public List<int> ExcludeFromChallenges = new List<int>();
    public float realTimePar = -1f;
    public float gameTimePar = -1f;
    public float hotswitchTimePar = -1f;
    public float modTimePar = -1f;
    public string[] Tags = new string[0];
    public string interapp;
    public string AdditionalComponent;
    public string LevelOnRestart;
    public string FlowControl;
    public int Secrets;
    public string LevelMusic = string.Empty;
    public LevelTime LevelTime = new LevelTime();
    public Dictionary<int, float> ChallengesTimesPars = new Dictionary<int, float>();
    public EndlessInfo endlessInfo;
    public EndlessControl.EndlessMode Mode;
    public bool IsRealTimed;

    public LevelInfo()
    {
    }

    public LevelInfo(LevelInfo other)
    {
        ID = other.ID;
        SceneFileName = other.SceneFileName;
        UniqueSHName = other.UniqueSHName;
        IsIntermission = other.IsIntermission;
        IgnoreInChallenges = other.IgnoreInChallenges;
        IsTalking = other.IsTalking;
        ExcludeFromChallenges = new List<int>(other.ExcludeFromChallenges);
        realTimePar = other.realTimePar;
        gameTimePar = other.gameTimePar;
        hotswitchTimePar = other.hotswitchTimePar;
        modTimePar = other.modTimePar;
        Tags = other.Tags;
        interapp = other.interapp;
        AdditionalComponent = other.AdditionalComponent;
        LevelOnRestart = other.LevelOnRestart;
        FlowControl = other.FlowControl;
        Secrets = other.Secrets;
        LevelMusic = other.LevelMusic;
        LevelTime = other.LevelTime;
        ChallengesTimesPars = other.ChallengesTimesPars;
        endlessInfo = other.endlessInfo;
        Mode = other.Mode;
        IsRealTimed = other.IsRealTimed;
    }

    public string GetAdditionalObjectOnLevel()
    {
        return AdditionalComponent ?? string.Empty;
    }

    private string SaveKey(string name)
    {
        return SceneFileName + GetAdditionalObjectOnLevel() + name;
    }

    public LevelTime LoadLevelTime()
    {
        LevelTime saved = SaveManager.Instance.GetValue(SaveKey("LevelTime")) as LevelTime;
        if (saved != null)
            LevelTime = saved;
        return LevelTime;
    }

    public bool HaveLevelTime()
    {
        return LevelTime.gameTime > 0f;
    }

    public int SecretsFound()
    {
        return (int)SaveManager.Instance.GetValue(SaveKey("SecretsFound"), 0);
    }

    public void LoadLevelKillInfo()
    {
        if (endlessInfo == null)
            return;
        endlessInfo.EndlessKillInfo.normalBest = (int)SaveManager.Instance.GetValue(SceneFileName + "endlessKillCount", 0);
        endlessInfo.EndlessKillInfo.raceToKillBestTime = (float)SaveManager.Instance.GetValue(SceneFileName + "raceToKillBestTime", float.MaxValue);
        endlessInfo.EndlessKillInfo.hotswitchBest = (int)SaveManager.Instance.GetValue(SceneFileName + "hotswitchBest", 0);
    }

    public void SaveLevelKillInfo()
    {
        if (endlessInfo == null)
            return;
        SaveManager.Instance.SetValue(SceneFileName + "endlessKillCount", endlessInfo.EndlessKillInfo.normalBest);
        SaveManager.Instance.SetValue(SceneFileName + "raceToKillBestTime", endlessInfo.EndlessKillInfo.raceToKillBestTime);
        SaveManager.Instance.SetValue(SceneFileName + "hotswitchBest", endlessInfo.EndlessKillInfo.hotswitchBest);
    }
}
