/*
 * Scripts a tower-top arena timeline. On a first play a camera fades in and the player is forced
 * to hotswitch into a prepared enemy, then the monitor screen changes; on a replay the player is
 * teleported and faded in instead. Two waves must be cut down before TowerServer becomes
 * enterable, and the phase ends on entry.
 */
using UnityEngine;

public class TowerTopFlowControlVariant1 : LevelTimeline
{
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
		WaitForLevelLoad();
		Activate(Level1Enemies);
		// The branch is chosen once, while Start builds the timeline.
		if (LevelSetup.CurrentLevelPlayCount == 0)
		{
			Activate(AutoHotswitchEnemyTarget);
			ExecuteFunction(delegate
			{
				// The target's idle pose override is set to 0 before the forced hotswitch into it.
				AutoHotswitchEnemyTarget.GetComponent<BriraroAiController>()._animator.OverrideIdlePose = 0;
			});
			Activate(AutoHotswitchCamera);
			WaitRealtime(0.1f);
			ExecuteFunction(delegate
			{
				flow.ExternalCameraFadeIn(1f);
			});
			WaitRealtime(0.75f);
			ExecuteFunction(delegate
			{
				// Passes PlayerLookatLevel1's position along with the target; Variants 2 and 3
				// pass only the target.
				TeleportPower.Instance.ForceHotswitch(AutoHotswitchEnemyTarget, PlayerLookatLevel1.transform.position);
			});
			WaitRealtime(1f);
			ExecuteFunction(delegate
			{
				monitor.SetNewScreen(null, 1, 1, 15f, false, 0f);
			});
		}
		else
		{
			TeleportPlayer(TeleportToLevel1);
			MakePlayerLookAt(PlayerLookatLevel1);
			StandardFadeIn(1f);
		}
		DisplayText(LocalizationAccessHelperExtensions.T("TowerTopFlowControlVariant1.01.THEY_KICKED_YOU_OUT"), 0.4f, false);
		WaitRealtime(0.5f);
		// SecondWave spawns when fewer than two enemies remain; after 0.5 the timeline waits for
		// fewer than one.
		EnemyCountBelowWithSpawners(2);
		SpawnEnemy(SecondWave);
		Wait(0.5f);
		EnemyCountBelowWithSpawners(1);
		WaitRealtime(2f);
		ExecuteFunction(delegate
		{
			TowerServer.Enterable = true;
		});
		DisplayText(LocalizationAccessHelperExtensions.T("TowerTopFlowControlVariant1.02.RETURN_TO_MAINFRAME"), 0.4f, false);
		NewPhase().EndCondition(() => TowerServer.Entered);
		Wait(1000f);
	}
}
