/*
 * Gives the player waepon, shifts time and fades in with one line, then spawns SecondPhase once
 * EnemyCountBelowWithSpawners(1) passes, and ends with KillemAllEnding(false).
 */
using UnityEngine;

public class newMatrixLobbyFlowControlVariantNormal : LevelTimeline
{

	public GameObject SecondPhase;
	public GameObject waepon;

	void Start ()
	{
		Init ();	
		GiveWeaponToPlayer(waepon);

		Timeshift(0.7f, 1);
		
		StandardFadeIn(1);

		DisplayText(LocalizationAccessHelperExtensions.T("newMatrixLobbyFlowControlVariantNormal.01.ONE_MORE_STEP"), 0.4f);

		EnemyCountBelowWithSpawners(1);

		SpawnEnemy(SecondPhase);
		KillemAllEnding(false);
	}
    
}
