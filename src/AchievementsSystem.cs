using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps achievements on this machine in PlayerPrefs. A recording unlocks its achievement when it
/// is ended without having been broken; progress counts and field lists (distinct levels, items,
/// challenge names) unlock theirs once they reach the required count. The first commit names no
/// targets, so the required count is 1.
/// </summary>
public static class AchievementsSystem
{
    private const int RequiredCount = 1;

    private static readonly HashSet<AchievementId> activeRecordings = new HashSet<AchievementId>();

    /// <summary>
    /// Starting a recording that is already running keeps it running.
    /// </summary>
    public static void StartRecording(AchievementId id, object context = null)
    {
        activeRecordings.Add(id);
    }

    public static void BreakRecording(AchievementId id, object context = null)
    {
        activeRecordings.Remove(id);
    }

    public static void EndRecording(AchievementId id, object context = null)
    {
        if (activeRecordings.Remove(id))
        {
            Unlock(id);
        }
    }

    public static void UnlockTriggerAchievement(AchievementId id)
    {
        Unlock(id);
    }

    public static void IncrementAchievementProgress(AchievementId id, int amount, object context)
    {
        string key = "achievement_progress_" + id;
        int progress = PlayerPrefs.GetInt(key, 0) + amount;
        PlayerPrefs.SetInt(key, progress);
        if (progress >= RequiredCount)
        {
            Unlock(id);
        }
    }

    /// <summary>
    /// Adds the field (by its text) to the achievement's list of distinct entries.
    /// </summary>
    public static void UpdateAchievementFieldList(AchievementId id, object field)
    {
        if (field == null)
        {
            return;
        }
        string key = "achievement_fields_" + id;
        string stored = PlayerPrefs.GetString(key, string.Empty);
        List<string> fields = new List<string>(stored.Length > 0 ? stored.Split('\n') : new string[0]);
        string entry = field.ToString().Replace('\n', ' ');
        if (!fields.Contains(entry))
        {
            fields.Add(entry);
            PlayerPrefs.SetString(key, string.Join("\n", fields.ToArray()));
        }
        if (fields.Count >= RequiredCount)
        {
            Unlock(id);
        }
    }

    private static void Unlock(AchievementId id)
    {
        string key = "achievement_unlocked_" + id;
        if (PlayerPrefs.GetInt(key, 0) == 0)
        {
            PlayerPrefs.SetInt(key, 1);
            Debug.Log("Achievement unlocked: " + id);
        }
    }
}
