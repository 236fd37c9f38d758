using System;
using System.Collections.Generic;
using System.Reflection;
using NodeCanvas;
using NodeCanvas.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FlowHelperTests
{
    // A level that keeps running with no enemies. With fullSpeed, the game's time runs at full speed though the player
    // stands still (the next level's TimeControl hands time back to the player).
    private static GameObject StartLevel(bool fullSpeed = false)
    {
        Run.Start("TowerTop");
        Run.Seconds(0.2f);
        if (fullSpeed)
            TimeControl.forcedTimeScale = 1f;
        return GameObject.FindGameObjectWithTag("Player");
    }

    // Polls a flow-graph step once a frame, as the graph does, until it succeeds; returns the seconds it took.
    private static float PollUntilSuccess(Func<Status> step, float limit)
    {
        float start = Time.unscaledTime;
        while (step() == Status.Running && Time.unscaledTime - start < limit)
            EngineLoop.Frame(Run.Frame);
        return Time.unscaledTime - start;
    }

    [Fact]
    public void TheClientChurchLocksThePlayerWalksHimAlongTheWaypointsAndHandsControlBack()
    {
        GameObject player = StartLevel(true);
        var church = new GameObject("ClientChurch").AddComponent<ClientChurchFlowControl>();
        var path = new GameObject("Path").transform;
        foreach (Vector3 point in new[] { new Vector3(0f, 0f, 1.5f), new Vector3(1f, 0f, 2.5f) })
        {
            var waypoint = new GameObject("Waypoint").transform;
            waypoint.position = point;
            waypoint.SetParent(path, true);
        }
        church.LockAllPlayerControls();
        PlayerController controller = player.GetComponent<PlayerController>();
        Assert.False(controller.PlayerControlled);
        Assert.All(UnityEngine.Object.FindObjectsOfType<CameraLook>(), look => Assert.Equal(1f, look.sensitivityX));
        Assert.InRange(PollUntilSuccess(() => church.TakeOverControl(path), 10f), 0.5f, 9f);
        Assert.InRange(Vector3.Distance(new Vector3(1f, 1.6f, 2.5f), player.transform.position), 0f, 0.15f);
        church.UnlockWalking();
        church.UnlockLooking();
        Assert.True(controller.PlayerControlled);
        Assert.All(UnityEngine.Object.FindObjectsOfType<CameraLook>(), look => Assert.Equal(look.originalSensitivityX, look.sensitivityX));
    }

    [Fact]
    public void FadingHidesTheViewAndShowsItAgainHalfASecondAfterTheDelay()
    {
        StartLevel();
        var fading = new GameObject("Fading").AddComponent<FadingFlowControl>();
        fading.Hide();
        Assert.Equal(1f, CameraManager.Instance.BlacknessFade);
        Assert.InRange(PollUntilSuccess(() => fading.ShowDelayed(1f), 5f), 1.5f, 1.6f);
        Run.Seconds(0.2f);
        Assert.Equal(0f, CameraManager.Instance.BlacknessFade);
        Assert.InRange(PollUntilSuccess(() => fading.ShowDelayed(0f), 5f), 0.5f, 0.6f);
    }

    // The flow graph's variables (the stand-in blackboard has no reader: only the graph, which does not ship, reads them).
    private static Dictionary<string, object> Variables(Blackboard board)
    {
        return (Dictionary<string, object>)typeof(Blackboard).GetField("_variables", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(board);
    }

    [Fact]
    public void ThePlayerEnteringTriggersSetsTheFlowsVariableAndEndingAndOpensTheTrainDoors()
    {
        GameObject player = StartLevel(true);
        Blackboard board = LevelFlowControl.Instance.GetComponent<Blackboard>();
        var zone = new GameObject("Zone");
        zone.transform.position = new Vector3(0f, 1f, 10f);
        zone.AddComponent<BoxCollider>().isTrigger = true;
        var flag = zone.AddComponent<LevelFlowBlackBoardTrigger>();
        flag.CollidableLayers = 1 << player.layer;
        flag.VariableName = "ReachedTrain";
        zone.AddComponent<LevelEnderTrigger>();
        var doors = new GameObject("Doors").AddComponent<ObjectTransformerDistributor>();
        var leaf = new GameObject("Leaf").AddComponent<ObjectTransformer>();
        leaf.transform.SetParent(doors.transform, false);
        leaf.DeltaPosition = Vector3.right;
        zone.AddComponent<TrainTakeOver>().doors = doors.gameObject;
        Run.Seconds(0.5f);
        Assert.False(Variables(board).ContainsKey("ReachedTrain"));
        player.transform.position = new Vector3(0f, 1.6f, 10f);
        Run.Seconds(1.5f);
        Assert.True((bool)Variables(board)["ReachedTrain"]);
        Assert.True(LevelFlowControl.Instance.ENDINGTRIGGER);
        Assert.True(zone == null);
        Assert.Equal(Vector3.right, leaf.transform.position);
    }

    [Fact]
    public void ASceneSlotTakesItsSubScenesRootUnderItselfAndDropsItOnUnload()
    {
        StartLevel();
        EngineLoop.SceneBuilder = name =>
        {
            if (name != "Booth")
                Scenes.Build(name);
            new GameObject("_Root").transform.position = new Vector3(5f, 5f, 5f);
            new GameObject("BoothLight");
        };
        var slot = new GameObject("Slot").AddComponent<SceneSlot>();
        slot.transform.position = new Vector3(3f, 0f, 0f);
        slot.Scene = "Booth";
        slot.LoadScene();
        Run.Seconds(0.2f);
        Assert.True(slot.IsSceneLoaded);
        Assert.Equal("_Root(Booth)", slot.Root.name);
        Assert.Same(slot.transform, slot.Root.transform.parent);
        Assert.Equal(slot.transform.position, slot.Root.transform.position);
        Assert.Null(GameObject.Find("BoothLight"));
        Assert.Equal("TowerTop", SceneManager.GetActiveScene().name);
        GameObject root = slot.Root;
        slot.UnloadScene();
        Assert.True(root == null);
        Assert.False(slot.IsSceneLoaded);
    }

    [Fact]
    public void TheEndingWatchdogNotifiesAPlayerWhoStandsStillButNotOneWhoWalksOn()
    {
        StartLevel();
        var still = new GameObject("Still").AddComponent<EndingWatchdog>();
        still.Notification = "GO ON";
        still.TimeOut = 2f;
        still.StartWatching();
        Run.Seconds(2.2f);
        Assert.Contains("GO ON", Run.Screen);
        var walking = new GameObject("Walking").AddComponent<EndingWatchdog>();
        walking.Notification = "KEEP GOING";
        walking.StartWatching();
        Run.Seconds(6.5f);
        for (int i = 0; i < 5; i++)
            Run.Press(KeyCode.W);
        Assert.False(walking.enabled);
        Run.Seconds(4f);
        Assert.DoesNotContain("KEEP GOING", Run.Screen);
    }

    [Fact]
    public void TheDogChainMakesEveryFigureDisappear()
    {
        StartLevel(true);
        var figures = new[] { new GameObject("Dog"), new GameObject("Owner") };
        foreach (GameObject figure in figures)
            figure.AddComponent<SculptureDisappearEffect>();
        var chain = new GameObject("DogChain").AddComponent<DogChainFlowControl>();
        chain.DisappearAllFigures(0.5f, 0.5f);
        Run.Seconds(0.3f);
        Assert.All(figures, figure => Assert.True(figure.activeSelf));
        Run.Seconds(0.9f);
        Assert.All(figures, figure => Assert.False(figure.activeSelf));
    }
}
