/*
 * Shifts time, fades in and shows a line, then spawns PopUpEnemy, FirstEnemies and SecondEnemies
 * in turn, waiting for each group to be cleared. Two seconds after the last group it loads the
 * next level through tunnels.
 */
using UnityEngine;

public class DogEatDog2_CFlowControl : LevelTimeline
{
	public  GameObject PopUpEnemy;
	public  GameObject FirstEnemies;
	public  GameObject SecondEnemies;

	void Start ()
	{
		Init ();	
		WaitForLevelLoad();
		Timeshift(0.6f, 1);

		StandardFadeIn(1);

        DisplayText ("combayt|test", 0.4f);

		EnemyCountBelow(1);

		SpawnEnemy(PopUpEnemy);

		EnemyCountBelow(1);

		SpawnEnemy(FirstEnemies);

		EnemyCountBelow(1);

		SpawnEnemy(SecondEnemies);

		EnemyCountBelow(1);

		Wait(2);

		ImplementedAction(()=>flow.LoadNextLevelWithTunnels());

	}
    
}
