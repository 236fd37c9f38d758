/*
 * Scripts a tower-top arena timeline. A first play fades in an external camera and forces a
 * hotswitch into a prepared enemy, while a replay teleports, time-shifts and fades in. A second
 * group spawns once fewer than two enemies remain, and the server opens after the count drops
 * below one.
 */
using UnityEngine;

public class TowerTopFlowControlVariant3 : LevelTimeline
{
	public GameObject SecondEnemies;
	public GameObject LookAtLevel3;
	public GameObject TeleportToLevel2;
	public GameObject Enemies3;
	public HotswitchableObject TowerServer;
	public GameObject AutoHotswitchCamera;
	public GameObject AutoHotswitchEnemyTarget;

	void Start()
	{
		Init();
		WaitForLevelLoad();
		Activate(Enemies3);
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
			MakePlayerLookAt(LookAtLevel3);
			Timeshift(0.25f);
			StandardFadeIn(1f);
		}
		DisplayText(LocalizationAccessHelperExtensions.T("TowerTopFlowControlVariant3.01.KILLING_THEIR_OWN"), 0.4f, false);
		WaitRealtime(0.5f);
		// The server opens only after fewer than one enemy remains and a further 2 of real time
		// pass.
		EnemyCountBelowWithSpawners(2);
		SpawnEnemy(SecondEnemies);
		Wait(0.5f);
		EnemyCountBelowWithSpawners(1);
		WaitRealtime(2f);
		ExecuteFunction(delegate
		{
			TowerServer.Enterable = true;
		});
		DisplayText(LocalizationAccessHelperExtensions.T("TowerTopFlowControlVariant3.02.FINISH_THIS"), 0.4f, false);
		NewPhase().EndCondition(() => TowerServer.Entered);
		Wait(1000f);
	}
}
