/*
 * Scripts an elevator and boss fight as one ordered chain of LevelTimeline steps. The player gets
 * a throwable, doors open, two enemy waves and a spawner wave are each waited out, and then
 * KillemAllEnding(true) closes the fight. After that, pickups are hidden, glowing materials become
 * Concrete, audio fades, and camera effects and MemoryDump run before flow.LoadNextLevel. Direct
 * object calls are wrapped in ExecuteFunction delegates so they run at their place in the chain.
 */
using UnityEngine;
using Utilities.CameraEffects;
using System.Linq;

public class BeltatixTraitorElevator_PFlowControl : LevelTimeline
{
	public GunPickup Throwable;
	public ObjectTransformer ElevatorDoor1;
	public ObjectTransformer BossDoor;
	public GameObject BetterSecurity;
	public GameObject Spawner_1;
	public GameObject LastDoors;
	public GameObject RestartBlocker;
	public Material Concrete;

	void Start () 
	{
		Init ();		
		WaitForLevelLoad();

		// The throwable is handed over as the first step after loading, before time is shifted and
		// the scene fades in.
		ExecuteFunction(delegate() {
			flow.GiveThrowableItemToPlayer(Throwable);
			});

		Timeshift(0.5f, 1);

		WaitRealtime(1);

		StandardFadeIn(1);

		ExecuteFunction(delegate() {
			ElevatorDoor1.Play();
			});

		WaitRealtime(1);

		EnemyCountBelow(1);

		WaitRealtime(0.1f);

		ExecuteFunction(delegate() {
			BossDoor.Play();
			});

		DisplayText(LocalizationAccessHelperExtensions.T("BeltatixTraitorElevator.02.CRASHING_THE_MEETING"), 0.4f);
			
		SpawnEnemy(BetterSecurity);

		WaitRealtime(3);

		EnemyCountBelow(1);

		Activate(Spawner_1);
		DisplayText(LocalizationAccessHelperExtensions.T("BeltatixTraitorElevator.03.IT_S_NOT_THE_END"), 0.4f);
		Deactivate(LastDoors);

		WaitRealtime(0.5f);

		EnemyCountBelow(1);

		KillemAllEnding(true);

		ExecuteFunction(delegate() {
			flow.Activate(RestartBlocker);
			});

		Interpolator("StaticPunch");

		// Every GunPickup in the scene is hidden once the fight is over. FindObjectsOfType returns
		// only active objects, so pickups that are already hidden are not found.
		ExecuteFunction(delegate() {
			GunPickup[] pickups = FindObjectsOfType<GunPickup>();
			foreach (GunPickup pickup in pickups)
			{
				pickup.gameObject.SetActive(false);
			}
			});

		ExecuteFunction(delegate() {
			Renderer[] renderers = FindObjectsOfType<Renderer>();
			foreach (Renderer renderer in renderers)
			{
				// A renderer qualifies when any of its material names starts with the prefix.
				// Instanced materials carry an " (Instance)" suffix, and the prefix match still
				// accepts them.
				if(renderer.materials.Any(m => m.name.StartsWith("numat white emission power")))
				{
					// Every slot is replaced, not only the matching one: a renderer with [prefix
					// match, other] ends as [Concrete, Concrete]. renderer.materials returns a
					// copy, so the array is edited and then assigned back.
					Material[] mats = renderer.materials;
					for (int i = 0; i < mats.Length; i++)
					{
						mats[i] = Concrete;
					}
					renderer.materials = mats;
				}
			}
			});



		WaitRealtime(0.7f);
		
		ExecuteFunction(delegate() {

			flow.AudioFadeOutSubmasterChannel(0.5f);
			flow.PlayDisconnectingSound(2);
			});

		ExecuteFunction(delegate() {

			// This sets the TimeScale of the "DisconnectStaticFadeToBlack" camera effect to 3.5 in
			// its own step, just before the Interpolator step with the same key.
			MonoBehaviourSingleton<CameraEffectsManager>.Instance["DisconnectStaticFadeToBlack"].TimeScale = 3.5f;


		});

		Interpolator("DisconnectStaticFadeToBlack");

		DisplayText(LocalizationAccessHelperExtensions.T("BeltatixTraitorElevator.04."), 0.2f);	

		WaitRealtime(5.5f);

		ExecuteFunction(delegate() {

		});


		Interpolator("StaticPunch");

		WaitRealtime(0.2f);

		

		ExecuteFunction(delegate() {

		});

		MemoryDump(64,true, LocalizationAccessHelperExtensions.T("BeltatixTraitorElevator.05.REDIRECTING"), "NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL ", true);

		Interpolator("StaticPunch");

		ImplementedAction(()=> flow.LoadNextLevel());
	}
    
	
}
