/*
 * Opens with a ChatIntro line, with the greeting turned off, and waits out the starting enemies.
 * It then spawns PistolEnemiesToSpawn and Enemy5 0.3 seconds apart as one wave and waits that out.
 * Finally it spawns LastEnemiesToSpawn with a warning line, ends with KillemAllEnding(false), and
 * loads the next level through tunnels without scramble.
 */
using UnityEngine;

public class Beltatix_oldboy_corridor_PFlowControl : LevelTimeline
{
	public GameObject PistolEnemiesToSpawn;
	public GameObject Enemy5;
	public GameObject LastEnemiesToSpawn;
	public GameObject BlockRestart;
	public Material Concrete;
	void Start ()
	{
		Init ();		
		WaitForLevelLoad();

		ChatIntro(LocalizationAccessHelperExtensions.T("Beltatix_oldboy_corridor.01.YOU_SHOULDN_T_BE_HERE"), showAnnoyingGreeting:false);

		EnemyCountBelow(1);

		Wait(1.7f);

		SpawnEnemy(PistolEnemiesToSpawn);

		Wait(0.3f);

		SpawnEnemy(Enemy5);

		EnemyCountBelow(1);

		SpawnEnemy(LastEnemiesToSpawn);

		DisplayText(LocalizationAccessHelperExtensions.T("Beltatix_oldboy_corridor.02.WATCH_YOUR_BACK"), 0.3f);

		WaitRealtime(0.3f);

		EnemyCountBelow(1);
		KillemAllEnding(false);

		ImplementedAction(()=>flow.LoadNextLevelWithTunnelsWithoutScramble());;


	}
    
}
