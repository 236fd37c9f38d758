/*
 * Fades in and shows the opening line, then waits for the player to reach SecurityTrigger before
 * spawning Security. After that wave is cleared, Spawner is activated, Security2 follows three
 * real-time seconds later, and KillemAllEnding(false) ends the level.
 */
using UnityEngine;

public class BeltatixTraitorHospital_PFlowControl : LevelTimeline
{
	public GameObject Security;
	public GameObject Security2;
	public GameObject Spawner;
	public GameObject SecurityTrigger;
	void Start ()
	{
		Init ();	

		WaitForLevelLoad();

		StandardFadeIn(1);

		DisplayText(LocalizationAccessHelperExtensions.T("BeltatixTraitorHospital.01.MAKE_HIM_S_FLY"), 0.4f);

		WaitRealtime(0.5f);

		WaitUntilPlayerEntersTrigger(SecurityTrigger);

		SpawnEnemy(Security);

		EnemyCountBelow(1);

		Activate(Spawner);

		WaitRealtime(3);

		SpawnEnemy(Security2);

		KillemAllEnding(false);
	}
    
}
