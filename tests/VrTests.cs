using UnityEngine;
using Xunit;

// VR play in a VR level scene with the keys standing in for the controllers (G/F grips, T/R triggers, C both fists,
// Y swing, W walk): grab, use and throw, controller input, haptics, head and avatar, the mind death wave, challenges,
// modifiers and powerups.
public class VrTests
{
    private static VrPlayerAvatar StartVr(VrDevice device = VrDevice.OculusRift)
    {
        VrRig.Device = device;
        Run.Start("VR_kitchen");
        VrRig.Device = VrDevice.OculusRift;
        // No level content ships: a pistol is placed just below the right hand (K lowers the hands to it) and an unarmed
        // enemy 3 m ahead, as a scene would hold them.
        Object.Instantiate(VrRig.Pistol(), new Vector3(0.2f, 0.85f, 0.35f), Quaternion.identity);
        EnemyRig.Build(new Vector3(0f, 0f, 3f)).transform.SetParent(Folders.AI, true);
        Run.Seconds(0.5f);
        EndChallenge();
        return VrTrackingSystem.Avatar;
    }

    // The challenge manager and the modifiers are kept across scenes: no challenge or modifier is left on.
    private static void EndChallenge()
    {
        ChallengeManager.Instance.FinishChallenge();
        ChallengeManager.Instance.NullCurrent();
        ChallengeManager.Instance.ClearMods();
    }

    // The pistol below the right hand: the hands go down to it and the grip takes it.
    private static GunPickup PistolInRightHand()
    {
        Hold(KeyCode.K, 4);
        Run.Press(KeyCode.G);
        return VrTrackingSystem.Avatar.RightController.CurrentPickup.GameObject.GetComponent<GunPickup>();
    }

    // The enemy 3 m ahead.
    private static BriraroAiController Enemy()
    {
        return Folders.AI.GetComponentInChildren<BriraroAiController>();
    }

    private static void Hold(KeyCode key, int frames, KeyCode lastFramePress = KeyCode.None)
    {
        for (int i = 0; i < frames; i++)
        {
            Input.Press(key);
            if (i == frames - 1 && lastFramePress != KeyCode.None)
                Input.Press(lastFramePress);
            EngineLoop.Frame(Run.Frame);
        }
    }

    // Counts the edges the game's scripts see in their Update.
    private class Edges : MonoBehaviour
    {
        public int triggerDowns, triggerUps, buttonDowns, buttonUps;

        private void Update()
        {
            triggerDowns += VrInputSystem.GetTriggerDown(Controller.RightController) ? 1 : 0;
            triggerUps += VrInputSystem.GetTriggerUp(Controller.RightController) ? 1 : 0;
            buttonDowns += VrInputSystem.GetButtonDown(Controller.RightController, 2) ? 1 : 0;
            buttonUps += VrInputSystem.GetButtonUp(Controller.RightController, 2) ? 1 : 0;
        }
    }

    [Fact]
    public void GripNearAGunPicksItUpAndTriggerFiresOneShot()
    {
        VrPlayerAvatar avatar = StartVr();
        GunPickup pistol = PistolInRightHand();
        Assert.Same(pistol.gameObject, avatar.RightController.CurrentPickup.GameObject);
        Assert.Same(avatar.RightController.CurrentController.objectSnap, pistol.transform.parent);
        Run.Seconds(0.5f);
        int ammo = pistol.Gun.ammoCount;
        Run.Press(KeyCode.T);
        Run.Seconds(0.5f);
        Assert.Equal(ammo - 1, pistol.Gun.ammoCount);
    }

    [Fact]
    public void ReleasingTheGripWhileWalkingThrowsTheGunWithTheHandsVelocity()
    {
        VrPlayerAvatar avatar = StartVr();
        GunPickup pistol = PistolInRightHand();
        Hold(KeyCode.W, 10, KeyCode.G);
        Assert.Null(avatar.RightController.CurrentPickup);
        Assert.False(pistol.IsPickedUp);
        Assert.InRange(pistol.GetComponent<Rigidbody>().velocity.z, 1f, 2f);
    }

    [Fact]
    public void AFastSwingThrowsTheHeldGun()
    {
        VrPlayerAvatar avatar = StartVr();
        GunPickup pistol = PistolInRightHand();
        Run.Press(KeyCode.Y);
        Assert.Null(avatar.RightController.CurrentPickup);
        Assert.True(pistol.GetComponent<Rigidbody>().velocity.z > 2f);
    }

    [Fact]
    public void GripOnAnEnemysGunDisarmsAndStunsTheEnemy()
    {
        VrPlayerAvatar avatar = StartVr();
        BriraroAiController enemy = EnemyRig.Build(new Vector3(-0.3f, 0f, 0.2f), VrRig.Pistol());
        var grab = new GameObject("Grab");
        grab.transform.SetParent(enemy.weapon.transform, false);
        enemy.weapon.GrabCollider = grab.AddComponent<BoxCollider>();
        grab.AddComponent<VREnemyWeaponGrabProxy>();
        Run.Seconds(0.1f);
        avatar.GetComponent<VrKeyTracking>().RightHand = enemy.weapon.transform.position;
        Run.Seconds(0.1f);
        Run.Press(KeyCode.G);
        Assert.Null(enemy.weapon);
        Assert.True(enemy.IsStunned());
        Assert.True(avatar.RightController.CurrentPickup.GunPickupObject.GrabbedFromAliveEnemy);
    }

    [Fact]
    public void AnEnemysPunchKillsTheVrPlayerAndTheLevelStartsAgainUnlessAHeadShotIsAwaited()
    {
        VrPlayerAvatar avatar = StartVr();
        var player = (PlayerActionsVR)PlayerActionsBase.Instance;
        player.WaitingForHeadshot = true;
        TimeControl.forcedTimeScale = 1f;
        Run.Seconds(4f);
        Assert.Equal(PlayerState.None, player.state);
        player.WaitingForHeadshot = false;
        Run.Seconds(4f);
        Assert.True(avatar == null);
        Assert.Equal("VR_kitchen", Application.loadedLevelName);
        Assert.NotSame(player, PlayerActionsBase.Instance);
    }

    [Fact]
    public void TwentyHitsOveruseTheHandUntilItCoolsDown()
    {
        VrPlayerAvatar avatar = StartVr();
        Object.Destroy(Enemy().gameObject);
        TimeControl.forcedTimeScale = 1f;
        for (int i = 0; i < 19; i++)
            avatar.RightController.ApplyHit();
        Assert.False(avatar.RightController.isOverused);
        avatar.RightController.ApplyHit();
        Run.Seconds(0.1f);
        Assert.False(avatar.RightController.GetComponent<VRPunch>().enabled);
        Run.Seconds(3f);
        Assert.False(avatar.RightController.isOverused);
        Assert.True(avatar.RightController.GetComponent<VRPunch>().enabled);
    }

    [Fact]
    public void ASwingIntoAnEnemysBodyPunchesItWithTheHandsBuzzOnlyWhilePunchingIsOn()
    {
        VrPlayerAvatar avatar = StartVr();
        BriraroAiController enemy = Enemy();
        avatar.GetComponent<VrKeyTracking>().RightHand = enemy.transform.Find("Body/Torso").position - Vector3.forward * 0.4f;
        Run.Seconds(0.1f);
        VRPunch punch = avatar.RightController.GetComponent<VRPunch>();
        punch.enabled = false;
        Run.Press(KeyCode.Y);
        Run.Seconds(0.3f);
        Assert.False(enemy.IsDead);
        punch.enabled = true;
        Run.Press(KeyCode.Y);
        Run.Seconds(0.05f);
        Assert.True(enemy.IsDead);
        Assert.True(OVRInput.Amplitude[OVRInput.Controller.RTouch] > 0f);
    }

    [Fact]
    public void OculusTriggerHeldGivesOneDownAndOneUp()
    {
        VrPlayerAvatar avatar = StartVr();
        Edges edges = new GameObject("Edges").AddComponent<Edges>();
        Run.Seconds(0.2f);
        int ups = edges.triggerUps;
        Hold(KeyCode.T, 8);
        Run.Seconds(0.3f);
        Assert.Equal(1, edges.triggerDowns);
        Assert.Equal(ups + 1, edges.triggerUps);

        // A trigger held partly, past the threshold: one down as well.
        PartialTouch touch = avatar.RightController.OculusRightTouch.gameObject.AddComponent<PartialTouch>();
        avatar.RightController.OculusRightTouch = touch;
        touch.trigger = 0.8f;
        Run.Seconds(0.3f);
        Assert.Equal(2, edges.triggerDowns);
    }

    private class PartialTouch : TouchController
    {
        public float trigger;

        public override float GetGrip() { return 0f; }

        public override float GetTrigger() { return trigger; }

        public override bool GetButton(int buttonId) { return false; }
    }

    [Fact]
    public void ViveMenuButtonGivesOneDownThenOneUpOnRelease()
    {
        VrPlayerAvatar avatar = StartVr(VrDevice.HtcVive);
        var steam = avatar.RightController.CurrentController.GetComponent<SteamVR_TrackedController>();
        Edges edges = new GameObject("Edges").AddComponent<Edges>();
        Run.Seconds(0.2f);
        int ups = edges.buttonUps;
        steam.menuPressed = true;
        Run.Seconds(0.3f);
        Assert.Equal(1, edges.buttonDowns);
        Assert.Equal(ups, edges.buttonUps);
        steam.menuPressed = false;
        Run.Seconds(0.3f);
        Assert.Equal(ups + 1, edges.buttonUps);
        steam.gripped = true;
        Assert.Equal(1f, VrInputSystem.GetGrip(Controller.RightController));
    }

    [Fact]
    public void FiringBuzzesTheFiringHandForTheGunshotPreset()
    {
        VrPlayerAvatar avatar = StartVr();
        PistolInRightHand();
        Run.Seconds(0.5f);
        Run.Press(KeyCode.T);
        Run.Seconds(0.05f);
        Assert.True(OVRInput.Amplitude[OVRInput.Controller.RTouch] > 0f);
        Assert.Equal(0f, OVRInput.Amplitude[OVRInput.Controller.LTouch]);
        Run.Seconds(0.3f);
        Assert.Equal(0f, OVRInput.Amplitude[OVRInput.Controller.RTouch]);
    }

    [Fact]
    public void TheAvatarHoldsHeadAndHandsAndHidesTheHands()
    {
        VrPlayerAvatar avatar = StartVr();
        Assert.Same(Camera.main, avatar.HmdController.Camera);
        Assert.Equal(Controller.LeftController, avatar.LeftController.Controller);
        Assert.IsType<OculusTouchController>(avatar.LeftController.CurrentController);
        Assert.Single(avatar.LeftController.GetComponentsInChildren<TouchController>());
        avatar.SetVisibile(false);
        Assert.False(avatar.RightController.CurrentController.handModel.activeSelf);
    }

    [Fact]
    public void AHeadsetPutToTheHeadSnapsOn()
    {
        VrPlayerAvatar avatar = StartVr();
        MonoBehaviourSingleton<OmniVRMainScene>.Instance.IsHeadSetOnPlayersHead = false;
        var headset = new GameObject("Headset");
        headset.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
        headset.AddComponent<Rigidbody>().useGravity = false;
        headset.AddComponent<VRHeadset>();
        headset.transform.position = avatar.Head.position;
        TimeControl.forcedTimeScale = 1f;
        Run.Seconds(0.2f);
        Assert.Same(avatar.Head, headset.transform.parent);
        Assert.True(MonoBehaviourSingleton<OmniVRMainScene>.Instance.IsHeadSetOnPlayersHead);
    }

    [Fact]
    public void ClenchedFistsKillTheEnemyPointedAtAfterTheCharge()
    {
        StartVr();
        BriraroAiController enemy = Enemy();
        Run.Seconds(0.2f);
        Run.Press(KeyCode.C);
        Run.Seconds(1f);
        Assert.False(enemy.IsDead);
        Assert.Equal(0.45f, Time.timeScale, 2);
        Run.Seconds(0.5f);
        Assert.True(enemy.IsDead);
    }

    [Fact]
    public void TheMindDeathWaveIsUsedUpAfterOneKill()
    {
        StartVr();
        Run.Seconds(0.2f);
        Run.Press(KeyCode.C);
        Run.Seconds(1.5f);
        Run.Press(KeyCode.C);
        BriraroAiController second = EnemyRig.Build(new Vector3(0f, 0f, 4f));
        second.transform.SetParent(Folders.AI, true);
        TimeControl.forcedTimeScale = 1f;
        Run.Seconds(3.5f);
        Run.Press(KeyCode.C);
        Run.Seconds(2f);
        Assert.False(second.IsDead);
        Run.Press(KeyCode.C);
    }

    [Fact]
    public void ASpeedrunRecordsItsTime()
    {
        StartVr();
        ChallengeManager.Instance.StartNewChallenge(ChallengeManager.Instance.GetChallengeByName("SpeedrunRT"));
        Challenge speedrun = ChallengeManager.Instance.GetCurrent();
        speedrun.OnLevelLoadFromSelection("VR_kitchen");
        new GameObject("Monitors").AddComponent<MonitorScreenDistributorCollector>();
        var monitor = new GameObject("InfoMonitor").AddComponent<InfoMonitor>();
        monitor.Duration = 1f;
        var screen = new GameObject("Screen").AddComponent<MonitorScreenDistributorSwitcher>();
        screen.tempStartDistributorName = string.Empty;
        screen.transform.SetParent(monitor.transform);
        speedrun.Trigger();
        Run.Seconds(1.1f);
        Assert.NotNull(GameObject.Find("MindControlWord 01.00"));
        Run.Seconds(0.9f);
        Assert.InRange(((SpeedrunChallenge)speedrun).RunTime, 1.9f, 2.1f);
        speedrun.Stop();
        EndChallenge();
        StartVr();
        Assert.Equal(2f, LevelSetupVR.Instance.GetLevelByName("VR_kitchen").BestRT, 1);
    }

    [Fact]
    public void DyingInANoDeathChallengeGoesBackToTheFirstLevel()
    {
        StartVr();
        Challenge noDeath = ChallengeManager.Instance.GetChallengeByName("NoDeath");
        ChallengeManager.Instance.StartNewChallenge(noDeath);
        noDeath.OnLevelLoadFromSelection(noDeath.Levels[1].Name);
        Assert.Equal(noDeath.Levels[1].Name, ChallengeManager.Instance.NextLevel());
        PlayerActionsBase.Instance.Kill(Vector3.zero);
        Assert.Equal(noDeath.Levels[0].Name, ChallengeManager.Instance.NextLevel());
        EndChallenge();
    }

    [Fact]
    public void DyingInAnEndlessChallengeKeepsTheBestKillCount()
    {
        StartVr();
        new GameObject("Endless").AddComponent<EndlessVRFlowControl>().totalKilled = 3;
        Challenge endless = ChallengeManager.Instance.GetChallengeByName("Endless");
        ChallengeManager.Instance.StartNewChallenge(endless);
        endless.OnLevelLoadFromSelection("VR_kitchen");
        PlayerActionsBase.Instance.Kill(Vector3.zero);
        Assert.Equal("H>  BEAT: 0;RH>BEST: 3", endless.GetTextToShowOnHand());
        StartVr();
        Assert.Equal(3, LevelSetupVR.Instance.GetLevelByName("VR_kitchen").BestKillCount);
    }

    [Fact]
    public void ATenMinuteRunFailsWhenItsTimeIsUp()
    {
        StartVr();
        var run = new TenMinChallenge("", "", "Short", new[] { "TenMinRun" }, null, null, null, null, 2f);
        ChallengeManager.Instance.StartNewChallenge(run);
        run.Trigger();
        Run.Seconds(0.5f);
        Assert.Equal("00:01", run.GetTextToShowOnHand());
        Assert.True(run.StartWatch);
        Run.Seconds(1.6f);
        Assert.False(run.StartWatch);
        EndChallenge();
    }

    [Fact]
    public void AChallengeSwitchesOnlyItsModifiersOn()
    {
        StartVr();
        VRModifiers.Instance.NoAmmo = true;
        ChallengeManager.Instance.StartNewChallenge(ChallengeManager.Instance.GetChallengeByName("SniperChallenge"));
        Assert.False(VRModifiers.Instance.NoAmmo);
        Assert.True(VRModifiers.Instance.HeadshotOnly);
        Run.Seconds(0.1f);
        Assert.False(MindDeathWaveSystem.Instance.isEnabled);
        EndChallenge();
    }

    [Fact]
    public void ImmortalityPowerupLastsItsDuration()
    {
        Run.Start("BeltatixDarkAlley_P");
        Run.Seconds(0.2f);
        TimeControl.forcedTimeScale = 1f;
        var powerup = PlayerActions.Instance.gameObject.AddComponent<ImmortalityPowerup>();
        powerup.duration = 1f;
        Run.Seconds(0.2f);
        Assert.True(PlayerActions.Instance.Immortality);
        Run.Seconds(1f);
        Assert.False(PlayerActions.Instance.Immortality);
    }

    [Fact]
    public void ShatteringALevelsPyramidLoadsThatLevel()
    {
        StartVr();
        var selector = new GameObject("LevelSelect").AddComponent<LevelSelect>();
        selector.LevelName = "OilTank2";
        var pyramid = new GameObject("Pyramid");
        pyramid.transform.SetParent(selector.transform, false);
        ThrowableItem item = pyramid.AddComponent<ThrowableItem>();
        selector.Initialize();
        item.Shatter(true);
        Run.Seconds(0.2f);
        Assert.Equal("OilTank2", Application.loadedLevelName);
        Assert.True(LevelSelect.LevelLoaded);
    }
}
