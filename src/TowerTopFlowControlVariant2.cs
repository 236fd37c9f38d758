/*
 * Scripts a tower-top arena timeline. A first play fades in an external camera and forces a
 * hotswitch into a prepared enemy; a replay teleports, time-shifts and fades in. The server
 * becomes enterable after the enemy count drops below one and 2 more pass, and the phase ends on
 * entry.
 */
using UnityEngine;

public class TowerTopFlowControlVariant2 : LevelTimeline
{
	public GameObject TeleportToLevel2;
	public GameObject PlayerLookatLevel2;
	public GameObject EnemiesLevel2;
	public HotswitchableObject TowerServer;
	public GameObject AutoHotswitchCamera;
	public GameObject AutoHotswitchEnemyTarget;

	void Start()
	{
		Init();
		WaitForLevelLoad();
		Activate(EnemiesLevel2);
		if (LevelSetup.CurrentLevelPlayCount == 0)
		{
			Activate(AutoHotswitchEnemyTarget);
			Activate(AutoHotswitchCamera);
			WaitRealtime(0.1f);
			ExecuteFunction(delegate
			{
				flow.ExternalCameraFadeIn(1f);
			});
			WaitRealtime(1f);
			ExecuteFunction(delegate
			{
				TeleportPower.Instance.ForceHotswitch(AutoHotswitchEnemyTarget);
			});
			WaitRealtime(1f);
		}
		else
		{
			TeleportPlayer(TeleportToLevel2);
			MakePlayerLookAt(PlayerLookatLevel2);
			Timeshift(0.3f);
			StandardFadeIn(1f);
		}
		// Hotswitch readiness is turned off after either branch, so first plays and replays both
		// pass through it.
		SetHotswitchReady(false);
		DisplayText(LocalizationAccessHelperExtensions.T("TowerTopFlowControlVariant2.01.THEY_WERE_READY"), 0.4f, false);
		WaitRealtime(0.5f);
		EnemyCountBelowWithSpawners(1);
		Wait(2f);
		ExecuteFunction(delegate
		{
			TowerServer.Enterable = true;
		});
		DisplayText(LocalizationAccessHelperExtensions.T("TowerTopFlowControlVariant2.02.ONE_MORE_TIME"), 0.4f, false);
		NewPhase().EndCondition(() => TowerServer.Entered);
		Wait(1000f);
	}
}
