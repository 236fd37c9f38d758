/*
 * Runs FirstEnemies and then SecondEnemies, waiting each time for EnemyCountBelow(1), then runs
 * the SUPERHOT text group and, seven real-time seconds later, jumps to "CfiszenplacVictory".
 */
using UnityEngine;

public class BeltatixVR_TraitorHospitalFlowControl : LevelTimeline
{
	public GameObject SUPERHOT;
	public GameObject SecondEnemies;
	public GameObject FirstEnemies;
	void Start ()
	{
		Init ();	
		SpawnEnemy(FirstEnemies);

		EnemyCountBelow(1);

		WaitRealtime(1);

		SpawnEnemy(SecondEnemies);

		WaitRealtime(1);

		EnemyCountBelow(1);

		WaitRealtime(1);

		ExecuteFunction(delegate() {
			RunTextGroup(SUPERHOT);});

		WaitRealtime(7.0f);

		JumpToCfiszenplac("CfiszenplacVictory");
	}
    
}
