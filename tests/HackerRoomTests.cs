using System;
using UnityEngine;
using Xunit;

// The hacker room (scene "LevelTest#77 HackerRoom"): the visit through the security camera to the player's own body,
// which the player must stun, and the ending's head shot on it. No scene content ships: each test sets the timeline's
// scene objects as the scene would; the player stands at the origin looking along +z.
public class HackerRoomTests : IDisposable
{
    public void Dispose()
    {
        TimeControl.forcedTimeScale = -1f;
    }

    private static T StartFlow<T>(string level, string flowControl) where T : LevelTimeline
    {
        Run.Start("LevelTest#77 HackerRoom");
        LevelSetup.CurrentLevelInfo = LevelSetup.GetLevelInfoByUniqueSHName(level);
        UnityEngine.Object.FindObjectOfType<LevelSetup>().SwitchToFlowControl(flowControl);
        return GameObject.FindGameObjectWithTag("FlowControl").transform.Find(flowControl).GetComponent<T>();
    }

    private static Vector3 Eye
    {
        get { return CameraManager.Instance.StandardCameraTransform.position; }
    }

    // The player's own body, standing before the player with its head at the given height.
    private static BriraroAiController Body(float distance, float headHeight)
    {
        BriraroAiController body = EnemyRig.Build(new Vector3(0f, headHeight - 1.65f, distance));
        body.sightRange = 0f;
        return body;
    }

    private static bool Until(Func<bool> condition, float seconds)
    {
        for (float t = 0f; t < seconds && !condition(); t += Run.Frame)
            Run.Seconds(Run.Frame);
        return condition();
    }

    // How many times the text comes up on the screen in the given time.
    private static int Appearances(string text, float seconds)
    {
        int count = 0;
        bool shown = false;
        for (float t = 0f; t < seconds; t += Run.Frame)
        {
            Run.Seconds(Run.Frame);
            if (Run.Screen.Contains(text) && !shown)
                count++;
            shown = Run.Screen.Contains(text);
        }
        return count;
    }

    // A screen source that counts how often the monitors switch to it.
    private class Source : MonitorScreenDistributorDefinition
    {
        public int Shown;

        public override void overridableOnPlay()
        {
            Shown++;
        }
    }

    // The room's monitors: showing "Desk" from the start, with the security camera's "CameraFeed" as the other source.
    private static MonitorScreenDistributorSwitcher Monitors(out Source desk, out Source feed)
    {
        var sources = new GameObject("Sources");
        sources.SetActive(false);
        desk = new GameObject("Desk").AddComponent<Source>();
        desk.distributorName = "Desk";
        desk.transform.SetParent(sources.transform, false);
        feed = new GameObject("Feed").AddComponent<Source>();
        feed.distributorName = "CameraFeed";
        feed.transform.SetParent(sources.transform, false);
        sources.AddComponent<MonitorScreenDistributorCollector>();
        sources.SetActive(true);
        MonitorScreenDistributorSwitcher monitors = new GameObject("Monitors").AddComponent<MonitorScreenDistributorSwitcher>();
        monitors.tempStartDistributorName = "Desk";
        return monitors;
    }

    [Fact]
    public void TheVisitShowsTheSecurityCameraThenNagsToDisconnectUntilTheBodyIsStunnedAndHandsOnToTheEnding()
    {
        var level = StartFlow<LevelTest77_HackerRoomFlowControlVariantH4x0rR00m>("LevelTest77_HackerRoom_H4x0rR00m", "LevelFlowControlH4x0rR00m");
        Source desk, feed;
        Monitors(out desk, out feed);
        level.SecurityCamera = new GameObject("SecurityCamera");
        level.SecurityCamera.AddComponent<Camera>();
        level.SecurityCamera.SetActive(false);
        level.SecurityCameraTransformer = level.SecurityCamera.AddComponent<HackerCameraObjectTransformer>();
        level.SecurityCameraTransformer.DeltaRotation = new Vector3(0f, 40f, 0f);
        level.TriggerSecurityCamOff = new GameObject("TriggerSecurityCamOff");
        level.TriggerSecurityCamOff.transform.position = new Vector3(0f, 0f, 50f);
        level.TriggerSecurityCamOff.AddComponent<BoxCollider>().isTrigger = true;
        level.HackerDirectionalLight = new GameObject("Light").AddComponent<Light>();
        TimeControl.forcedTimeScale = 0.1f;
        Run.Seconds(0.5f);
        BriraroAiController body = Body(1.2f, Eye.y);
        body.stunHitpoints = 2;
        level.HackerEnemyBody = body.GetComponentInChildren<BriraroAiBody>();

        Assert.True(Until(() => level.SecurityCamera.activeSelf, 12f));
        Assert.Equal(1, feed.Shown);
        Assert.True(Until(() => !level.SecurityCamera.activeSelf, 6f));
        Run.Seconds(0.2f);
        Assert.Equal(40f, level.SecurityCamera.transform.eulerAngles.y, 3);
        Assert.Equal(2, desk.Shown);

        Assert.True(Until(() => level.HackerDirectionalLight.intensity == 15f, 3f));
        Assert.InRange(Appearances("DISCONNECT", 6f), 3, 4);
        Run.Press(KeyCode.Return);
        Run.Seconds(0.5f);
        Assert.True(level.HackerEnemyBody.HasEverBeenStunned);
        Run.Seconds(1f);
        Assert.Equal(0, Appearances("DISCONNECT", 3f));
        Assert.True(PlayerActionsBase.Instance.BlockPlayerActions);
        Assert.True(Until(() => LevelSetup.CurrentLevelInfo.FlowControl == "LevelFlowControlEnding", 10f));
        Run.Seconds(0.1f);
        Assert.True(GameObject.FindGameObjectWithTag("FlowControl").transform.Find("LevelFlowControlEnding").gameObject.activeSelf);
    }

    [Fact]
    public void TheEndingLetsOnlyAHeadShotThroughThenChantsItsPhrasesAndLaunchesTheCredits()
    {
        var level = StartFlow<LevelTest77_HackerRoomFlowControlVariantEnding>("GameData.Story.Level.name.HACKERG_LVL", "LevelFlowControlEnding");
        TimeControl.forcedTimeScale = 1f;
        Source desk, feed;
        level.MonitorSwitcher = Monitors(out desk, out feed);
        level.teleportToHackerEnd = new GameObject("TeleportToHackerEnd").transform;
        level.teleportToHackerEnd.position = PlayerActionsBase.Instance.transform.position;
        level.lookAtHackerEnd = new GameObject("LookAtHackerEnd").transform;
        level.lookAtHackerEnd.position = Vector3.forward;
        level.HackerSound = new GameObject("HackerSound").AddComponent<AudioSource>();
        level.directionalLightHackerLight = new GameObject("Light").AddComponent<Light>();
        level.PistolGun = WeaponPrefabs.Pistol().GetComponent<GunPickup>().gunPrefab;
        level.EnemyVisibilityLayerMask = 1 << LayerMask.NameToLayer("Enemies");
        Run.Seconds(0.5f);
        BriraroAiController body = Body(3f, Eye.y);
        Run.Seconds(6f);
        Assert.Equal(1, feed.Shown);
        Assert.IsType<PistolGun>(HandManager.THIS.weapon);
        Assert.Equal(15f, level.directionalLightHackerLight.intensity);

        Run.Press(KeyCode.Return);
        Run.Seconds(2f);
        Assert.True(body.IsDead);
        Run.Seconds(2f);
        for (float t = 0f; t < 1.5f; t += Run.Frame)
            Run.Press(KeyCode.W);
        Run.Seconds(2f);
        for (int i = 0; i < 5; i++)
        {
            Assert.Contains("V_HAND_V_OVER", Run.Screen);
            Run.Press(KeyCode.Return);
            Run.Seconds(0.3f);
        }
        Run.Seconds(2f);
        Assert.True((bool)SaveManager.Instance.GetValue("storyFinished"));
        Run.Seconds(3f);
        Assert.Equal("_SEGWAYSTUBCredits", Application.loadedLevelName);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<Credits>());
    }
}
