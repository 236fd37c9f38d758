/*
 * Fades in, spawns EnemiesToSpawn once EnemyCountBelow(2) passes, then ends with
 * KillemAllEnding(false).
 */
using UnityEngine;

public class LotusRoadFlowControl : LevelTimeline
{
	public GameObject EnemiesToSpawn;
	public GameObject WeaponToGivePrefab;

	void Start ()
	{
		Init ();	
		WaitForLevelLoad();
		
		StandardFadeIn(1);


		EnemyCountBelow(2);

		SpawnEnemy(EnemiesToSpawn);
		KillemAllEnding(false);
	}
    
}
