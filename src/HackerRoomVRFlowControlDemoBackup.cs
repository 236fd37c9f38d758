/*
 * Stages the ending sequence in the hacker room as a LevelTimeline. After the level loads and
 * audio fades, a farewell message appears and the player must pick up ZwischenActivator, a pistol
 * with infinite ammo. A phase then lasts until the pistol is fired while aimed at the player.
 * After that, held pickups shatter, the avatar hides, and the monitors switch one by one to the
 * same content while a frame handler plays alternating clips. A crescendo, closing messages and a
 * long real-time wait follow before the headset is activated. The shared state is the pistol
 * reference and the audio source captured by the lambdas.
 */
using UnityEngine;
using Utilities.CameraEffects;

public class HackerRoomVRFlowControlDemoBackup : LevelTimeline
{
    public string StartLevel = string.Empty;
    public GameObject ZwischenplatzObjects;
    public GunPickup ZwischenActivator;
    public VRHeadset Headset;
    public MonitorScreenDistributorSwitcher frontCenterScreen;
    public MonitorScreenDistributorSwitcher frontLeftScreen;
    public MonitorScreenDistributorSwitcher frontRightScreen;
    public MonitorScreenDistributorSwitcher behindHackerScreens;
    public GameObject WelcomeTextPosition;
    public GameObject ThankYouTextPosition;
    public GameObject PlayerHead;
    public GameObject BlackCube;
    private AudioSource superhotAudioLoop;

    private void Start()
    {
        Init();
        WaitForLevelLoad();
        
        // These run at once when Start runs, not as steps: the activator is hidden and made
        // Undroppable before the timeline begins.
        ZwischenActivator.gameObject.SetActive(false);
        GlobalVRShaderValueControl.Instance.GlobalVRLoadingProgress = 0f;
        GlobalVRShaderValueControl.Instance.LoadingProgressUpdatedExternally = 0f;
        // Captured by the lambda below, so it holds a word only after that step has run.
        MindControlWord timeToSay = null;
        ZwischenActivator.Undroppable = true;

        ExecuteFunction(() =>
        {
            flow.AudioFadeInSubmasterChannel(0.5f); 
            MonoBehaviourSingleton<AudioManager>.Instance.AudioFadeOutBGFader();
        });
        
        WaitRealtime(1.5f);
        
        ExecuteFunction(() =>
        {
            PlayerHead.transform.localScale = Vector3.one * 5f;
            timeToSay = MonoBehaviourSingleton<MindController>.Instance.Sequence()
                .AddWord("S>TIME TO SAY;H>GOODBYE")
                .SetDurationMultiplier(99f)
                .SetScale(1f)
                .SetPointAndNormal(WelcomeTextPosition.transform.position, Vector3.zero);
            
            ((PlayerActionsVR)MonoBehaviourSingleton<PlayerActionsBase>.Instance).WaitingForHeadshot = true;
        });
        
        WaitRealtime(3f);

        PrepareZwischenplatz(ZwischenplatzObjects, ZwischenActivator);

        WaitForZwischenplatzActivation();

        // Fetched and configured when Start runs, so ZwischenActivator must carry a PistolGun from
        // the start. The lambdas below capture this reference.
        PistolGun pistolScript = ZwischenActivator.GetComponent<PistolGun>();
        pistolScript.InfiniteAmmo = true;
        
        ExecuteFunction(delegate
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["HackerWeaponGrab"], ZwischenActivator.transform.position, 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxUnscaledEnvironment);
            
            // Each call places a small World-style hint at the centre of the pistol's renderer.
            // The normal is -(centre - head), which equals head - centre, so it points from the
            // pistol toward the player's head.
            pistolScript.OnPlayerNotAimingAtHead = (() =>
            {
                    MonoBehaviourSingleton<MindController>.Instance.Sequence()
                        .AddWord("aim for\nthe head",0f)
                        .SetStyle(MindControlWordStyle.World)
                        .SetPointAndNormal(pistolScript.GetComponentInChildren<Renderer>().bounds.center, -(pistolScript.GetComponentInChildren<Renderer>().bounds.center - VrTrackingSystem.Avatar.Head.position))
                        .SetScale(0.25f)
                        .SetDurationMultiplier(0.75f);
            });
        });

        // The phase ends only when both flags are true at the same check: the pistol has been shot
        // and is aiming at the player.
        var aimForTheHead = NewPhase().EndCondition(() =>
        {
            return pistolScript.HasBeenShot && pistolScript.IsAimingAtPlayer;
        });

        ExitZwischenplatz(true);

        ExecuteFunction(() =>
        {
            // Each hand is checked separately, so an empty hand is skipped. Drop comes before
            // Shatter(false) for the held item.
            if (VrTrackingSystem.Avatar.LeftController.CurrentPickup != null)
            {
                VrTrackingSystem.Avatar.LeftController.CurrentPickup.Drop();
                VrTrackingSystem.Avatar.LeftController.CurrentPickup.Shatter(false);
            }
            if (VrTrackingSystem.Avatar.RightController.CurrentPickup != null)
            {
                VrTrackingSystem.Avatar.RightController.CurrentPickup.Drop();
                VrTrackingSystem.Avatar.RightController.CurrentPickup.Shatter(false);
            }
        });

        WaitRealtime(0.1f);
        
        // Captured by the frame handler and flipped on every frame switch, so clips alternate
        // SUPER, HOT, SUPER, starting with SUPER. superhotAudioLoop keeps only the latest source.
        bool FrameAudioPingPong = false;
        
        ExecuteFunction(delegate
        {
            VrTrackingSystem.Avatar.SetVisibile(false);

            MonitorScreenController monitorScreenController = frontCenterScreen.GetComponentInChildren<MonitorScreenController>();
            monitorScreenController.OnFrameSwitch = delegate (int frameID)
            {
                superhotAudioLoop = MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(FrameAudioPingPong ? AudioManager.AudioClips["HOT"] : AudioManager.AudioClips["SUPER"], frontCenterScreen.transform.position, 0.2f, MonoBehaviourSingleton<AudioManager>.Instance.mixerAmbience);
                FrameAudioPingPong = !FrameAudioPingPong;
            };
        });
        
        WaitRealtime(2f);
        
        // Screens switch on a real-time schedule after the handler is set: centre at 2 s, right at
        // 4.5 s, left at 6.5 s, and the screens behind at 7.5 s.
        SwitchMonitorScreen(frontCenterScreen, "SuperHot");
        
        WaitRealtime(2.5f);
        
        SwitchMonitorScreen(frontRightScreen, "SuperHot");
        
        WaitRealtime(2f);
        
        SwitchMonitorScreen(frontLeftScreen, "SuperHot");
        
        WaitRealtime(1f);

        SwitchMonitorScreen(behindHackerScreens, "SuperHot");

        ExecuteFunction(() =>
        {
            BlackCube.SetActive(true);
            Shader.SetGlobalFloat("_GlobalVRIsHackerRoom", 1f);
            // The loading epicentre is the head position at the moment this step runs.
            GlobalVRShaderValueControl.Instance.GlobalVRLoadingEpicentrum = VrTrackingSystem.Avatar.Head.position;
            MonoBehaviourSingleton<CameraEffectsManager>.Instance["EnterZwischenplatz"].Play();
            MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["HackerCrescendo"]);
        });
        
        WaitRealtime(6.5f);

        ExecuteFunction(() =>
        {
            // The 10 s submaster fade starts 6.5 s into the crescendo and overlaps the steps that
            // follow.
            flow.AudioFadeOutSubmasterChannel(10f); 
        });
        
        WaitRealtime(1.0f);
        
        ExecuteFunction(() =>
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["HackerCrescendoEnd"]);
            // Only the most recent clip started by the frame handler gets AudioFadeOut here.
            superhotAudioLoop.gameObject.AddComponent<AudioFadeOut>();
        });
        
        WaitRealtime(3.0f);
        
        ExecuteFunction(() =>
        {
            // Closing messages appear 5 s apart. The first two use a 2.5 duration multiplier and
            // the last uses 99.
            MonoBehaviourSingleton<MindController>.Instance.Sequence()
                .AddWord("H>THANK YOU;S>FOR PLAYING")
                .SetDurationMultiplier(2.5f)
                .SetScale(1f)
                .SetPointAndNormal(ThankYouTextPosition.transform.position, Vector3.zero);
        });
        WaitRealtime(5.0f);
        ExecuteFunction(() =>
        {
            MonoBehaviourSingleton<MindController>.Instance.Sequence()
                .AddWord("S>MORE SUPERHOT;H>AVAILABLE ON STEAM")
                .SetDurationMultiplier(2.5f)
                .SetScale(1f)
                .SetPointAndNormal(ThankYouTextPosition.transform.position, Vector3.zero);
        });
        WaitRealtime(5.0f);
        ExecuteFunction(() =>
        {
            MonoBehaviourSingleton<MindController>.Instance.Sequence()
                .AddWord("S>YOU CAN NOW SAFELY;H>TAKE OFF YOUR HEADSET")
                .SetDurationMultiplier(99f)
                .SetScale(1f)
                .SetPointAndNormal(ThankYouTextPosition.transform.position, Vector3.zero);
        });

        // 999999 s is about 11.6 days of real time, and the named Activate Headset step runs only
        // after it.
        WaitRealtime(999999f);
            
        ExecuteFunction(() => { Headset.Activate(); })
            .Name("Activate Headset");
    }
}
