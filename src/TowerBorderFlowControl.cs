/*
 * Shifts time and fades in with one line, spawns SecondPhase once EnemyCountBelowWithSpawners(2)
 * passes, then ends with KillemAllEnding(false).
 */
using UnityEngine;

public class TowerBorderFlowControl : LevelTimeline
{

	public GameObject SecondPhase;

	void Start ()
	{
		Init ();	
		WaitForLevelLoad();
		
		Timeshift(0.3f, 1);
		
		WaitRealtime(1);

		StandardFadeIn(1);

		DisplayText(LocalizationAccessHelperExtensions.T("TowerBorderFlowControl.01.BORDER_LINE"), 0.4f);


		EnemyCountBelowWithSpawners(2);

		SpawnEnemy(SecondPhase);
		KillemAllEnding(false);
	}
    
}
