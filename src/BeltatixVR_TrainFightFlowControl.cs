/*
 * Shows FirstText, then opens Door and spawns SecondEnemies once the first enemies are gone.
 * SecondText follows a second later. After that wave it shows SH and, seven real-time seconds
 * later, jumps to "TheBridgeIntro".
 */
using UnityEngine;

public class BeltatixVR_TrainFightFlowControl : LevelTimeline
{
	public GameObject SecondText;
	public GameObject FirstText;
	public GameObject SecondEnemies;
	public GameObject SH;
	public GameObject Door;
	void Start ()
	{
		Init ();	
		DisplayTextGroup(FirstText);

		EnemyCountBelow(1);

		PlayObjectTransformers(Door);

		SpawnEnemy(SecondEnemies);

		WaitRealtime(1);

		DisplayTextGroup(SecondText);

		EnemyCountBelow(1);

		DisplayTextGroup (SH);

		WaitRealtime(7.0f);

		JumpToCfiszenplac("TheBridgeIntro");
	}
    
}
