/*
 * Runs a train-car fight: after a fade-in it opens three doors in turn as enemy counts drop,
 * spawning the first group with the conductor and later a second group, then ends with
 * KillemAllEnding.
 */
using UnityEngine;

public class TrainFightFlowControl : LevelTimeline
{
	public GameObject FirstEnemies;
	public GameObject SecondEnemies;
	public GameObject Conductor;
	public GameObject Door1;
	public GameObject Door2;
	public GameObject Door3;

	void Start()
	{
		Init();
		WaitForLevelLoad();
		Timeshift(0.11f);
		StandardFadeIn(1f);
		DisplayText(LocalizationAccessHelperExtensions.T("TrainFightFlowControl.01.HEAD_OUT"), 0.4f, false);
		PlayObjectTransformers(Door1);
		SpawnEnemy(FirstEnemies);
		SpawnEnemy(Conductor);
		// The second prompt shows once fewer than five enemies remain, and the second door opens
		// below two.
		EnemyCountBelow(5);
		DisplayText(LocalizationAccessHelperExtensions.T("TrainFightFlowControl.02.YOUR_STOP"), 0.4f, false);
		EnemyCountBelow(2);
		PlayObjectTransformers(Door2);
		SpawnEnemy(SecondEnemies);
		Wait(0.5f);
		EnemyCountBelow(2);
		PlayObjectTransformers(Door3);
		DisplayText(LocalizationAccessHelperExtensions.T("TrainFightFlowControl.03.TICKETS_PLEASE"), 0.4f, false);
		KillemAllEnding(false);
	}
}
