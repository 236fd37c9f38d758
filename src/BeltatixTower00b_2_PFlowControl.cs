/*
 * Fades in and shows one line, spawns EnemiesToSpawn once EnemyCountBelow(3) passes, then ends
 * with KillemAllEnding(false).
 */
using UnityEngine;

public class BeltatixTower00b_2_PFlowControl : LevelTimeline
{
	public GameObject EnemiesToSpawn;
	private void Start ()
	{
		Init ();
		WaitForLevelLoad();

		StandardFadeIn(1);
		DisplayText(LocalizationAccessHelperExtensions.T("BeltatixTower00b_2.01.CONSIDER_IT_DONE"), 0.5f);

		EnemyCountBelow(3);
		SpawnEnemy(EnemiesToSpawn);
		KillemAllEnding(false);
	}
}
