/*
 * Scripts the final sequence: the player is moved to the hacker room and given a pistol whose
 * throw check always returns false and whose shot check passes only on head hits, with short
 * on-screen rebukes otherwise. Once the weapon stops reporting ready and no enemies or spawners
 * remain, time is forced in reverse and the monitors switch over. Both weapon checks are then
 * replaced so they always fail. After an ending click-through, the story is marked finished and
 * the credits level is launched. The private audio fields keep the looping disconnect sound and
 * the fade-in component attached to it.
 */
using UnityEngine;
using Utilities.CameraEffects;

public class LevelTest77_HackerRoomFlowControlVariantEnding : LevelTimeline 
{
    #region INSPECTOR

    public Transform teleportToHackerEnd;
    
    public GameObject directionalLightsHacker; 
    public GameObject directionalLightsDog; 
    public Light directionalLightHackerLight;
    
    public GameObject HackerTextTriggers;
    public GameObject HackerEndTexts;
    
    public GameObject JakisTrigger;
    public GameObject TeleportTrigger1;
    public GameObject TeleportTrigger2;
    public GameObject TeleportTrigger3;

    public GameObject PokojHakera;
    public GameObject PistolGun;

    public GameObject TeleportTo1;
    public GameObject TeleportTo2;
    public GameObject TeleportTo3;

    public GameObject PlaneSamolot;
    public GameObject NoEscapeHacker;
    public AudioSource HackerSound;
    
    public MonitorScreenDistributorSwitcher MonitorSwitcher;
    public LayerMask EnemyVisibilityLayerMask;
	public Transform lookAtHackerEnd;
    #endregion

    private HackerFlowControl hackerflow;
    private AudioSource disconnectLoop;
    private AudioFadeIn fadeofdisconnectLoop;

    void Start() 
    {
        Init();
        
        // Needs a HackerFlowControl on this same GameObject, because its OnDisconnectYourself is
        // queued later.
        hackerflow = gameObject.GetComponent <HackerFlowControl>();

        flow.SetSuperHotOverridePhrases("LevelTest77_HackerRoomFlowControlVariantEnding.01.V_HAND_V_OVER_V_CONTROL".T(), 10.0f);
        WaitForLevelLoad();
        Activate(directionalLightsHacker);
        Deactivate(directionalLightsDog);
        // teleportToHackerEnd and lookAtHackerEnd are dereferenced directly in Start, not inside a
        // step, so both must be assigned before the level runs.
        TeleportPlayer(teleportToHackerEnd.gameObject);
        ExecuteFunction(() => 
        {
            MonitorSwitcher.SwitchDistributor("CameraFeed", 0.0f, false);
            // The clip is only assigned here; nothing in this step starts playback.
            HackerSound.clip = AudioManager.AudioClips["HackerEndingLoop"];
        });
        Deactivate(HackerTextTriggers);
        MakePlayerLookAt(lookAtHackerEnd.gameObject);
        ExecuteFunction(() => CommentaryManager.Instance.enabled = false);
        ExecuteFunction(() => 
        {
	        flow.GiveWeaponToPlayer(PistolGun);
	        
            // Always returns false; the short message is shown only while the enemy count
            // including spawners is not zero.
            HandManager.THIS.AdditionalThrowingCheck = () => 
            {
                if (BriraroAiManager.CURRENT.GetEnemyCountWithSpawners() != 0) // Do nothing when all enemies are defeated
                {
                    TextManager.DisplayQuick("LevelTest77_HackerRoomFlowControlVariantEnding.01.KEEP_IT".T(), 0.4f);
                }      
	                     
                return false;
            };

            // Casts the crosshair ray against EnemyVisibilityLayerMask, ignoring triggers, and
            // returns true only for a collider on the Enemies layer whose BriraroAiBodyPart cutter
            // has PartId 0. For example, hitting an enemy's arm part returns false and shows the
            // head hint, while hitting nothing returns false and shows the short refusal. Both
            // messages appear only while enemies remain.
            HandManager.THIS.weapon.AdditionalShootingCheck = () => 
            {
                RaycastHit hittinginfo;
                
                // The bool result is discarded; on a miss the out struct is left default, so its
                // collider is null and the outer else branch runs.
                Physics.Raycast(CameraManager.Instance.GetCrosshairRay(), out hittinginfo, float.MaxValue, EnemyVisibilityLayerMask, QueryTriggerInteraction.Ignore);
            
                if (hittinginfo.collider != null && hittinginfo.collider.gameObject.layer == LayerMask.NameToLayer("Enemies"))
                {
                    if (hittinginfo.collider.GetComponent<BriraroAiBodyPart>() != null 
                        && hittinginfo.collider.GetComponent<BriraroAiBodyPart>().BodyPartMeshCutter.PartId == 0)  // HEAD HIT
                    {
                        return true;
                    }
                    else if (BriraroAiManager.CURRENT.GetEnemyCountWithSpawners() != 0) // Do nothing when all enemies are defeated
                    {
                        TextManager.DisplayQuick("LevelTest77_HackerRoomFlowControlVariantEnding.02.AIM_FOR_THE_HEAD".T(), 1f);
                    }
                }

                else if (BriraroAiManager.CURRENT.GetEnemyCountWithSpawners() != 0) // Do nothing when all enemies are defeated
                {
                    TextManager.DisplayQuick("LevelTest77_HackerRoomFlowControlVariantEnding.03.NO".T(), 0.4f);
                }
                
                return false;
            };
        });
        Timeshift(0.3f, 1f);
        WaitRealtime(0.30f);
        StandardFadeIn(1.0f);
        WaitRealtime(0.85f);
        DisplayText("LevelTest77_HackerRoomFlowControlVariantEnding.04.SET_YOURSELF_FREE".T(), 1.76f);
        Activate(NoEscapeHacker);                        
        Activate(PlaneSamolot);      
        
        ExecuteFunction(() => { directionalLightHackerLight.intensity = 15f;  });

        ExecuteFunction(hackerflow.OnDisconnectYourself);

        // Holds the sequence until isWeaponReady returns false; the time shift and the enemy-count
        // wait below start only after that.
        NewPhase().EndCondition(() => !(HandManager.THIS.weapon.isWeaponReady()));

        Timeshift (0.3f, 0.25f);
        // Waits for the count including spawners to drop below 1, which means zero.
        EnemyCountBelowWithSpawners(1);
        ExecuteFunction(() => flow.TurnCrosshairOff());
        WaitRealtime(0.5f);

        ExecuteFunction(() => AudioManager.Instance.AudioFadeOutBGFader()); // remove simple inspire level music
        ExecuteFunction(() => CameraEffectsManager.Instance["PersistentPulsowanie"].Reset());
        // HotswitchRealtime is played reversed here and played forward again after the disconnect
        // loop starts.
        ExecuteFunction(() => CameraEffectsManager.Instance["HotswitchRealtime"].Play(Utilities.CameraEffects.PlayMode.Reversed));
		ExecuteFunction(() =>
		{
			AudioManager.Instance.PlayClip(AudioManager.AudioClips["HackerAfterKillApp"], null, 0.4f, 
				AudioManager.Instance.mixerInterfaceSFX, 128, false, false, true, true);
			AudioManager.Instance.AudioFadeOutSubmasterChannel(); 
		});
        RunSHApp("APPmindcopyMindBlown", true, true);
		ExecuteFunction(() =>
		{
			// Starts the looping clip at volume 0 and attaches an AudioFadeIn that raises it to
			// 0.5 over a fadeinTime of 5; both objects are kept in the private fields.
			disconnectLoop = AudioManager.Instance.PlayClip(AudioManager.AudioClips["DisconnectLooping"], null,
                    0, AudioManager.Instance.mixerInterfaceSFX, 128, true, true, false, true);
			
			disconnectLoop.gameObject.AddComponent<AudioFadeIn>();
			fadeofdisconnectLoop = disconnectLoop.gameObject.GetComponent<AudioFadeIn>();
			fadeofdisconnectLoop.desiredVolume = 0.5f;
			fadeofdisconnectLoop.fadeinTime = 5;
		});
		ExecuteFunction(() => CameraEffectsManager.Instance["HotswitchRealtime"].Play()); 
        WaitRealtime(0.1f);
        ExecuteFunction(() => flow.TurnCrosshairOff());

        ExecuteFunction(() => TimeControl.forcedTimeScale = -1f);
        ExecuteFunction(() => MonitorSwitcher.SwitchDistributor("GuruMeditation", 4f, true));
        Wait(0.5f);
        WaitRealtime(1f);
        ExecuteFunction(() => flow.ThrowWeaponOnLevelEnding = false);
        // Runs after ThrowWeaponOnLevelEnding is cleared, so the earlier head-shot rule no longer
        // applies during the ending.
        ExecuteFunction(() => 
        {
            // VETO FOR WEAPON THROWING - FOR SURE
            HandManager.THIS.AdditionalThrowingCheck = () => false;
            HandManager.THIS.weapon.AdditionalShootingCheck = () => false;
        });
        Interpolator("PlayerDeathGameEnding");
		ExecuteFunction(() =>
		{
			// Fades audio objects found by name; DisconnectLooping gets the longer fade of 10
			// against 2 for the other one.
			AudioManager.Instance.FindObjectAndFade("audio: CyberDevil", 2f);
			AudioManager.Instance.FindObjectAndFade("audio: DisconnectLooping", 10f);

		});
        ImplementedAction(() => flow.SuperHotSuperHotEndingClickThrough(6));
        Interpolator("FadeToBlack");
        WaitRealtime(1f);
        ExecuteFunction(() =>
        {
            // Marks the story finished in save data before the launch. The credits level info gets
            // interapp set to INTERnone, and the background and submaster channels faded out
            // earlier are faded back in.
            SaveManager.Instance.SetValue("storyFinished", true);
            LevelInfo creditsInfo = LevelSetup.GetLevelInfoBySceneFileName("_SEGWAYSTUBCredits");
            creditsInfo.interapp = "INTERnone";
			AudioManager.Instance.AudioFadeIntBGFader();
			AudioManager.Instance.AudioFadeInSubmasterChannel();
            SHGUI.Instance.LaunchLevelViaApp(creditsInfo, 1f); 
        });
    }

}
