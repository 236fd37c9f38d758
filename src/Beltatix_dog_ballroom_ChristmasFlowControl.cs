/*
 * Gives the player Katana, fades in and plays an intro text segue, then runs two enemy waves with
 * lines of text between them. When the second wave is cleared it shows the click-through ending,
 * activates RestartBlock, destroys all pickups and shifts time. It then fades the submaster audio
 * out, plays the disconnect effect, sound and text, fades the audio back in, and loads the next
 * level through tunnels.
 */
using UnityEngine;

public class Beltatix_dog_ballroom_ChristmasFlowControl : LevelTimeline
{
	public GameObject EnemiesToSpawn;
	public GameObject RestartBlock;

	public GameObject Katana;

	void Start ()
	{
		Init ();		
		WaitForLevelLoad();

		GiveWeaponToPlayer(Katana);

		StandardFadeIn(1);

		ImplementedAction(()=> flow.IntroTextSegway(LocalizationAccessHelperExtensions.T("Beltatix_dog_ballroom_ChristmasFlowControl.01.DDDDDD_WHY_ARE_YOU_HERE")));

		WaitRealtime(1);

		DisplayText(LocalizationAccessHelperExtensions.T("Beltatix_dog_ballroom_ChristmasFlowControl.02.GET_DOWN"), 0.4f);

		Wait(0.1f);

		EnemyCountBelow(1);

		DisplayText(LocalizationAccessHelperExtensions.T("Beltatix_dog_ballroom_ChristmasFlowControl.03.HIGHER_UP"), 0.7f);

		SpawnEnemy(EnemiesToSpawn);

		WaitRealtime(1);

		EnemyCountBelow(1);

		ImplementedAction(()=> flow.SuperHotSuperHotEndingClickThrough(3));

		Activate(RestartBlock);

		ExecuteFunction(delegate() {
			flow.DestroyAllPickups();});

		Timeshift(0.7f, 1);

		WaitRealtime(1);

		ExecuteFunction(delegate() {
			flow.AudioFadeOutSubmasterChannel(0.5f);
			});

		WaitRealtime (0.5f);

		Interpolator("DisconnectStaticFadeToBlack");

		ExecuteFunction(delegate() {
			flow.PlayDisconnectingSound(1);});
		

		WaitRealtime (0.8f);

		DisplayText(LocalizationAccessHelperExtensions.T("Beltatix_dog_ballroom_ChristmasFlowControl.04.DISCONNECTING"), 4);

		WaitRealtime(4.5f);

		ImplementedAction(()=> flow.TextSegway("DDDDDS>"));
		ExecuteFunction(delegate() {
			// The submaster channel faded out earlier is faded back in just before the next level
			// starts loading.
			flow.AudioFadeInSubmasterChannel(0.5f);
			});
		ImplementedAction(()=>flow.LoadNextLevelWithTunnels());

		



	}
    
}
