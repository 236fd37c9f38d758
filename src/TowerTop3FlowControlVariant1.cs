/*
 * Runs the tower top wave level. On a first play (play count 0) it hotswitches in from a server.
 * It then resets player, server, HUD and level-info state, and sends waves that end in a spawner.
 * Entering TowerServer kills all enemies, stops the spawner, sets the play count to 0 and switches
 * to LevelFlowControlLevel2. Server callbacks are set directly in Start, while most of the other
 * steps are queued.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Utilities.CameraEffects;
using Assets.Scripts.Utilities;

public class TowerTop3FlowControlVariant1 : LevelTimeline
{
    public GameObject Spawner;

    public GameObject TeleportToLevel1;

    public GameObject PlayerLookatLevel1;

    public GameObject Level1Enemies;
    
    public GameObject SecondWave;

    public HotswitchableObject TowerServer;

    public GameObject AutoHotswitchCamera;

    public GameObject AutoHotswitchEnemyTarget;

    public MonitorScreenController monitor;
	public Texture2D monitorTextureAfterHotswitch;

    void Start()
    {
        Init();

        Interpolator("SegwayIn");
		TextManager.THIS.AllowTextDisplay = true;

		// Checked when Start runs, so it decides which steps are queued at all. Only a first play
		// adds the hotswitch intro.
		if (LevelSetup.CurrentLevelPlayCount == 0)
        {
			HotswitchIntoServer("TunnelsServerV5", false, 3, 0.27f, true);

			ExecuteFunction(()=>{
				Crosshair2D.Instance.SetEnabled(false);
				MonoBehaviourSingleton<CameraEffectsManager>.Instance["SegwayIn"].Play();
			},false);
        }
        WaitForLevelLoad();
       
        Activate(Level1Enemies);
        TeleportPlayer( TeleportToLevel1 );
        MakePlayerLookAt( PlayerLookatLevel1 );
        // The fade takes 1 s on replays and 0 s on a first play, where the hotswitch intro
        // precedes it.
        StandardFadeIn( LevelSetup.CurrentLevelPlayCount != 0 ? 1f : 0f);
        Interpolator("HotSwitchFov");

        ExecuteFunction(()=>
            {
                TeleportPower.Instance.DisplayTowerTopConstantNotification = false;
                CommentaryManager.Instance.enabled = false;
                MonoBehaviourSingleton<PlayerActionsBase>.Instance.KillsByJumping = true;
                        MonoBehaviourSingleton<PlayerActionsBase>.Instance.LaughsInTheFaceOfDeath = false;
                        // Entry flags are cleared so that the end condition below does not pass at
                        // once from an earlier entry.
                        TowerServer.Entered = false;
                        TowerServer.EnteringStarted = false;
                        LevelSetup.CurrentGameKills = 0;
                MonoBehaviourSingleton<SHGUI>.Instance.TurnBackgroundOff(true);
                TimeControl.forcedTimeScale = -1;
                        TeleportPower.Instance.RecreateScrambleApp();
                        TextManager.THIS.CreateSHGUITextView();
                flow.SetHotswitchReady(false,2);
                        TeleportPower.Instance.DisplayNextReadyNotification = false;
                        TeleportPower.Instance.OverlayApp.DrawProgressbar = false;
                        // A new LevelInfo is built from the current one with FlowControl set to
                        // LevelFlowControlLevel1 and stored back.
                        LevelInfo levelInfo = new LevelInfo(LevelSetup.CurrentLevelInfo);
                        levelInfo.FlowControl = "LevelFlowControlLevel1";
                        LevelSetup.CurrentLevelInfo = levelInfo;
                MonoBehaviourSingleton<SHGUI>.Instance.TurnBackgroundOff(false);
                flow.ReleasePlayerLookAt();
                        BriraroAiManager.CURRENT.TextOnEnemyKill = string.Empty;
                // The return prompt and the new kill text arrive after twice the teleport
                // cooldown. The constant notification follows 1 s after that.
                MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue( () =>
                {
                    TextManager.DisplayQuick(LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant1.02.RETURN_TO_THE_CORE"), 1f);
                    BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant1.03.IT_S_USELESS");
                    MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(()=>{TeleportPower.Instance.DisplayTowerTopConstantNotification = true;},1f, true);
                }, TeleportPower.Instance.cooldownTime * 2, false );
                BriraroAiManager.CURRENT.ClearSpawnersList();
            }
        );

        WaitRealtime(0.25f);
        if (LevelSetup.CurrentLevelPlayCount == 0)
        {
            
                // On a first play, HotSwitchFov runs a second time after the 0.25 s wait.
                Interpolator("HotSwitchFov");
        }

        ExecuteFunction(()=>{
                Crosshair2D.Instance.CancelDisableHard();
                CameraManager.Instance.BlacknessCamera.enabled = false;
                TowerServer.Enterable = true;
                TeleportPower.Instance.OverlayApp.DrawProgressbar = true;
                MonoBehaviourSingleton<CameraEffectsManager>.Instance["BlackMenuIn"].Play(Utilities.CameraEffects.PlayMode.Reversed);
            }
        );

        // Assigned when Start runs rather than inside a queued step, so these callbacks are in
        // place before any queued step executes.
        TowerServer.OnEnteringStarted = ()=>
        {
            TeleportPower.Instance.OverlayApp.DrawProgressbar = false;
            BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant1.04.");
            Crosshair2D.Instance.SetEnabled(false);
            TextManager.THIS.AllowTextDisplay = false;
        };
        TowerServer.OnEnter = ()=>
            {
                HandManager.THIS.Throw();
                // The play count is reset before the switch, so the next flow control sees it as
                // 0.
                LevelSetup.CurrentLevelPlayCount = 0;
                Spawner.SetActive(false);
                BriraroAiManager.CURRENT.KillAllEnemies();
                BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant1.04.");
                LevelSetup.Instance.SwitchToFlowControl("LevelFlowControlLevel2");
            };

        WaitRealtime(0.25f);
        DisplayText(LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant1.06.KILL_THE_HACKERS"));
        WaitRealtime(0.5f);

        ExecuteFunction(()=>{
            
            });
        // Waits until fewer than 2 enemies remain, spawners included, before each of the next two
        // steps.
        EnemyCountBelowWithSpawners(2);
        SpawnEnemy(SecondWave);
        Wait(0.5f);
        EnemyCountBelowWithSpawners(2);
        Activate(Spawner);
        WaitRealtime(2f);

        // Ends when the player has entered the server, after which the long wait holds the
        // timeline.
        NewPhase().EndCondition(()=>{return TowerServer.Entered;});

        Wait(1000f);
    }
}
