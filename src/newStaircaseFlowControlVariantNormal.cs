/*
 * Shifts time and fades in with a line, then spawns SecondPhase once EnemyCountBelow(2) passes.
 * Two seconds later it spawns ThirdPhase once EnemyCountBelow(3) passes, then ends with
 * KillemAllEnding(false).
 */
using UnityEngine;

public class newStaircaseFlowControlVariantNormal : LevelTimeline
{
	
	public GameObject SecondPhase;
	public GameObject ThirdPhase;
	void Start ()
	{
		Init ();	
		WaitForLevelLoad();

		Timeshift(0.2f, 1);

		WaitRealtime(0.3f);
		
		StandardFadeIn(1);
		
		DisplayText(LocalizationAccessHelperExtensions.T("newStaircaseFlowControl.01.THEY_ARE_DISPOSABLE"), 0.4f);

		EnemyCountBelow(2);

		SpawnEnemy(SecondPhase);

		Wait(2);

		EnemyCountBelow(3);
		SpawnEnemy(ThirdPhase);
		KillemAllEnding(false);
	}
}
