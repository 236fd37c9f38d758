/*
 * Scripts a tower-top arena as a queued timeline, the same way as the Level2 variant but for
 * Level3. A first play hotswitches in from a server. The player is then placed, the first wave
 * spawns, and a queued block resets state, records LevelFlowControlLevel3 and schedules delayed
 * hints. Two enemy-count checks gate the spawner, and entering TowerServer clears enemies and
 * switches to LevelFlowControlLevel4.
 */
using UnityEngine;
using Assets.Scripts.Utilities;

public class TowerTop3FlowControlVariant3 : LevelTimeline
{
	public GameObject Spawner;
	public GameObject TeleportToLevel3;
	public GameObject PlayerLookatLevel3;
	public GameObject LogicLevel3;
	public HotswitchableObject TowerServer;
	public GameObject AutoHotswitchCamera;
	public GameObject AutoHotswitchEnemyTarget;
	public GameObject EnemiesA;
	public GameObject EnemiesB;

	void Start()
	{
		Init();
		TextManager.THIS.AllowTextDisplay = true;
		// The play-count test runs once while Start builds the timeline, not when the queued steps
		// execute.
		if (LevelSetup.CurrentLevelPlayCount == 0)
		{
			HotswitchIntoServer("TunnelsServerV5", false, 3f, 0.83f);
			ExecuteFunction(delegate()
			{
				Crosshair2D.Instance.SetEnabled(false);
			});
		}
		WaitForLevelLoad();
		Activate(LogicLevel3);
		TeleportPlayer(TeleportToLevel3);
		MakePlayerLookAt(PlayerLookatLevel3);
		SpawnEnemy(EnemiesA);
		Timeshift(0.55f);
		WaitRealtime(1f);
		// A first play fades in with 0, any replay with 1.
		StandardFadeIn((LevelSetup.CurrentLevelPlayCount == 0) ? 0f : 1f);
		Interpolator("HotSwitchFov");
		BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant3.02.");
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
			flow.SetHotswitchReady(false, 6f);
			TeleportPower.Instance.DisplayNextReadyNotification = false;
			TeleportPower.Instance.OverlayApp.DrawProgressbar = false;
			LevelSetup.CurrentGameKills = 0;
			TimeControl.forcedTimeScale = -1f;
			MonoBehaviourSingleton<SHGUI>.Instance.TurnBackgroundOff(false);
			flow.ReleasePlayerLookAt();
			// Only FlowControl differs on the new LevelInfo that replaces
			// LevelSetup.CurrentLevelInfo.
			LevelInfo currentLevelInfo2 = new LevelInfo(LevelSetup.CurrentLevelInfo);
			currentLevelInfo2.FlowControl = "LevelFlowControlLevel3";
			LevelSetup.CurrentLevelInfo = currentLevelInfo2;
			// The hint waits six cooldown periods: a cooldownTime of 2 gives 12, and the tower
			// notification comes 1 later.
			MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(delegate
			{
				TextManager.DisplayQuick(LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant3.03.ONE_MORE_TIME"), 1f);
				BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant3.04.RETURN_TO_MAINFRAME");
				MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(delegate
				{
					TeleportPower.Instance.DisplayTowerTopConstantNotification = true;
				}, 1f, true);
			}, TeleportPower.Instance.cooldownTime * 6f, false);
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
			BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant3.02.");
			Crosshair2D.Instance.SetEnabled(false);
			TextManager.THIS.AllowTextDisplay = false;
		};
		TowerServer.OnEnter = delegate
		{
			HandManager.THIS.Throw();
			Spawner.SetActive(false);
			// Zeroing the play count means the next flow control, if it tests for zero like this
			// one, runs its first-play branch.
			LevelSetup.CurrentLevelPlayCount = 0;
			BriraroAiManager.CURRENT.KillAllEnemies();
			BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant3.02.");
			LevelSetup.Instance.SwitchToFlowControl("LevelFlowControlLevel4");
		};
		ExecuteFunction(delegate
		{
			TowerServer.Enterable = true;
			TeleportPower.Instance.OverlayApp.DrawProgressbar = true;
			Crosshair2D.Instance.CancelDisableHard();
			CameraManager.Instance.BlacknessCamera.enabled = false;
		});
		// EnemiesB spawns when fewer than three enemies remain, and the spawner is activated once
		// the count is below three again.
		EnemyCountBelowWithSpawners(3);
		SpawnEnemy(EnemiesB);
		EnemyCountBelowWithSpawners(3);
		Activate(Spawner);
		ExecuteFunction(delegate
		{
			TowerServer.Enterable = true;
		});
		// Entered is read through the lambda each time the phase checks it, so the phase ends once
		// the server has been entered.
		NewPhase().EndCondition(() => TowerServer.Entered);
		Wait(1000f);
	}
}
