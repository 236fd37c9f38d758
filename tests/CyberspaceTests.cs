using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Cyberspace levels: the server rounds (servers cleared one by one, then the tunnels to the next round) and the
// cage's shaping and roar. The host builds the scene's cyberspace parts (host/CyberspaceRig.cs); no layout ships, so
// each test places the server blocks and sets the timeline's scene objects.
public class CyberspaceTests
{
    // The replay recorder is on, as in the game (the ASCII filter reads it), but captures nothing by itself.
    private static T StartCyberspace<T>(string scene) where T : LevelTimeline
    {
        Run.Start(scene);
        ReplaySetup replays = UnityEngine.Object.FindObjectOfType<ReplaySetup>();
        replays.CaptureType = ReplaySetup.ReplayType.MainCameraReplays;
        replays.AutostartReplayCaptureOnLevelLoad = false;
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    private static bool Until(Func<bool> condition, float seconds, bool pressEnter = false)
    {
        for (float t = 0f; t < seconds; t += 0.5f)
        {
            if (condition())
                return true;
            Run.Seconds(0.5f);
            if (pressEnter)
                Run.Press(KeyCode.Return);
        }
        return condition();
    }

    // A block of the server, out of the way until the player is to erase it.
    private static GameObject Block()
    {
        var block = new GameObject("Block");
        block.AddComponent<BoxCollider>();
        block.AddComponent<MeshRenderer>();
        block.AddComponent<piCyberSpaceDestructibleBlock>();
        block.transform.position = new Vector3(100f, 100f, 100f);
        return block;
    }

    private static void Erase(GameObject block)
    {
        Transform view = CameraManager.Instance.StandardCamera.transform;
        block.transform.position = CameraManager.Instance.transform.position + view.forward * 3f;
        Run.Seconds(0.1f);
        TimeControl.forcedTimeScale = 1f;
        try
        {
            Run.Press(KeyCode.Return);
            Run.Seconds(0.6f);
        }
        finally
        {
            TimeControl.forcedTimeScale = -1f;
        }
    }

    [Fact]
    public void EachErasedServerShowsTheServersClearedAndTheTunnelsTakeThePlayerToTheNextRound()
    {
        var level = StartCyberspace<piCyberSpace1_FFlowControlVariant_0>("piCyberSpace1_F");
        level.LookAt = new GameObject("LookAt");
        GameObject[] blocks = Enumerable.Range(0, 4).Select(i => Block()).ToArray();
        Run.Seconds(4f);
        Assert.DoesNotContain(SHGUI.Instance.views, v => v is APPClearServer);
        for (int i = 0; i < 4; i++)
        {
            Erase(blocks[i]);
            Assert.IsType<APPClearServer>(Run.Top);
            Run.Seconds(0.5f);
            Assert.Contains((i + 1) + "/12", Run.Screen);
            Assert.True(Until(() => !SHGUI.Instance.views.Any(v => v is APPClearServer), 3f));
        }
        Assert.True(Until(() => Run.Top is AppTunnelsServer, 6f));
        Assert.Equal("piCyberSpace1_F_0", LevelSetup.CurrentLevelInfo.UniqueSHName);
        Assert.True(Until(() => LevelSetup.CurrentLevelInfo.UniqueSHName == "piCyberSpace1_F_1", 4f));
        Assert.Equal("piCyberSpace1_F_0", SaveManager.Instance.GetValue("highestfinishedLevel"));
        Run.Seconds(0.5f);
        Assert.DoesNotContain(SHGUI.Instance.views, v => v is AppTunnelsServer);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<piCyberSpace1_FFlowControlVariant_1>());
    }

    [Fact]
    public void InTheCageTheShapingRunsUnderTheRoarAndTheWayOutOpensOnlyAfterTheRoar()
    {
        var level = StartCyberspace<piCyberSpace1_EFlowControlVariant_0>("piCyberSpace1_E");
        level.AutoWalkTarget = new GameObject("AutoWalkTarget").transform;
        level.AutoWalkTarget.position = new Vector3(0f, 0f, 2f);
        level.CageBGSound = new GameObject("CageBG").AddComponent<AudioSource>();
        level.NearCageBGSound = new GameObject("NearCageBG").AddComponent<AudioSource>();
        level.EndingPillars = new GameObject("EndingPillars");
        level.DogExit = new GameObject("DogExit");
        Assert.True(Until(() => Run.Top is APProar, 200f, true));
        Assert.Contains(SHGUI.Instance.views, v => v is APPshaping2);
        Assert.False(level.EndingPillars.activeSelf);
        Assert.True(level.DogExit.activeSelf);
        Assert.True(Until(() => level.EndingPillars.activeSelf, 5f));
        Assert.DoesNotContain(SHGUI.Instance.views, v => v is APProar || v is APPshaping2);
        Assert.False(PlayerActionsBase.Instance.BlockPlayerActions);
        Run.Seconds(2f);
        Assert.False(level.DogExit.activeSelf);
    }

    [Fact]
    public void TheLastRoundsLastServerCopiesTheMindOutAndLeavesForTheNextLevel()
    {
        StartCyberspace<piCyberSpace1_FFlowControlVariant_0>("piCyberSpace1_F");
        LevelSetup.CurrentLevelInfo = LevelSetup.GetLevelInfoByUniqueSHName("piCyberSpace1_F_3");
        UnityEngine.Object.FindObjectOfType<LevelSetup>().SwitchToFlowControl("LevelFlowControlLevel3");
        string next = LevelSetup.GetNextLevelInfo().SceneFileName;
        GameObject[] blocks = Enumerable.Range(0, 3).Select(i => Block()).ToArray();
        Run.Seconds(4f);
        foreach (GameObject block in blocks)
        {
            Erase(block);
            Until(() => !SHGUI.Instance.views.Any(v => v is APPClearServer), 3f);
        }
        Assert.True(Until(() => Run.Top is APPmindcopyCopyBrainLeaveConnection, 6f));
        Assert.True(Until(() => Application.loadedLevelName == next, 10f));
    }
}
