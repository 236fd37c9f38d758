/*
 * Scripts a tower-top arena as a queued timeline. On a first play it hotswitches in from a server.
 * It then places the player, spawns a first wave and fades in, and a queued block resets tower,
 * player, HUD and AI state, records LevelFlowControlLevel2 as the flow control and schedules
 * delayed hint text. After two enemy-count checks the spawner starts, and entering TowerServer
 * clears enemies and switches to LevelFlowControlLevel3.
 */
using UnityEngine;
using Assets.Scripts.Utilities;

public class TowerTop3FlowControlVariant2 : LevelTimeline
{
	public GameObject Spawner;
	public GameObject TeleportToLevel2;
	public GameObject PlayerLookatLevel2;
	public GameObject LogicLevel2;
	public HotswitchableObject TowerServer;
	public GameObject AutoHotswitchCamera;
	public GameObject AutoHotswitchEnemyTarget;
	public GameObject EnemiesA;
	public GameObject EnemiesB;

	void Start()
	{
		Init();
		TextManager.THIS.AllowTextDisplay = true;
		// CurrentLevelPlayCount is read while Start builds the timeline, so the first-play branch
		// is chosen once, before any queued step runs.
		if (LevelSetup.CurrentLevelPlayCount == 0)
		{
			HotswitchIntoServer("TunnelsServerV5", false, 3f, 0.59f);
			ExecuteFunction(delegate()
			{
				Crosshair2D.Instance.SetEnabled(false);
			});
		}
		WaitForLevelLoad();
		Activate(LogicLevel2);
		TeleportPlayer(TeleportToLevel2);
		MakePlayerLookAt(PlayerLookatLevel2);
		SpawnEnemy(EnemiesA);
		Timeshift(0.55f);
		WaitRealtime(1f);
		// A first play fades in with 0, a replay with 1.
		StandardFadeIn((LevelSetup.CurrentLevelPlayCount == 0) ? 0f : 1f);
		Interpolator("HotSwitchFov");
		BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant2.02.");
		ExecuteFunction(delegate
		{
			TeleportPower.Instance.DisplayTowerTopConstantNotification = false;
			CommentaryManager.Instance.enabled = false;
			MonoBehaviourSingleton<PlayerActionsBase>.Instance.KillsByJumping = true;
			MonoBehaviourSingleton<PlayerActionsBase>.Instance.LaughsInTheFaceOfDeath = false;
			TowerServer.Entered = false;
			TowerServer.EnteringStarted = false;
			TeleportPower.Instance.RecreateScrambleApp();
			TextManager.THIS.CreateSHGUITextView();
			flow.SetHotswitchReady(false, 5f);
			TeleportPower.Instance.DisplayNextReadyNotification = false;
			TeleportPower.Instance.OverlayApp.DrawProgressbar = false;
			LevelSetup.CurrentGameKills = 0;
			TimeControl.forcedTimeScale = -1f;
			MonoBehaviourSingleton<SHGUI>.Instance.TurnBackgroundOff(false);
			flow.ReleasePlayerLookAt();
			// A new LevelInfo built from the current one has only its FlowControl changed, then
			// replaces LevelSetup.CurrentLevelInfo.
			LevelInfo currentLevelInfo2 = new LevelInfo(LevelSetup.CurrentLevelInfo);
			currentLevelInfo2.FlowControl = "LevelFlowControlLevel2";
			LevelSetup.CurrentLevelInfo = currentLevelInfo2;
			// The hint waits five cooldown periods: with a cooldownTime of 2 that is 10, and the
			// tower notification follows 1 after that.
			MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(delegate
			{
				TextManager.DisplayQuick(LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant2.03.ONE_MORE_TIME"), 1f);
				BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant2.04.RETURN_TO_MAINFRAME");
				MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(delegate
				{
					TeleportPower.Instance.DisplayTowerTopConstantNotification = true;
				}, 1f, true);
			}, TeleportPower.Instance.cooldownTime * 5f, false);
			BriraroAiManager.CURRENT.ClearSpawnersList();
		});
		WaitRealtime(0.25f);
		if (LevelSetup.CurrentLevelPlayCount == 0)
		{
			Interpolator("HotSwitchFov");
		}
		TowerServer.OnEnteringStarted = delegate
		{
			TeleportPower.Instance.OverlayApp.DrawProgressbar = false;
			BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant2.02.");
			Crosshair2D.Instance.SetEnabled(false);
			TextManager.THIS.AllowTextDisplay = false;
		};
		TowerServer.OnEnter = delegate
		{
			HandManager.THIS.Throw();
			Spawner.SetActive(false);
			// Resetting the play count before switching makes a flow control that checks for zero,
			// as this one does, take its first-play path.
			LevelSetup.CurrentLevelPlayCount = 0;
			BriraroAiManager.CURRENT.KillAllEnemies();
			BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant2.02.");
			LevelSetup.Instance.SwitchToFlowControl("LevelFlowControlLevel3");
		};
		ExecuteFunction(delegate
		{
			TowerServer.Enterable = true;
			TeleportPower.Instance.OverlayApp.DrawProgressbar = true;
			Crosshair2D.Instance.CancelDisableHard();
			CameraManager.Instance.BlacknessCamera.enabled = false;
		});
		// The second wave spawns once fewer than three enemies remain, and the spawner turns on
		// after the count drops below three again.
		EnemyCountBelowWithSpawners(3);
		SpawnEnemy(EnemiesB);
		EnemyCountBelowWithSpawners(3);
		Activate(Spawner);
		ExecuteFunction(delegate
		{
			TowerServer.Enterable = true;
		});
		// The end condition is a lambda, so Entered is read when the phase checks it, not when
		// Start runs.
		NewPhase().EndCondition(() => TowerServer.Entered);
		Wait(1000f);
	}
}
