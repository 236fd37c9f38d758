/*
 * Scripts the final tower-top arena as a queued timeline. A first play hotswitches in from a
 * server and swaps the music. The player controller is stopped, the player teleported and faded
 * in, and a queued block resets tower, kill, HUD and AI state, records LevelFlowControlLevel4,
 * disables TeleportPower and hides the weapon. Three enemy groups spawn together; when the count
 * check passes, ending music plays and the next level loads instantly.
 */
using UnityEngine;
using Utilities.CameraEffects;
using Assets.Scripts.Utilities;

public class TowerTop3FlowControlVariant4 : LevelTimeline
{
	public GameObject Spawner;
	public GameObject LookAtLevel4;
	public GameObject TeleportToLevel4;
	public GameObject Level4LogicTowerTop;
	public HotswitchableObject TowerServer;
	public GameObject AutoHotswitchCamera;
	public GameObject AutoHotswitchEnemyTarget;
	public GameObject SecondEnemies;
	public GameObject ThirdEnemies;
	public GameObject FourthEnemies;
	public GameObject UltraPower;
	public GameObject PyramidCenter;

	void Start()
	{
		Init();
		TextManager.THIS.AllowTextDisplay = true;
		// The play count is checked once while Start builds the timeline; on replays the server
		// hotswitch and music swap are skipped.
		if (LevelSetup.CurrentLevelPlayCount == 0)
		{
			HotswitchIntoServer("TunnelsServerV5", true, 3f, 1.01f);
			ExecuteFunction(delegate()
			{
				Crosshair2D.Instance.SetEnabled(false);
				MonoBehaviourSingleton<AudioManager>.Instance.FindObjectAndFade("audio: Music_pyramid", 0.05f, 0.2f, true, false);
				MonoBehaviourSingleton<AudioManager>.Instance.FindObjectAndFade("audio: R_Mus_6", 0.2f, 0f, true, true);
				MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["MUSIC_7"], null, 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerMusic, 1, false, true, false, true);
			});
		}
		WaitForLevelLoad();
		Activate(Level4LogicTowerTop);
		// Stop is called directly rather than through ExecuteFunction, so it runs while Start
		// builds the timeline, before WaitForLevelLoad or any queued step; Unstop is only called
		// from TowerServer.OnEnter.
		MonoBehaviourSingleton<PlayerControllerBase>.Instance.Stop();
		TeleportPlayer(TeleportToLevel4);
		MakePlayerLookAt(LookAtLevel4);
		Timeshift(0.6f);
		WaitRealtime(0.6f);
		StandardFadeIn(0f);
		ExecuteFunction(delegate
		{
			TeleportPower.Instance.DisplayTowerTopConstantNotification = false;
			MonoBehaviourSingleton<CameraEffectsManager>.Instance["BlackMenuIn"].Play(Utilities.CameraEffects.PlayMode.Reversed);
			MonoBehaviourSingleton<PlayerActionsBase>.Instance.KillsByJumping = true;
			MonoBehaviourSingleton<PlayerActionsBase>.Instance.LaughsInTheFaceOfDeath = false;
			TowerServer.Entered = false;
			TowerServer.EnteringStarted = false;
			LevelSetup.CurrentGameKills = 0;
			// TowerTop3 Variants 2 and 3 set -1 here; this one sets 0.
			TimeControl.forcedTimeScale = 0f;
			TeleportPower.Instance.OverlayApp.hidden = false;
			MonoBehaviourSingleton<SHGUI>.Instance.TurnBackgroundOff(false);
			// Only FlowControl changes on the new LevelInfo that replaces the current one.
			LevelInfo currentLevelInfo2 = new LevelInfo(LevelSetup.CurrentLevelInfo);
			currentLevelInfo2.FlowControl = "LevelFlowControlLevel4";
			LevelSetup.CurrentLevelInfo = currentLevelInfo2;
			flow.ReleasePlayerLookAt();
			BriraroAiManager.CURRENT.TextOnEnemyKill = string.Empty;
			TeleportPower.Instance.RecreateScrambleApp();
			TextManager.THIS.CreateSHGUITextView();
			TeleportPower.Instance.enabled = false;
			BriraroAiManager.CURRENT.ClearSpawnersList();
			flow.SetMaximumVerticalAngleOfPlayersHead(90f);
			MonoBehaviourSingleton<AudioManager>.Instance.AudioFadeInSubmasterChannel();
			HandManager.THIS.TurnWeaponVisibility(false);
		});
		Interpolator("StaticPunch");
		WaitRealtime(0.5f);
		Interpolator("HotSwitchFov");
		Interpolator("PersistentPulsowanie_0");
		TowerServer.OnEnteringStarted = delegate
		{
			BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant4.02.");
		};
		TowerServer.OnEnter = delegate
		{
			MonoBehaviourSingleton<PlayerControllerBase>.Instance.Unstop();
			HandManager.THIS.Throw();
		};
		ExecuteFunction(delegate
		{
			// The server is made unenterable here and no later step of this timeline sets it true;
			// the level ends through the enemy count instead.
			TowerServer.Enterable = false;
			Crosshair2D.Instance.CancelDisableHard();
			CameraManager.Instance.BlacknessCamera.enabled = false;
			MonoBehaviourSingleton<CameraEffectsManager>.Instance["BlackMenuIn"].Play(Utilities.CameraEffects.PlayMode.Reversed);
		});
		WaitRealtime(0.5f);
		Activate(UltraPower);
		// All three groups spawn back to back, and EnemyCountBelowWithSpawners(1) then holds the
		// timeline until its count is under one.
		SpawnEnemy(FourthEnemies);
		SpawnEnemy(ThirdEnemies);
		SpawnEnemy(SecondEnemies);
		ExecuteFunction(delegate
		{
		});
		EnemyCountBelowWithSpawners(1);
		ExecuteFunction(delegate
		{
			MonoBehaviourSingleton<AudioManager>.Instance.FindObjectAndFade("audio: R_Mus_7", 0.2f, 0f, true, true);
			MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["UltraKillEnd"], null, 0.5f, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX, 128, false, false, false, true);
		});
		Interpolator("StaticPunch");
		WaitRealtime(0.1f);
		Interpolator("SegwayIn");
		ExecuteFunction(delegate
		{
			flow.LoadNextLevelInstant();
		});
		Wait(1000f);
	}
}
