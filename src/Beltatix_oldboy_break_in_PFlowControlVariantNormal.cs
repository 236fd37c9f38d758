/*
 * Opens with a Timeshift and a fade-in, then in one step gives the player WeaponToGivePrefab as a
 * melee weapon and breaks StartingGlass. After the first enemies are down it shows a second line,
 * activates EnemiesToSpawn and ends with KillemAllEnding(false).
 */
using UnityEngine;

public class Beltatix_oldboy_break_in_PFlowControlVariantNormal : LevelTimeline
{
	public GameObject EnemiesToSpawn;
	public GunPickup WeaponToGivePrefab;

	public BreakGlass StartingGlass;

	void Start ()
	{
		Init ();		
		WaitForLevelLoad();


		Timeshift(0.44f, 1);

		WaitRealtime(0.65f);

		StandardFadeIn(1);

		WaitRealtime(0.25f);

		// Both calls share one step, so the weapon is given at the same moment the glass breaks.
		ExecuteFunction(
			delegate() {
				flow.GiveSimpleMeleeWeaponToPlayer(WeaponToGivePrefab);
				StartingGlass.Break();
			}
		);

		DisplayText(LocalizationAccessHelperExtensions.T("Beltatix_oldboy_break_in.01.S_BREAK_IN"), 0.4f);

		EnemyCountBelow(1);

		Wait(0.1f);

		DisplayText(LocalizationAccessHelperExtensions.T("Beltatix_oldboy_break_in.02.D_SHUTTING_DOWN_THE_OPERATION"), 0.4f);

		Activate(EnemiesToSpawn);
		KillemAllEnding(false);
	}
    
}
