using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void LoadingALevelBuildsItsFlowControlsAndSwitchesOnTheOneItsDataNames()
    {
        Run.Start("TowerTop");
        Run.Seconds(0.2f);
        Transform flows = GameObject.FindGameObjectWithTag("FlowControl").transform;
        Assert.Equal(4, flows.childCount);
        Assert.Equal("TowerTop_0", LevelSetup.CurrentLevelInfo.UniqueSHName);
        GameObject active = flows.Find("LevelFlowControlLevel0").gameObject;
        Assert.True(active.activeSelf);
        Assert.False(flows.Find("LevelFlowControlLevel1").gameObject.activeSelf);
        Assert.NotNull(active.GetComponent<TowerTopFlowControlVariant0>());
        Assert.Same(active.GetComponent<LevelFlowControl>(), LevelFlowControl.Instance);
        Assert.NotNull(GameObject.FindGameObjectWithTag("Player"));
    }

    [Fact]
    public void ATimelineRunsToItsEndingWhichSavesProgressAndLoadsTheNextLevel()
    {
        Run.Start("OilTank2");
        string next = LevelSetup.GetNextLevelInfo().SceneFileName;
        Run.Seconds(1f);
        Assert.Equal("OilTank2", Application.loadedLevelName);
        Run.Seconds(4f);
        Assert.Equal(next, Application.loadedLevelName);
        Assert.Equal("OilTank2", SaveManager.Instance.GetValue("highestfinishedLevel"));
        Assert.Equal(1, (int)SaveManager.Instance.GetValue("OilTank2PlayCount", 0));
    }

    [Fact]
    public void RestartReloadsTheLevelAndCountsThePlay()
    {
        Run.Start("OilTank2");
        Run.Seconds(0.5f);
        Object timeline = Object.FindObjectOfType<OilTank2FlowControl>();
        LevelSetup.RestartLevel();
        Run.Seconds(2f);
        Assert.Equal("OilTank2", Application.loadedLevelName);
        Assert.Equal(1, LevelSetup.CurrentLevelPlayCount);
        Assert.True(timeline == null);
        Assert.NotNull(Object.FindObjectOfType<OilTank2FlowControl>());
    }

    private class Script : LevelTimeline
    {
        public readonly List<string> Log = new List<string>();
        public bool Open;

        public override void Start()
        {
            Init();
            ExecuteFunction(() => Log.Add("first " + Time.time));
            Wait(1f);
            ExecuteFunction(() => Log.Add("waited " + Time.time));
            NewPhase().EndCondition(() => Open).OnEnd(() => Log.Add("opened"));
            WaitRealtime(0.5f);
            DisplayText("", 2000f);
            DisplayText("", 2000f);
            ExecuteFunction(() => Log.Add("last"));
        }
    }

    [Fact]
    public void PhasesRunInOrderWaitingForTheirTimeAndEndCondition()
    {
        Run.Start("Nothing");
        Script script = new GameObject("Script").AddComponent<Script>();
        Run.Seconds(2f);
        Assert.Equal(2, script.Log.Count);
        float waited = float.Parse(script.Log[1].Split(' ')[1]) - float.Parse(script.Log[0].Split(' ')[1]);
        Assert.InRange(waited, 1f, 1.2f);
        script.Open = true;
        Run.Seconds(0.3f);
        Assert.Equal("opened", script.Log[2]);
        Assert.Equal(3, script.Log.Count);
        Run.Seconds(0.5f);
        Assert.Equal("last", script.Log[3]);
    }

    private class Wave : LevelTimeline
    {
        public bool Spawned;

        public override void Start()
        {
            Init();
            EnemyCountBelow(2);
            ExecuteFunction(() => Spawned = true);
            KillemAllEnding(true);
        }
    }

    [Fact]
    public void EnemyCountStepsWaitForTheEnemiesToFallAndTheLastWinsTheLevel()
    {
        Run.Start("Nothing");
        PlayerRig.Build();
        new GameObject("AI").AddComponent<BriraroAiManager>();
        var enemies = new List<GameObject>();
        for (int i = 0; i < 2; i++)
        {
            var enemy = new GameObject("Enemy");
            enemy.SetActive(false);
            BriraroAiManager.CURRENT.controllers.Add(enemy.AddComponent<BriraroAiController>());
            enemies.Add(enemy);
        }
        Wave wave = new GameObject("Wave").AddComponent<Wave>();
        Run.Seconds(0.5f);
        Assert.False(wave.Spawned);
        Object.Destroy(enemies[0]);
        Run.Seconds(0.3f);
        Assert.True(wave.Spawned);
        Assert.Equal(PlayerState.None, PlayerActionsBase.Instance.state);
        Object.Destroy(enemies[1]);
        Run.Seconds(0.3f);
        Assert.Equal("Nothing", Application.loadedLevelName);
        Assert.Equal(PlayerState.LevelWin, PlayerActionsBase.Instance.state);
    }

    [Fact]
    public void NextLevelSkipsChallengeExclusionsAndWrapsToTheFirst()
    {
        Run.Start("Nothing");
        LevelSetup.CurrentLevelInfo = LevelSetup.GetLevelInfoBySceneFileName("Beltatix_dog_ballroom_P");
        Assert.Equal("MenuAfterBallroom", LevelSetup.GetNextLevelInfo().SceneFileName);
        GameplayModifiers.CurrentChallenge = GameplayModifiers.AllChallenges.Find(c => c.ID == 2);
        try
        {
            Assert.Equal("Beltatix_oldboy_break_in_P", LevelSetup.GetNextLevelInfo().SceneFileName);
            LevelSetup.CurrentLevelInfo = LevelSetup.GetLevelInfoBySceneFileName("TirAlley");
            Assert.Equal("TowerTop", LevelSetup.GetNextLevelInfo().SceneFileName);
            LevelSetup.CurrentLevelInfo = LevelSetup.Levels[LevelSetup.Levels.Count - 1];
            Assert.Same(LevelSetup.Levels[0], LevelSetup.GetNextLevelInfo());
        }
        finally
        {
            GameplayModifiers.CurrentChallenge = null;
        }
    }

    [Fact]
    public void FinishingALevelBeforeTheHighestFinishedKeepsTheHighestInAndOutOfAChallenge()
    {
        Run.Start("Nothing");
        LevelSetup.CurrentLevelInfo = LevelSetup.GetLevelInfoBySceneFileName("BeltatixDarkAlley_P");
        SaveManager.Instance.SetValue("highestfinishedLevel", "BeltatixDesperadosBar_P");
        LevelSetup.UnlockNextLevel();
        Assert.Equal("BeltatixDesperadosBar_P", SaveManager.Instance.GetValue("highestfinishedLevel"));

        GameplayModifiers.CurrentChallenge = GameplayModifiers.AllChallenges.Find(c => c.ID == 1);
        try
        {
            GameplayModifiers.ChallengeProgressData[1] = new ChallengeProgressInfo("BeltatixDesperadosBar_P");
            LevelSetup.UnlockNextLevel();
            Assert.Equal("BeltatixDesperadosBar_P", GameplayModifiers.ChallengeProgressData[1].HighestFinishedLevelName);
            LevelSetup.CurrentLevelInfo = LevelSetup.GetLevelInfoBySceneFileName("BeltatixDonutAlley");
            LevelSetup.UnlockNextLevel();
            Assert.Equal("BeltatixDonutAlley", GameplayModifiers.ChallengeProgressData[1].HighestFinishedLevelName);
        }
        finally
        {
            GameplayModifiers.CurrentChallenge = null;
            GameplayModifiers.ChallengeProgressData.Clear();
        }
    }

    [Fact]
    public void ParsWithADecimalPointReadTheSameWhateverTheMachinesCulture()
    {
        Run.Start("Nothing");
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            LevelSetup.AddLevelInfo(XElement.Parse("<Level scene=\"Par\" name=\"Par\" gt=\"12.5\" challenge_1=\"0.5\"/>"));
            LevelInfo level = LevelSetup.Levels[LevelSetup.Levels.Count - 1];
            Assert.Equal(12.5f, level.gameTimePar);
            Assert.Equal(0.5f, level.ChallengesTimesPars[1]);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
            LevelSetup.Levels.RemoveAt(LevelSetup.Levels.Count - 1);
        }
    }

    [Fact]
    public void TheElevatorLeavesThroughAMemoryDumpThenTheNextLevelLoads()
    {
        Run.Start("BeltatixTraitorElevator_P");
        string next = LevelSetup.GetNextLevelInfo().SceneFileName;
        bool dumped = false;
        for (float t = 0f; t < 30f && Application.loadedLevelName != next; t += 0.5f)
        {
            Run.Seconds(0.5f);
            dumped |= Run.Screen.Contains(LevelTimeline.HexString("NULL"));
        }
        Assert.True(dumped);
        Assert.Equal(next, Application.loadedLevelName);
    }

    [Fact]
    public void TheDogsMontageShowsItsScreenshotsThenEachEscapeGoesOn()
    {
        Run.Start("TheyAreYourTools_C_2");
        LevelSetup.CurrentLevelInfo = LevelSetup.GetLevelInfoByUniqueSHName("TheyAreYourTools_C_2_Dog3");
        Object.FindObjectOfType<LevelSetup>().SwitchToFlowControl("LevelFlowControlDog3");
        string next = LevelSetup.GetNextLevelInfo().SceneFileName;
        bool watched = false;
        GameObject screenshot = null;
        for (float t = 0f; t < 60f && (screenshot == null || screenshot.activeSelf); t += 0.1f)
        {
            Run.Seconds(0.1f);
            screenshot = GameObject.Find("Screenshot") ?? screenshot;
            watched |= screenshot != null && screenshot.activeSelf && Run.Screen.Contains("WE_ARE_WATCHING");
        }
        Assert.True(watched);
        Assert.False(screenshot.activeSelf);
        for (int escape = 0; escape < 3; escape++)
        {
            Run.Seconds(30f);
            Assert.Equal("TheyAreYourTools_C_2", Application.loadedLevelName);
            Run.Press(KeyCode.Escape);
        }
        Run.Seconds(3f);
        Assert.Equal(next, Application.loadedLevelName);
    }

    [Fact]
    public void TheChurchFlowScriptsTheLastEnemyWhoThenStopsComing()
    {
        Run.Start("TowerTop");
        Run.Seconds(0.2f);
        var church = new GameObject("Church").AddComponent<ZenrorenChurchFlowControl>();
        church.LastEnemySubTree = new GameObject("Civilian");
        BriraroAiController first = EnemyRig.Build(new Vector3(-2f, 0f, 8f));
        BriraroAiController last = EnemyRig.Build(new Vector3(2f, 0f, 8f));
        TimeControl.forcedTimeScale = 1f;
        try
        {
            Run.Seconds(1f);
            Assert.True(last.transform.position.z < 7.5f);
            Assert.Equal(NodeCanvas.Status.Running, church.TurnLastOneIntoCivilian());
            first.Kill();
            Run.Seconds(0.1f);
            Assert.Equal(NodeCanvas.Status.Success, church.TurnLastOneIntoCivilian());
            Run.Seconds(0.1f);
            Vector3 stopped = last.transform.position;
            Run.Seconds(1f);
            Assert.Equal(stopped, last.transform.position);
        }
        finally
        {
            TimeControl.forcedTimeScale = -1f;
        }
    }

    [Fact]
    public void AnAsciiObjectFadesOnceFocusedAndJumpsToFullDecayWhenUsed()
    {
        Run.Start("Nothing");
        var glyph = new GameObject("Glyph");
        var ascii = glyph.AddComponent<InteractiveObjectAscii>();
        ascii.highlightedRenderers.Add(glyph.AddComponent<MeshRenderer>());
        Material material = ascii.highlightedRenderers[0].materials[0];
        Run.Seconds(1f);
        Assert.Equal(0f, material.GetFloat("_AlphaDecay"));
        Assert.Equal(1f, material.GetFloat("_PickupHighlight"));
        ascii.SetFocus(true);
        Run.Seconds(2f);
        Assert.InRange(material.GetFloat("_AlphaDecay"), 0.09f, 0.11f);
        ascii.Activate();
        Run.Seconds(0.1f);
        Assert.Equal(1f, material.GetFloat("_AlphaDecay"));
        Assert.Equal(0f, material.GetFloat("_PickupHighlight"));
    }

    [Fact]
    public void AConsoleCommandPhaseRunsTheCommandAndLeavesNoConsoleOverTheLevel()
    {
        Run.Start("ZenrorenDonutAlley");
        Run.Seconds(2.5f);
        Assert.True(PlayerActions.Instance.LaughsInTheFaceOfDeath);
        Assert.DoesNotContain(SHGUI.Instance.views, v => v is AppSHConsole);
    }

    [Fact]
    public void TheSegwayTextEndsLikeTheOtherTimedTextsAndNotAfterItsLevel()
    {
        Run.Start("Beltatix_dog_ballroom_Christmas");
        string next = LevelSetup.GetNextLevelInfo().SceneFileName;
        Run.Seconds(2f);
        Assert.Contains("DDDDDD_WHY_ARE_YOU", Run.Screen);
        Run.Seconds(1f);
        Assert.DoesNotContain("DDDDDD_WHY_ARE_YOU", Run.Screen);
        for (int i = 0; i < 600 && Application.loadedLevelName != next; i++)
            Run.Press(KeyCode.Return, '\r');
        Run.Seconds(0.1f);
        Assert.Equal(next, Application.loadedLevelName);
        Assert.DoesNotContain("DDDDDS>", Run.Screen);
    }

    [Fact]
    public void HeadshotsDrawAnOccasionalQuipUntilTheLevelSilencesTheCommentary()
    {
        Run.Start("BeltatixDarkAlley_P");
        Run.Seconds(0.2f);
        const string quip = "CommentaryManager.01.HEAD_SHOT__BOOM__MIND_BLOWN__HEADS";
        int[] quips = new int[2];
        for (int i = 0; i < 60; i++)
        {
            if (i == 40)
                CommentaryManager.Instance.enabled = false;
            TextManager.THIS.Clear();
            CommentaryManager.RegisterAction(CommentedAction.headshot);
            Run.Seconds(0.1f);
            quips[i < 40 ? 0 : 1] += Run.Screen.Contains(quip) ? 1 : 0;
        }
        Assert.InRange(quips[0], 1, 20);
        Assert.Equal(0, quips[1]);
    }
}
