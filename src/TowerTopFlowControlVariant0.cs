/*
 * Runs the simplest tower-top timeline: after load, the player is teleported, turned toward a
 * target and faded in, two localized prompts are shown 3 apart, and the server is made enterable.
 */
using UnityEngine;

public class TowerTopFlowControlVariant0 : LevelTimeline
{
	public GameObject TeleportTarget0;
	public GameObject LookAtLevel0;
	public HotswitchableObject TowerServer;

	void Start()
	{
		Init();
		WaitForLevelLoad();
		TeleportPlayer(TeleportTarget0);
		MakePlayerLookAt(LookAtLevel0);
		StandardFadeIn(1f);
		DisplayText(LocalizationAccessHelperExtensions.T("TowerTopFlowControlVariant0.01.MOVE_FORWARD"), 0.4f, false);
		Wait(3f);
		DisplayText(LocalizationAccessHelperExtensions.T("TowerTopFlowControlVariant0.02.TAKE_OVER_THE_MAINFRAME"), 0.4f, false);
		ExecuteFunction(delegate
		{
			TowerServer.Enterable = true;
		});
		// The phase ends once TowerServer.Entered reads true.
		NewPhase().EndCondition(() => TowerServer.Entered);
		Wait(1000f);
	}
}
