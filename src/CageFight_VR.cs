/*
 * Runs the VR cage fight as a LevelTimeline chain from an overridden Start. After the return
 * pyramid is set up and EnemyCountBelow(1) passes, it shows floating words and spawns
 * FirstEnemies. It then opens Doors and waits for the player to look at LookAtTeleport1,
 * teleporting them in with SecondEnemies. Clearing those brings the closing words, achievement
 * updates, the FinalPyramid pop-in and a LoadLevelVR call using the pyramid's GunPickup.
 */
using UnityEngine;
using DG.Tweening;

public class CageFight_VR : LevelTimeline
{
	public GameObject Doors;
	public GameObject NavMeshObstacle;
	
	public GameObject FirstEnemies;
	public GameObject SecondEnemies;
	
	public GameObject LookAtTeleport1;
	public GameObject TeleportTo1;

	public GunPickup Item;

	public GameObject ZwischenObjects;
	public GameObject FinalPyramid;

	public GameObject SuperText1;
	public GameObject SuperText2;

	public override void Start()
	{
		LookAtTeleport1.transform.localScale = Vector3.zero;

		this.Init();
		this.CreateReturnPyramid(ZwischenObjects);

		this.EnemyCountBelow(1);
		
		this.ExitZwischenplatz(true);

		Deactivate(ZwischenObjects);

		ExecuteFunction(delegate
			{
				MonoBehaviourSingleton<MindController>.Instance.Sequence().AddWord("S>PUNCH;H>THROUGH", .5f).SetDurationMultiplier(1).SetScale(1).SetPointAndNormal(SuperText1.transform.position, Vector3.zero);
				// Recording for FitnessClub starts here and is closed by EndRecording in the final
				// step.
				AchievementsSystem.StartRecording(AchievementId.FitnessClub);
            });
		
		SpawnEnemy(FirstEnemies);

		WaitRealtime(.5f);
		
		EnemyCountBelow(1);
		
		PlayObjectTransformers(Doors);
		Activate(LookAtTeleport1);
		
		WaitUntilPlayerLooksAtObjectAndTeleport(LookAtTeleport1, TeleportTo1, SecondEnemies);

		WaitRealtime(.5f);

		ExecuteFunction(delegate
			{
				MonoBehaviourSingleton<MindController>.Instance.Sequence().AddWord("S>LAST;H>ROUND", .5f).SetDurationMultiplier(1).SetScale(.75f).SetPointAndNormal(SuperText2.transform.position, Vector3.zero);
			});

		EnemyCountBelow(1);

		WaitRealtime(1);

		ExecuteFunction(delegate
			{
				flow.AudioFadeOutSubmasterChannel(.5f);

				// Each pass appends a SUPER and a HOT word to MainSequence, so 100 passes queue
				// 200 words.
				for (int i = 0; i < 100; i++)
				{
					MonoBehaviourSingleton<MindController>.Instance.MainSequence()
					.AddWord("S>SUPER", 1.5f).SetDurationMultiplier(0.75f).SetStyle(MindControlWordStyle.FullFrontal).SetAppearAudio("SUPER").SetScale(1.3f)
					.AddWord("H>HOT", 1.5f).SetDurationMultiplier(0.75f).SetStyle(MindControlWordStyle.FullFrontal).SetAppearAudio("HOT").SetScale(1.3f)
					;
				}
			});

		WaitRealtime(2);

		Activate(FinalPyramid);


		ExecuteFunction(delegate
			{
				//VR SUCCESS
				AchievementsSystem.UpdateAchievementFieldList(AchievementId.YouAreNowFree, VrLevelId.CageFight);

				//CCCP achievement
				AchievementsSystem.UpdateAchievementFieldList(AchievementId.WhatsWrongWithYou, VrLevelId.CageFight);

				AchievementsSystem.EndRecording(AchievementId.FitnessClub);

                FinalPyramid.transform.localScale = Vector3.zero;

                // Scale is zeroed first so the tween grows the pyramid from nothing to full size
                // over 0.5 with an OutBack overshoot. SetUpdate(true) keeps it on unscaled time
                // whatever the timescale.
                FinalPyramid.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetUpdate(true).OnStart(
                    () =>
						{
							MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["PyramidAppear"], FinalPyramid.transform.position, 1, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX, 128, false, false, true, true);
						});

			});

		
		
		Deactivate(ZwischenObjects);
		LoadLevelVR("BeltatixVR_Corridor", FinalPyramid.GetComponent<GunPickup>());
	}

}
