/*
 * Drives the helipad VR level as a LevelTimeline sequence, plus a small component that ties an
 * AudioSource's pitch to the game's time scale. The level starts from ZwischenObjects and leaves
 * it before any wave spawns. The player then alternates between clearing enemy groups and
 * teleporting by looking at markers, with floating words between stages. After the last wave, the
 * ChallengeManager.InChallenge value read when Start runs picks one of two endings. Outside a
 * challenge, the helicopter falls and, once the player reaches FinalPyramid, HackerRoomVR loads
 * directly. In a challenge, a chant and the challenge pyramid lead into LoadLevelVR.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Copies Time.timeScale into audio.pitch every frame, so at a time scale of 0.2 the clip plays at
/// 0.2 pitch, slower and lower. The audio field must be assigned before the first Update.
/// </summary>
public class AudioSpeedShit : MonoBehaviour
{
    public AudioSource audio;

    void Start()
    {
        
    }

    void Update()
    {
        audio.pitch = Time.timeScale;
    }
    
}

public class DorbebexVR_HelipadFlowControl : LevelTimeline
{
    public GunPickup Item;

    public GameObject ZwischenObjects;

    public GameObject FirstEnemies;
    public GameObject SecondEnemies;
    public GameObject ThirdEnemies;
    public GameObject ForthEnemies;
    public GameObject FifthEnemies;
    public GameObject SixthEnemies;

    public GameObject TeleportTo1;
    public GameObject TeleportTo2;
    public GameObject TeleportTo3;
    public GameObject TeleportTo4;
    public GameObject LookAtTeleport1;
    public GameObject LookAtTeleport2;
    public GameObject LookAtTeleport3;
    public GameObject LookAtTeleport4;

    public GameObject Forcefield;

    public GameObject SuperText1;
    public GameObject SuperText2;
    public GameObject SuperText3;
    public GameObject SuperText4;
    public GameObject SuperText5;
    public GameObject FinalPyramid;
    public GameObject FinalPyramidChallenge;
    public float DistanceToPyramide;
    public GameObject ShrlHelicopter;
    public GameObject BlackCube;
    
    public Animator falling_helicopter_animator;
    private void Start()
    {
        Init();
        // This level uses CreateReturnPyramid with ExitZwischenplatz(true) further down, unlike
        // the other levels here, which wait for a pickup at ZwischenObjects.
        CreateReturnPyramid(ZwischenObjects);
        
        LookAtTeleport1.transform.localScale = Vector3.zero;
        LookAtTeleport2.transform.localScale = Vector3.zero;
        LookAtTeleport3.transform.localScale = Vector3.zero;
        LookAtTeleport4.transform.localScale = Vector3.zero;
        
        // The loading-progress values and the matching global shader float are set to 0 here and
        // again just before HackerRoomVR loads in the non-challenge ending.
        GlobalVRShaderValueControl.Instance.GlobalVRLoadingProgress = 0f;
        GlobalVRShaderValueControl.Instance.LoadingProgressUpdatedExternally = 0f;
        Shader.SetGlobalFloat("_GlobalVRLoadingProgress", 0);
        
        EnemyCountBelow(1);
        
        if (VRModifiers.Instance.MindWaveOn)
        {
            // MindWaveOn is read once when Start builds the timeline, not when this point is
            // reached.
            TurnMindWaveOn();
        }
        
        ExecuteFunction(() =>
        {
            AchievementsSystem.StartRecording(AchievementId.NewPerspective);
            AchievementsSystem.StartRecording(AchievementId.FitnessClub);
            AchievementsSystem.StartRecording(AchievementId.ChosenOne);
        });

        ExitZwischenplatz(true);

        Deactivate(ZwischenObjects);

        ExecuteFunction(() =>
        {
            // The fade-in component is added when this step runs, with a target volume of 1.
            ShrlHelicopter.gameObject.AddComponent<AudioFadeIn>().desiredVolume = 1f;
        });

        ExecuteFunction(() =>
        {
            MonoBehaviourSingleton<MindController>.Instance.Sequence()
                .AddWord("S>BYE;H>BYE")
                .SetDurationMultiplier(1f)
                .SetScale(1f)
                .SetPointAndNormal(SuperText1.transform.position, Vector3.zero);
        });
        
        ExecuteFunction(() =>
        {
            // Challenge and speedrun state are read when this step runs. Trigger is called only
            // inside a challenge that uses either the game-time or the real-time speedrun
            // modifier.
            if (ChallengeManager.InChallenge)
            {
                if (VRModifiers.Instance.SpeedrunGT || VRModifiers.Instance.SpeedrunRT)
                {
                    ChallengeManager.Instance.GetCurrent().Trigger();
                }
            }
        });
        
        WaitRealtime(2);
        
        Activate(LookAtTeleport1);

        WaitUntilPlayerLooksAtObjectAndTeleport(LookAtTeleport1, TeleportTo1);

        ExecuteFunction(() =>
        {
            MonoBehaviourSingleton<MindController>.Instance.Sequence()
                .AddWord("WHAT")
                .SetDurationMultiplier(0.3f)
                .SetScale(1f)
                .SetPointAndNormal(SuperText2.transform.position, Vector3.zero)
            .AddWord("COMES")
                .SetDurationMultiplier(0.3f)
                .SetScale(1f)
                .SetPointAndNormal(SuperText2.transform.position, Vector3.zero)
            .AddWord("UP")
                .SetDurationMultiplier(0.3f)
                .SetScale(0.8f)
                .SetPointAndNormal(SuperText2.transform.position, Vector3.zero);
        });
        
        SpawnEnemy(SecondEnemies);

        ExecuteFunction(() =>
        {
            // The forcefield is switched off in the same stretch as the SecondEnemies spawn,
            // before their count gate.
            Forcefield.SetActive(false);
        });
        
        WaitRealtime(1);
        
        EnemyCountBelow(1);

        // Each later group follows the same pattern: spawn, a 1 s real-time wait, then a gate
        // until fewer than one enemy remains.
        SpawnEnemy(ThirdEnemies);

        WaitRealtime(1);
        
        EnemyCountBelow(1);
        
        Activate(LookAtTeleport2);

        WaitUntilPlayerLooksAtObjectAndTeleport(LookAtTeleport2, TeleportTo2);

        ExecuteFunction(() =>
        {
            MonoBehaviourSingleton<MindController>.Instance.Sequence()
                .AddWord("S>MAKE;H>THEM;S>PAY")
                .SetDurationMultiplier(1f)
                .SetScale(1f)
                .SetPointAndNormal(SuperText3.transform.position, Vector3.zero);
        });
        
        SpawnEnemy(ForthEnemies);

        WaitRealtime(1);

        EnemyCountBelow(1);

        Activate(LookAtTeleport3);

        WaitUntilPlayerLooksAtObjectAndTeleport(LookAtTeleport3, TeleportTo3);

        ExecuteFunction(() =>
        {
            MonoBehaviourSingleton<MindController>.Instance.Sequence()
                .AddWord("S>LET LOOSE")
                .SetDurationMultiplier(1f)
                .SetScale(1f)
                .SetPointAndNormal(SuperText4.transform.position, Vector3.zero);
        });
        
        SpawnEnemy(FifthEnemies);

        EnemyCountBelow(1);

        StopSpeedrunChallenge();
        
        // This branch is decided when Start runs, from InChallenge at that moment, so only one
        // ending's steps are ever registered.
        if (!ChallengeManager.InChallenge)
        {
            Activate(LookAtTeleport4);

            WaitUntilPlayerLooksAtObjectAndTeleport(LookAtTeleport4, TeleportTo4);

            ExecuteFunction(() =>
            {
                MonoBehaviourSingleton<MindController>.Instance.Sequence()
                    .AddWord("S>WAIT;H>FOR IT")
                    .SetDurationMultiplier(1f)
                    .SetScale(1f)
                    .SetPointAndNormal(SuperText5.transform.position, Vector3.zero);
            });

            ExecuteFunction(() =>
            {
                falling_helicopter_animator.enabled = true;
            });

            ExecuteFunction(() =>
            {
                // Achievement bookkeeping matches the graveyard level, but with VrLevelId.Helipad.
                AchievementsSystem.UpdateAchievementFieldList(AchievementId.YouAreNowFree, VrLevelId.Helipad);
                AchievementsSystem.UpdateAchievementFieldList(AchievementId.WhatsWrongWithYou, VrLevelId.Helipad);
                AchievementsSystem.BreakRecording(AchievementId.ChosenOne);
                AchievementsSystem.EndRecording(AchievementId.FitnessClub);
                AchievementsSystem.EndRecording(AchievementId.NewPerspective);
            });
        
            Wait(1.2f);
            
            Activate(FinalPyramid);
            // DistanceToPyramide is the distance handed to this wait on FinalPyramid. The black
            // cube is only activated after the wait ends.
            WaitTillPlayerHandIsNearOrEnoughTimePassed(FinalPyramid, DistanceToPyramide);
            Activate(BlackCube);

            ExecuteFunction(() =>
            {
                VrTrackingSystem.Avatar.SetVisibile(false);
                GlobalVRShaderValueControl.Instance.GlobalVRLoadingProgress = 0f;
                GlobalVRShaderValueControl.Instance.LoadingProgressUpdatedExternally = 0f;
                Shader.SetGlobalFloat("_GlobalVRLoadingProgress", 0);
                // The smash plays at the centre of the bounds of the first Renderer found on
                // FinalPyramid or its children.
                MonoBehaviourSingleton<AudioManager>.Instance.PlayClip("MonitorSmash", FinalPyramid.GetComponentInChildren<Renderer>().bounds.center, 0.7f, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX, 128, false, false, false, true);
                // The helicopter is looked up by its scene name when this step runs, so the object
                // must keep exactly that name.
                MonoBehaviourSingleton<AudioManager>.Instance.FadeoutAndDestroy(GameObject.Find("Shrl Test Helicopter Falling"), 0.1f);
                // Loads HackerRoomVR straight through LevelSetupVR instead of LoadLevelVR, after
                // hiding the avatar and zeroing the loading values.
                MonoBehaviourSingleton<LevelSetupVR>.Instance.LoadLevelInternal("HackerRoomVR", false, false, false);
            });
        }
        else
        {
            // In a challenge, FinalPyramidChallenge is activated right after the last wave, with
            // no teleport, helicopter fall or fixed wait.
            Activate(FinalPyramidChallenge);

            ExecuteFunction(() =>
            {
                flow.AudioFadeOutSubmasterChannel(0.5f);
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
            
            ExecuteFunction(() =>
            {
                // forcedTimeScale is set to 1 before the pyramid scale tween, which itself runs on
                // unscaled time through SetUpdate(true).
                TimeControl.forcedTimeScale = 1f; 
                FinalPyramid.transform.localScale = Vector3.zero;
                FinalPyramid.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetUpdate(true).OnStart(() =>
                {
                    MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["PyramidAppear"], FinalPyramid.transform.position, 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX);
                });
            });

            var grabText = SpawnVRTextInWorld("grab", FinalPyramidChallenge.transform);
            
            Deactivate(ZwischenObjects);
            // GetComponent runs when Start builds the timeline, so FinalPyramidChallenge needs a
            // GunPickup from the start.
            LoadLevelVR("HackerRoomVR", FinalPyramidChallenge.GetComponent<GunPickup>());
        }
    }
}
