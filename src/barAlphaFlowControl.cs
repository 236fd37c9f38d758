/*
 * Runs a bar fight. Only when LoadedLevelsCounter is 0, it first queues a three-word mind-control
 * sequence. Once the starting enemies fall, it opens four doors, spawns enemy1 and enemy2 half a
 * second apart, and after that wave activates the spawner and waits for spawned enemies too. It
 * ends by showing the SUPERHOT text group and jumping to "CageFight" seven real-time seconds
 * later.
 */
using UnityEngine;

public class barAlphaFlowControl : LevelTimeline
{
	public GameObject enemy1;
	public GameObject enemy2;
	public GameObject spawner;
	public GameObject SUPERHOT;
	public ObjectTransformer door1;
	public ObjectTransformer door2;
	public ObjectTransformer door3;
	public ObjectTransformer door4;

	void Start ()
	{
		Init ();	
		if (MonoBehaviourSingleton<OmniVRMainScene>.Instance.LoadedLevelsCounter == 0) {	
			WaitRealtime (0.3f);
			ExecuteFunction (delegate() {
				// The setters chained after each AddWord give "kill", "them" and "all" the scales
				// 0.5, 0.6 and 2. Only "all" gets a duration multiplier of 2 and the
				// RandomAllAround style.
				MonoBehaviourSingleton<MindController>.Instance.MainSequence ().AddWord ("kill", 0.5f).SetDurationMultiplier (0.75f).SetScale (0.5f).AddWord ("them", 0.5f).SetDurationMultiplier (0.75f).SetScale (0.6f).AddWord ("all", 0.5f).SetDurationMultiplier (2f).SetStyle (MindControlWordStyle.RandomAllAround).SetScale (2f);	
			});
		}


		EnemyCountBelow(1);
		ExecuteFunction(delegate() {
			door1.Play();
			door2.Play();
			door3.Play();
			door4.Play();
			});

		SpawnEnemy (enemy1);
		Wait (0.5f);
		SpawnEnemy (enemy2);
		EnemyCountBelow (1);
		Activate (spawner);

		// This wait uses EnemyCountBelowWithSpawners because the spawner has just been activated;
		// the earlier waits use EnemyCountBelow.
		EnemyCountBelowWithSpawners (1);

		WaitRealtime(1.0f);

		DisplayTextGroup(SUPERHOT);

		WaitRealtime(7.0f);

		JumpToCfiszenplac("CageFight");

	}
    
}
