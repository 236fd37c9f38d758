/*
 * Gives the player Katana and fades in, shows a line, waits out the first enemies, spawns
 * EnemiesToSpawn with a second line, and after that wave ends with KillemAllEnding(false).
 */
using UnityEngine;

public class Beltatix_dog_ballroom_PFlowControl : LevelTimeline
{
	public GameObject EnemiesToSpawn;
	public GameObject RestartBlock;

	public GameObject Katana;
	public Material Concrete;

	void Start ()
	{
		Init ();		
		WaitForLevelLoad();

		GiveWeaponToPlayer(Katana);

		StandardFadeIn(1);

		WaitRealtime(1);

		DisplayText(LocalizationAccessHelperExtensions.T("Beltatix_dog_ballroom.02.GET_DOWN"), 0.4f);

		Wait(0.1f);

		EnemyCountBelow(1);

		DisplayText(LocalizationAccessHelperExtensions.T("Beltatix_dog_ballroom.03.HIGHER_UP"), 0.7f);

		SpawnEnemy(EnemiesToSpawn);

		WaitRealtime(1);

		EnemyCountBelow(1);
		KillemAllEnding(false);
	}
    
}
