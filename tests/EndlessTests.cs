using UnityEngine;
using Xunit;

// The endless arenas (waves, the timed and race modes, the summary and its bests, unlocks), the modifiers console,
// the story challenges' progress and the mods in play.
public class EndlessTests
{
    // Launches a level as the menu does: the level is made current, then its scene is loaded.
    private static EndlessControl Launch(string level, bool newUser = true)
    {
        Run.Start("Nothing", newUser);
        SHGUI.Instance.LaunchLevelAppTunnels(level, true, false);
        Run.Seconds(2f);
        return Object.FindObjectOfType<EndlessControl>();
    }

    private static void Die()
    {
        PlayerActionsBase.Instance.Kill(Vector3.forward, false, false);
        Run.Seconds(6f);
    }

    private static void Type(string text)
    {
        foreach (char c in text)
            Run.Press(KeyCode.None, c);
        Run.Press(KeyCode.Return, '\r');
    }

    // Kills every living enemy, as the player's shots would, and clears their remains away.
    private static void KillAll()
    {
        foreach (BriraroAiController enemy in BriraroAiManager.CURRENT.controllers.ToArray())
        {
            enemy.Kill();
            Object.Destroy(enemy.gameObject);
        }
    }

    [Fact]
    public void TheStandardArenaRunsWavesOfWavePlusOneSquaredKillsEachAndTheCapGrows()
    {
        Run.Start("PowerPlant3");
        Run.Seconds(0.1f);
        PlayerActionsBase.Instance.LaughsInTheFaceOfDeath = true;
        EndlessWaveManager waves = Object.FindObjectOfType<EndlessWaveManager>();
        BriraroAiSpawner spawner = waves.GetComponent<BriraroAiSpawner>();
        float lookSpeed = spawner.enemyPrefab.GetComponent<BriraroAiController>().LookSpeed;
        TimeControl.forcedTimeScale = 1f;
        try
        {
            Run.Seconds(3f);
            Assert.Equal(2, BriraroAiManager.CURRENT.controllers.Count);
            while (LevelSetup.CurrentGameKills < 4)
            {
                Assert.Equal(1, waves.CurrentWave);
                KillAll();
                Run.Seconds(1.1f);
            }
            Assert.Equal(2, waves.CurrentWave);
            Assert.Equal(2, spawner.MaxEnemiesOnScene);
            // The wave counts the drops in the living enemies; a newcomer shot by another in the frame of a kill hides
            // one, so the second wave is run to its end rather than to 13 kills.
            for (int i = 0; i < 20 && waves.CurrentWave == 2; i++)
            {
                KillAll();
                Run.Seconds(1.1f);
            }
            Assert.True(LevelSetup.CurrentGameKills >= 13);
            Assert.Equal(3, waves.CurrentWave);
            Assert.Equal(3, spawner.MaxEnemiesOnScene);
            Assert.Equal(lookSpeed * 1.25f, spawner.enemyPrefab.GetComponent<BriraroAiController>().LookSpeed);
            // The newcomers shoot at the player and may hit one another: those they kill count too.
            int kills = LevelSetup.CurrentGameKills;
            Run.Seconds(3f);
            Assert.True(BriraroAiManager.CURRENT.controllers.Count + LevelSetup.CurrentGameKills - kills >= 3);
        }
        finally
        {
            TimeControl.forcedTimeScale = -1f;
        }
    }

    [Fact]
    public void TheRaceEndsAtTwentyKillsAndTheSummaryShowsItsTime()
    {
        EndlessControl arena = Launch("oldboy_Endless");
        Assert.Equal(EndlessControl.EndlessMode.RaceToKillCount, arena.CurrentMode);
        // Kills past the target in the frame that reaches it still make the race's time a best.
        for (int i = 0; i < 22; i++)
            EnemyRig.Build(new Vector3(i, 0f, 20f));
        Run.Seconds(Run.Frame);
        KillAll();
        Run.Seconds(10f);
        Assert.Equal(EndlessControl.EndlessControlState.Summary, arena.state);
        Assert.Contains("APPendlesssummary.06.IT_TOOK_YOU", Run.Screen);
        Assert.True(LevelSetup.CurrentLevelInfo.endlessInfo.EndlessKillInfo.raceToKillBestTime < 10f);

        int plays = LevelSetup.CurrentLevelPlayCount;
        Run.Press(KeyCode.Return, '\r');
        Run.Seconds(2f);
        Assert.Equal(EndlessControl.EndlessControlState.Game, Object.FindObjectOfType<EndlessControl>().state);
        Assert.Equal(plays + 1, LevelSetup.CurrentLevelPlayCount);
    }

    [Fact]
    public void TheTimedModeEndsAtItsTime()
    {
        EndlessControl arena = Launch("SuperHotOffice_Endless");
        Assert.Equal(EndlessControl.EndlessMode.TimedLimited, arena.CurrentMode);
        Object.Destroy(GameObject.Find("EnemySpawner"));
        TimeControl.forcedTimeScale = 1f;
        try
        {
            Run.Seconds(17f);
            Assert.Equal(EndlessControl.EndlessControlState.Game, arena.state);
            Run.Seconds(4f);
            Assert.NotEqual(PlayerState.None, PlayerActionsBase.Instance.state);
        }
        finally
        {
            TimeControl.forcedTimeScale = -1f;
        }
        Run.Seconds(6f);
        Assert.Equal(EndlessControl.EndlessControlState.Summary, arena.state);
        Assert.Contains("APPendlesssummary.11.TIME_LIMIT_20_SECONDS", Run.Screen);

        Run.Press(KeyCode.Q);
        Run.Seconds(3f);
        Assert.Equal("SHMenu", Application.loadedLevelName);
    }

    [Fact]
    public void EscThenANumberTogglesAModifierOnlyOnceTheKillsHaveUnlockedIt()
    {
        Run.Start("Nothing");
        SaveManager.Instance.SetValue("totalKills", 120);
        Run.Start("PowerPlant3", newUser: false);
        Run.Seconds(2f);
        Die();
        Run.Press(KeyCode.Escape);
        Run.Seconds(25f);
        Assert.Contains("[4] FasterMovement", Run.Screen);
        Assert.Contains("... ...........", Run.Screen); // [5] noSlomoJump needs 250 kills: dotted out
        Type("4");
        Run.Seconds(25f);
        Type("5");
        Run.Seconds(25f);
        Assert.True(GameplayModifiers.Instance.FasterMovement);
        Assert.False(GameplayModifiers.Instance.noSlomoJump);
        Assert.Equal(true, SaveManager.Instance.GetValue("FasterMovement"));

        Run.Press(KeyCode.Escape);
        Run.Seconds(0.2f);
        Assert.Equal(EndlessControl.EndlessControlState.Summary, Object.FindObjectOfType<EndlessControl>().state);
        Assert.DoesNotContain("FasterMovement", Run.Screen);
    }

    // E in the summary of a game with kills opens the replay edit screen over it, which takes the keys (Enter marks a
    // clip there, it doesn't restart); its Esc hands back to the summary.
    [Fact]
    public void EInTheSummaryOpensTheReplayEditScreenWhoseEscHandsBack()
    {
        Run.Start("PowerPlant3");
        EnemyRig.Build(new Vector3(0f, 0f, 20f));
        Run.Seconds(Run.Frame);
        KillAll();
        Die();
        EndlessControl arena = Object.FindObjectOfType<EndlessControl>();
        Assert.Contains("KILLSTAGRAM_SHARE_INPUT", Run.Screen);

        Run.Press(KeyCode.E, 'e');
        Assert.IsType<APPeditreplay>(Run.Top);
        Run.Press(KeyCode.Return, '\r');
        Run.Press(KeyCode.Escape);
        Run.Seconds(1f);
        Assert.DoesNotContain(SHGUI.Instance.views, v => v is APPeditreplay);
        Assert.Equal(EndlessControl.EndlessControlState.Summary, arena.state);
        Assert.Contains("KILLSTAGRAM_SHARE_INPUT", Run.Screen);
    }

    [Fact]
    public void TheActiveModsAreAnnouncedAtTheTopOneAfterAnother()
    {
        Run.Start("Nothing");
        SaveManager.Instance.SetValue("FasterMovement", true);
        SaveManager.Instance.SetValue("noSlomoJump", true);
        Run.Start("PowerPlant3", newUser: false);
        Run.Seconds(0.5f);
        Assert.StartsWith("FasterMovement", Run.Screen.Split('\n')[0].Trim());
        Run.Seconds(2f);
        Assert.StartsWith("noSlomoJump", Run.Screen.Split('\n')[0].Trim());
    }

    [Fact]
    public void WinningALevelInAChallengeSavesItsProgressAsJson()
    {
        Run.Start("Nothing");
        ChallengeInfo challenge = GameplayModifiers.AllChallenges.Find(c => c.ID == 1);
        GameplayModifiers.CurrentChallenge = challenge;
        try
        {
            SHGUI.Instance.LaunchLevelAppTunnels("OilTank2", true, false);
            Run.Seconds(6f);
            Assert.Equal("{\"HighestFinishedLevelName\":\"OilTank2\",\"EndingDisplayed\":false}",
                SaveManager.Instance.GetValue("challengeProgressInfo1"));

            GameplayModifiers.ChallengeProgressData.Clear();
            challenge.HighestFinishedLevelName = null;
            Run.Start("Nothing", newUser: false);
            LevelSetup.RefreshChallengeData();
            Assert.Equal("OilTank2", challenge.HighestFinishedLevelName);
        }
        finally
        {
            GameplayModifiers.ResetChallenge();
            GameplayModifiers.ChallengeProgressData.Clear();
            challenge.HighestFinishedLevelName = null;
        }
    }

    [Fact]
    public void AChallengeLevelPlaysWithTheChallengesModsAndOtherLevelsWithTheSavedOnes()
    {
        Run.Start("Nothing");
        SaveManager.Instance.SetValue("noSlomoJump", true);
        GameplayModifiers.CurrentChallenge = GameplayModifiers.AllChallenges.Find(c => c.ID == 1);
        try
        {
            Launch("BeltatixDarkAlley_P", newUser: false);
            Assert.True(GameplayModifiers.Instance.KillingThrows);
            Assert.False(GameplayModifiers.Instance.noSlomoJump);
        }
        finally
        {
            GameplayModifiers.ResetChallenge();
        }
        Launch("BeltatixDarkAlley_P", newUser: false);
        Assert.False(GameplayModifiers.Instance.KillingThrows);
        for (float t = 0f; t < 0.8f; t += Run.Frame)
            Run.Press(KeyCode.Space);
        Assert.NotEqual(0.15f, Time.timeScale, 3);
    }

    [Fact]
    public void AnArenaUnlockedByAKillIsAnnouncedAndShownOnTheSummary()
    {
        Run.Start("Nothing");
        SaveManager.Instance.SetValue("totalKills", 49);
        Run.Start("PowerPlant3", newUser: false);
        Run.Seconds(2f);
        Assert.True(LevelSetup.GetLevelInfoByUniqueSHName("DesperadosBar_Endless").endlessInfo.isLocked);
        EnemyRig.Build(new Vector3(0f, 0f, 8f)).Kill();
        Run.Seconds(0.2f);
        Assert.False(LevelSetup.GetLevelInfoByUniqueSHName("DesperadosBar_Endless").endlessInfo.isLocked);
        Assert.True(LevelSetup.newEndlessUnlocked);
        Die();
        Run.Seconds(5f);
        Assert.Contains("APPendlesssummary.17.NEW_ENDLESS_MODE_UNLOCKED", Run.Screen);
    }

    [Fact]
    public void TheSummaryShowsTheKillsAndTheBestScoreWhichOutlastsARestartOfTheProgram()
    {
        Run.Start("PowerPlant3");
        Run.Seconds(2f);
        for (int i = 0; i < 3; i++)
            EnemyRig.Build(new Vector3(i * 2f, 0f, 8f)).Kill();
        Die();
        Run.Seconds(4f);
        Assert.Contains("\n3 ", Run.Screen);
        Assert.Contains("APPendlesssummary.04.NEW_PERSONAL_BEST", Run.Screen);

        SaveManager.Instance.Load();
        Run.Start("PowerPlant3", newUser: false);
        Run.Seconds(2f);
        EnemyRig.Build(new Vector3(0f, 0f, 8f)).Kill();
        Die();
        Run.Seconds(4f);
        Assert.Contains("APPendlesssummary.03.PERSONAL_BEST 3", Run.Screen);
    }
}
