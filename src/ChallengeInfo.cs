using System.Collections.Generic;

/// <summary>
/// A challenge from GameData: the story levels played again with a set of modifiers on. Its
/// progress counts the levels finished in it and the red times beaten.
/// </summary>
public class ChallengeInfo
{
    public string Name;
    public int ID;
    public string GrandPrize;
    public int UnlockRequirement;
    public List<ModInfo> ModFields = new List<ModInfo>();
    public string HighestFinishedLevelName;

    private IEnumerable<LevelInfo> Levels()
    {
        foreach (LevelInfo level in LevelSetup.Levels)
        {
            if (!level.IsIntermission && !level.IgnoreInChallenges && !level.ExcludeFromChallenges.Contains(ID))
                yield return level;
        }
    }

    public void GetChallengeProgress(out int levelsCount, out int finishedCount)
    {
        string highestName = GameplayModifiers.ChallengeProgressData.ContainsKey(ID)
            ? GameplayModifiers.ChallengeProgressData[ID].HighestFinishedLevelName
            : HighestFinishedLevelName;
        int highestID = highestName != null ? LevelSetup.GetLevelInfoByUniqueSHName(highestName).ID : -1;
        levelsCount = 0;
        finishedCount = 0;
        foreach (LevelInfo level in Levels())
        {
            levelsCount++;
            if (level.ID <= highestID)
                finishedCount++;
        }
    }

    /// <summary>
    /// Counts the levels with a red time in this challenge (its own par, or else the level's game
    /// time par) and those whose best challenge time is under it.
    /// </summary>
    public void GetChallengeRedTimesProgress(out int redTimesCount, out int achievedCount)
    {
        redTimesCount = 0;
        achievedCount = 0;
        foreach (LevelInfo level in Levels())
        {
            float par = level.ChallengesTimesPars.ContainsKey(ID) ? level.ChallengesTimesPars[ID] : level.gameTimePar;
            if (par <= 0f)
                continue;
            redTimesCount++;
            level.LoadLevelTime();
            if (level.LevelTime.challengesTime.ContainsKey(ID) && level.LevelTime.challengesTime[ID] < par)
                achievedCount++;
        }
    }
}
