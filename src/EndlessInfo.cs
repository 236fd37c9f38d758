using Newtonsoft.Json;

/// <summary>
/// What an endless arena needs to be unlocked, and its bests. An arena is locked until the total
/// kills, the previous arena, the kills on another arena and the finished story it asks for are
/// all there.
/// </summary>
public class EndlessInfo
{
    public LevelInfo requirePrevLevel;
    public LevelInfo requiredLevelScore;
    public string requiredLevelName;
    public int killsRequired;
    public int killsOnLevelRequired;
    public bool storyFinishedRequired;
    public EndlessKillInfo EndlessKillInfo = new EndlessKillInfo();

    [JsonIgnore]
    public bool isLocked
    {
        get
        {
            if ((int)SaveManager.Instance.GetValue("totalKills", 0) < killsRequired)
                return true;
            if (storyFinishedRequired && !(bool)SaveManager.Instance.GetValue("storyFinished", false))
                return true;
            if (requiredLevelScore != null
                && (int)SaveManager.Instance.GetValue(requiredLevelScore.SceneFileName + "endlessKillCount", 0) < killsOnLevelRequired)
                return true;
            return !isPossibleToUnlock;
        }
    }

    /// <summary>
    /// True when the arena before this one is open (an arena unlocked, or a story level finished),
    /// so only this arena's own conditions are left.
    /// </summary>
    [JsonIgnore]
    public bool isPossibleToUnlock
    {
        get
        {
            if (requirePrevLevel == null)
                return true;
            if (requirePrevLevel.endlessInfo != null)
                return !requirePrevLevel.endlessInfo.isLocked;
            string highest = (string)SaveManager.Instance.GetValue("highestfinishedLevel", null);
            return highest != null && LevelSetup.GetLevelInfoByUniqueSHName(highest).ID >= requirePrevLevel.ID;
        }
    }
}
