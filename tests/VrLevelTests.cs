using UnityEngine;
using Xunit;

// VR level timelines: the in-between place (Zwischenplatz) a level starts in, look-to-teleport, the ending pyramid that
// loads the next VR level, the text groups, the speedrun stopped by a level, the first-level rule of the session. No
// scene content ships: each test sets the timeline's scene objects as the scene would.
public class VrLevelTests
{
    private static T StartLevel<T>(string scene) where T : LevelTimeline
    {
        Run.Start(scene);
        return Object.FindObjectOfType<T>();
    }

    // A pickup just below the right hand of a player standing at feet (K lowers the hands to it).
    private static GunPickup PickupBelowRightHand(Vector3 feet)
    {
        return Object.Instantiate(VrRig.Pistol(), feet + new Vector3(0.2f, 0.85f, 0.35f), Quaternion.identity).GetComponent<GunPickup>();
    }

    private static void TakeWithRightHand()
    {
        for (int i = 0; i < 4; i++)
            Run.Press(KeyCode.K);
        Run.Press(KeyCode.G);
    }

    [Fact]
    public void TheLevelStartsWhenTheZwischenplatzItemIsTaken()
    {
        var level = StartLevel<DorbebexVR_ClockWorkFlowControl>("DorbebexVR_ClockWork");
        level.Item = PickupBelowRightHand(Vector3.zero);
        level.ZwischenObjects = new GameObject("Zwischenplatz");
        level.ZwischenObjects.SetActive(false);
        level.FirstEnemies = new GameObject("FirstEnemies");
        level.FirstEnemies.SetActive(false);
        level.SuperText1 = new GameObject("SuperText1");
        Run.Seconds(1f);
        Assert.True(level.ZwischenObjects.activeSelf);
        Assert.NotNull(level.Item.transform.Find("Pick It Up"));
        Assert.False(level.FirstEnemies.activeSelf);
        Assert.Equal(0f, GlobalVRShaderValueControl.Instance.GlobalVRLoadingProgress);
        TakeWithRightHand();
        Run.Seconds(0.3f);
        Assert.Equal(1f, GlobalVRShaderValueControl.Instance.GlobalVRLoadingProgress);
        Assert.True(level.FirstEnemies.activeSelf);
    }

    [Fact]
    public void LookingAtTheMarkerTeleportsAndTheEndingPyramidLoadsTheNextLevel()
    {
        var level = StartLevel<CageFight_VR>("CageFight_VR");
        foreach (string name in new[] { "LookAtTeleport1", "TeleportTo1", "SuperText1", "SuperText2" })
            typeof(CageFight_VR).GetField(name).SetValue(level, new GameObject(name));
        level.LookAtTeleport1.transform.position = new Vector3(5f, 1.7f, 0f);
        level.LookAtTeleport1.SetActive(false);
        level.TeleportTo1.transform.position = new Vector3(0f, 0f, 10f);
        level.FinalPyramid = PickupBelowRightHand(level.TeleportTo1.transform.position).gameObject;
        level.FinalPyramid.SetActive(false);
        Run.Seconds(2f);
        Assert.True(level.LookAtTeleport1.activeSelf);
        Assert.Equal(Vector3.zero, VrTrackingSystem.Avatar.transform.position);
        for (int i = 0; i < 20; i++)
            Run.Press(KeyCode.L);
        Run.Seconds(0.1f);
        Assert.Equal(new Vector3(0f, 0f, 10f), VrTrackingSystem.Avatar.transform.position);
        Run.Seconds(4f);
        Assert.True(level.FinalPyramid.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("achievement_unlocked_YouAreNowFree", 0));
        TakeWithRightHand();
        Run.Seconds(0.1f);
        Assert.Equal("BeltatixVR_Corridor", Application.loadedLevelName);
    }

    [Fact]
    public void ATextGroupShowsItsWordsInOrder()
    {
        var level = StartLevel<BeltatixVR_TrainFightFlowControl>("BeltatixVR_TrainFight");
        level.FirstText = new GameObject("FirstText");
        new GameObject("SUPER").transform.SetParent(level.FirstText.transform, false);
        new GameObject("HOT").transform.SetParent(level.FirstText.transform, false);
        Run.Seconds(0.2f);
        Assert.NotNull(GameObject.Find("MindControlWord SUPER"));
        Assert.Null(GameObject.Find("MindControlWord HOT"));
        Run.Seconds(1f);
        Assert.Null(GameObject.Find("MindControlWord SUPER"));
        Assert.NotNull(GameObject.Find("MindControlWord HOT"));
    }

    private class SpeedrunEnd : LevelTimeline
    {
        public override void Start()
        {
            Init();
            WaitRealtime(2f);
            StopSpeedrunChallenge();
        }
    }

    [Fact]
    public void ASpeedrunStoppedByTheLevelRecordsItsTime()
    {
        Run.Start("BeltatixVR_Kitchen");
        ChallengeManager.Instance.StartNewChallenge(ChallengeManager.Instance.GetChallengeByName("SpeedrunRT"));
        var speedrun = (SpeedrunChallenge)ChallengeManager.Instance.GetCurrent();
        speedrun.OnLevelLoadFromSelection("BeltatixVR_Kitchen");
        speedrun.Trigger();
        new GameObject("SpeedrunEnd").AddComponent<SpeedrunEnd>();
        Run.Seconds(3f);
        Assert.False(speedrun.StartClock);
        Assert.InRange(LevelSetupVR.Instance.GetLevelByName("BeltatixVR_Kitchen").BestRT, 1.9f, 2.2f);
        ChallengeManager.Instance.FinishChallenge();
        ChallengeManager.Instance.NullCurrent();
        ChallengeManager.Instance.ClearMods();
    }

    // barAlpha's doors, as its scene would hold them, set before its Start.
    private static void BarAlphaDoors()
    {
        var level = Object.FindObjectOfType<barAlphaFlowControl>();
        level.door1 = level.door2 = level.door3 = level.door4 = new GameObject("Doors").AddComponent<ObjectTransformer>();
    }

    [Fact]
    public void TheKillThemAllWordsShowOnlyOnTheSessionsFirstLevel()
    {
        Run.Start("barAlpha");
        BarAlphaDoors();
        Run.Seconds(0.5f);
        Assert.NotNull(GameObject.Find("MindControlWord kill"));
        LevelSetupVR.Instance.LoadLevelInternal("barAlpha");
        Run.Seconds(0.05f);
        BarAlphaDoors();
        Run.Seconds(0.5f);
        Assert.Equal(1, OmniVRMainScene.Instance.LoadedLevelsCounter);
        Assert.Null(GameObject.Find("MindControlWord kill"));
    }
}
