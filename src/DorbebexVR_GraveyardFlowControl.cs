/*
 * Runs a multi-stage VR level as a LevelTimeline sequence. After Item is picked up at
 * ZwischenObjects, the steps alternate between spawning an enemy group, waiting for it to be
 * cleared and teleporting the player once they look at the next marker. Floating words and AI
 * quality limits are set along the way. Achievement recording starts after the first spawn and is
 * ended or broken in the final step. The level then shows FinalPyramid and hands its GunPickup to
 * LoadLevelVR to move to the next level. Achievement and modifier calls outside ExecuteFunction
 * run at once when Start runs, not as timeline steps.
 */
using DG.Tweening;
using UnityEngine;

public class DorbebexVR_GraveyardFlowControl : LevelTimeline
{
    public GunPickup Item;

    public GameObject ZwischenObjects;
    public GameObject TeleportTo1;
    public GameObject TeleportTo2;
    public GameObject TeleportTo3;
    public GameObject TeleportTo4;
    public GameObject LookAtTeleport1;
    public GameObject LookAtTeleport2;
    public GameObject LookAtTeleport3;
    public GameObject LookAtTeleport4;
    public GameObject FirstEnemies;
    public GameObject SecondEnemies;
    public GameObject ThirdEnemies;
    public GameObject FourthEnemies;
    public GameObject FifthEnemies;
    public GameObject SixthEnemies;
    public GameObject SeventhEnemies;
    public GameObject EightEnemies;
    public GameObject SuperText1;
    public GameObject SuperText2;
    public GameObject SuperText3;
    public GameObject SuperText4;
    public GameObject SuperText5;
    public GameObject SuperText6;
    public GameObject FinalPyramid;
    private void Start()
    {
        Init();
        // Each teleport marker starts at zero scale. The markers are activated one at a time
        // below, each after the previous wave's gate.
        LookAtTeleport1.transform.localScale = Vector3.zero;
        LookAtTeleport2.transform.localScale = Vector3.zero;
        LookAtTeleport3.transform.localScale = Vector3.zero;
        LookAtTeleport4.transform.localScale = Vector3.zero;
        
        // Called directly rather than through ExecuteFunction, so any ChosenOne recording is
        // broken as soon as Start runs, before this level's recording starts as a step.
        AchievementsSystem.BreakRecording(AchievementId.ChosenOne, null);
        
        PrepareZwischenplatzAndWaitForActivation(ZwischenObjects, Item);

        // MindWaveOn is read once when Start builds the timeline, so changing the modifier later
        // neither adds nor removes this step.
        if (VRModifiers.Instance.MindWaveOn)
        {
            TurnMindWaveOn();
        }
        
        SpawnEnemy(FirstEnemies);
        
        ExecuteFunction(() =>
        {
            // Recording starts only after FirstEnemies spawn. At the end, FitnessClub and
            // NewPerspective are ended while ChosenOne is broken.
            AchievementsSystem.StartRecording(AchievementId.NewPerspective);
            AchievementsSystem.StartRecording(AchievementId.FitnessClub);
            AchievementsSystem.StartRecording(AchievementId.ChosenOne);
        });
        
        Wait(0.15f);
        
        ExecuteFunction(() =>
        {
            MonoBehaviourSingleton<MindController>.Instance.Sequence()
                .AddWord("H>BAM;S>BAM")
                .SetDurationMultiplier(1f)
                .SetScale(1f)
                .SetPointAndNormal(SuperText1.transform.position, Vector3.zero);
        });
        
        EnemyCountBelow(1);
        
        Wait(0.25f);
        
        Activate(LookAtTeleport1);
        
        WaitUntilPlayerLooksAtObjectAndTeleport(LookAtTeleport1, TeleportTo1);
        
        SpawnEnemy(SecondEnemies);

        EnemyCountBelow(1);

        Activate(LookAtTeleport2);
        
        // Unlike the first and fourth teleports, which use the default arguments, this one and the
        // third pass null and false.
        WaitUntilPlayerLooksAtObjectAndTeleport(LookAtTeleport2, TeleportTo2, null, false);
        
        SpawnEnemy(ThirdEnemies);
        
        ExecuteFunction(() =>
        {
            // The high-quality AI cap is 3 while the third group fights and is lowered to 2 after
            // the third teleport. Nothing in this class restores it.
            BriraroAiManager.CURRENT.MaxNumberOfHighQualityAI = 3;
            MonoBehaviourSingleton<MindController>.Instance.Sequence()
                .AddWord("H>LAST;H>WORDS ?")
                .SetDurationMultiplier(1f)
                .SetScale(0.5f)
                .SetPointAndNormal(SuperText2.transform.position, Vector3.zero);
        });

        // The third group has no enemy-count gate before the next teleport. After this 1 s wait
        // the marker appears, and the count is checked only after the third teleport.
        Wait(1f);

        Activate(LookAtTeleport3);

        WaitUntilPlayerLooksAtObjectAndTeleport(LookAtTeleport3, TeleportTo3, null, false);

        Wait(0.1f);
        
        ExecuteFunction(() =>
        {
            BriraroAiManager.CURRENT.MaxNumberOfHighQualityAI = 2;
            MonoBehaviourSingleton<MindController>.Instance.Sequence()
                .AddWord("H>SURPRISE;S>MOTHERHACKERS")
                .SetDurationMultiplier(1f)
                .SetScale(1f)
                .SetPointAndNormal(SuperText3.transform.position, Vector3.zero);
        });
        
        EnemyCountBelow(1);

        Activate(LookAtTeleport4);

        WaitUntilPlayerLooksAtObjectAndTeleport(LookAtTeleport4, TeleportTo4);

        SpawnEnemy(FourthEnemies);

        ExecuteFunction(() =>
        {
            MonoBehaviourSingleton<MindController>.Instance.Sequence()
                .AddWord("H>OVER;S>and;H>OUT", 0.1f)
                .SetDurationMultiplier(1f)
                .SetScale(0.7f)
                .SetPointAndNormal(SuperText4.transform.position, Vector3.zero);
        });
        
        EnemyCountBelow(1);

        // Stopped right after the last wave is cleared, before the ending effects and the
        // real-time wait.
        StopSpeedrunChallenge();
        
        ExecuteFunction(() =>
        {
            ZwischenObjects.SetActive(false);
            // Unity's overloaded null comparison also treats destroyed objects as null, so a
            // destroyed Item is skipped instead of being hidden.
            if (Item != null && Item.gameObject != null)
            {
                Item.gameObject.SetActive(false);
            }
        });

        ExecuteFunction(() =>
        {
            flow.AudioFadeOutSubmasterChannel(0.5f);
            // Queues 100 pairs, 200 words in all, on MainSequence. Each word is added with 1.5, a
            // 0.75 duration multiplier, the FullFrontal style and its own appear sound.
            for (int i = 0; i < 100; i++)
            {
                MonoBehaviourSingleton<MindController>.Instance.MainSequence()
                    .AddWord("S>SUPER", 1.5f)
                    .SetDurationMultiplier(0.75f)
                    .SetStyle(MindControlWordStyle.FullFrontal)
                    .SetAppearAudio("SUPER")
                    .SetScale(1.3f)
                .AddWord("H>HOT", 1.5f)
                    .SetDurationMultiplier(0.75f)
                    .SetStyle(MindControlWordStyle.FullFrontal)
                    .SetAppearAudio("HOT")
                    .SetScale(1.3f);
            }
        });

        WaitRealtime(2);
        Activate(FinalPyramid);
        ExecuteFunction(() =>
        {
            AchievementsSystem.UpdateAchievementFieldList(AchievementId.YouAreNowFree, VrLevelId.Graveyard);
            AchievementsSystem.UpdateAchievementFieldList(AchievementId.WhatsWrongWithYou, VrLevelId.Graveyard);
            AchievementsSystem.BreakRecording(AchievementId.ChosenOne);
            AchievementsSystem.EndRecording(AchievementId.FitnessClub);
            AchievementsSystem.EndRecording(AchievementId.NewPerspective);
            
            // Scale is zeroed first so the tween grows the pyramid to Vector3.one over 0.5 s.
            // Ease.OutBack overshoots before settling, SetUpdate(true) runs the tween on unscaled
            // time, and OnStart plays the appear clip at the pyramid when the tween begins.
            FinalPyramid.transform.localScale = Vector3.zero;
            FinalPyramid.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetUpdate(true).OnStart(() =>
            {
                MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["PyramidAppear"], FinalPyramid.transform.position, 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX);
            });
        });
        
        Deactivate(ZwischenObjects);
        
        // GetComponent runs when Start builds the timeline. It works on inactive objects, so
        // FinalPyramid needs a GunPickup in the scene even though it is only activated near the
        // end.
        LoadLevelVR("BeltatixVR_NewDarkAlley", FinalPyramid.GetComponent<GunPickup>());
    }
}
