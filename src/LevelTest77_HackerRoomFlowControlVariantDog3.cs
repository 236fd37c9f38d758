/*
 * Builds a scripted sequence in Start, where each call adds a step that runs in order. It sets the
 * room's lights, the gate objects and the player's view, then shows two intro lines. Next it steps
 * the view through the 33 inspector cameras, holding each one until the player clicks to continue.
 * Afterwards it restores the dog lighting, teleports the player, spawns the enemies and locks the
 * view on them for a final line. It then clears the enemies and fades to black before the next
 * level loads.
 */
using UnityEngine;
using DG.Tweening;

public class LevelTest77_HackerRoomFlowControlVariantDog3 : LevelTimeline
{
	#region INSPECTOR

	public GameObject directionalLightsHacker;
	public GameObject directionalLightsDog;

	public GameObject HackerTextTriggers;

	public GameObject KrataZamknieta;
	public GameObject KrataOtwarta;

	public GameObject DogLookAt;
	public Transform DogLookAtEnemies;
	public Transform TeleportToDog;

	public GameObject DogEnemies;

	/// <summary>
	/// Used in numbered order by the click-through steps; ClickThroughPhaseCzarek skips the camera
	/// swap for an unassigned slot, but that slot's click wait still happens.
	/// </summary>
	public Camera CameraDog01;
	public Camera CameraDog02;
	public Camera CameraDog03;
	public Camera CameraDog04;
	public Camera CameraDog05;
	public Camera CameraDog06;
	public Camera CameraDog07;
	public Camera CameraDog08;
	public Camera CameraDog09;
	public Camera CameraDog10;
	public Camera CameraDog11;
	public Camera CameraDog12;
	public Camera CameraDog13;
	public Camera CameraDog14;
	public Camera CameraDog15;
	public Camera CameraDog16;
	public Camera CameraDog17;
	public Camera CameraDog18;
	public Camera CameraDog19;
	public Camera CameraDog20;
	public Camera CameraDog21;
	public Camera CameraDog22;
	public Camera CameraDog23;
	public Camera CameraDog24;
	public Camera CameraDog25;
	public Camera CameraDog26;
	public Camera CameraDog27;
	public Camera CameraDog28;
	public Camera CameraDog29;
	public Camera CameraDog30;
	public Camera CameraDog31;
	public Camera CameraDog32;
	public Camera CameraDog33;

	#endregion

	void Start()
	{
		Init();

		// Only KrataZamknieta is shown during this sequence; KrataOtwarta is hidden here and never
		// activated again in this file.
		Deactivate(KrataOtwarta);
		Deactivate(HackerTextTriggers);
		Deactivate(directionalLightsHacker);
		Activate(directionalLightsDog);
		Activate(KrataZamknieta);
		MakePlayerLookAt(DogLookAt);

		WaitForLevelLoad();
		StandardFadeIn(1f);
		IntroTextSegway("LevelTest77_HackerRoomFlowControlVariantDog3.01.DDDDDD_YOU_DON_T_SEEM_TO_UNDERSTAND".T());
		WaitRealtime(3f);
		DisplayText("LevelTest77_HackerRoomFlowControlVariantDog3.02.WE_LL_SHOW_YOU_SOMETHING".T(), 2.0f);
		WaitRealtime(3f);

		// Przekolejkowanie czarka
		BlockPlayerActions();
		// The hacker lighting stays on for all 33 camera steps and is swapped back to the dog set
		// only after the last click.
		Interpolator("StaticPunch");
		Deactivate(directionalLightsDog);
		Activate(directionalLightsHacker);
		// Each call passes non-null text, so a DisplayText step is queued along with the camera
		// swap and the click wait.
		ClickThroughPhaseCzarek(CameraDog01, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog02, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog03, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog04, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog05, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog06, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog07, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog08, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog09, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog10, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog11, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog12, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog13, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog14, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog15, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog16, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog17, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog18, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog19, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog20, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog21, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog22, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog23, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog24, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog25, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog26, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog27, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog28, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog29, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog30, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog31, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog32, "", 2000f);
		ClickThroughPhaseCzarek(CameraDog33, "", 2000f);
		Deactivate(directionalLightsHacker);
		Activate(directionalLightsDog);
		BlockPlayerActions(false);

		// The player is teleported, the enemies are spawned and the standard camera replaces the
		// last click-through camera, all before the view is locked on the enemies.
		ExecuteFunction(() => flow.TeleportPlayer(TeleportToDog));
		SpawnEnemy(DogEnemies);
		ExecuteFunction(() => flow.ReturnToStandardCamera());

		BlockPlayerActions(false);
		// Actions stay free for half a second with the view locked on the enemies; they are then
		// blocked again and not released later in this sequence.
		ExecuteFunction(() => flow.LockPlayerLookAt(DogLookAtEnemies));
		WaitRealtime(0.5f);
		BlockPlayerActions();
		WaitRealtime(2.0f);
		DisplayText("LevelTest77_HackerRoomFlowControlVariantDog3.03.DDDD_YOUR_TIME_IS_OVER".T(), 0.4f);
		WaitRealtime(3f);
		ExecuteFunction(() => flow.ReleasePlayerLookAt());
		WaitRealtime(1f);
		ExecuteFunction(() => flow.EnemiesDisappearEffect());
		Interpolator("FadeToBlack");
		WaitRealtime(2f);

		ImplementedAction(flow.LoadNextLevelWithTunnels);
	}
	
	/// <summary>
	/// Swaps the view to cam when it is given and shows text when it is non-null, then adds a step
	/// that waits on flow.ClickToContinue. A null cam or text skips only that part, so a call with
	/// both null is a plain click wait.
	/// </summary>
	void ClickThroughPhaseCzarek(Camera cam, string text, float textdelay = 0.0f)
	{
		if (cam != null)
		{
			ExecuteFunction(() => flow.ReplaceStandardCamera(cam));
		}

		if (text != null)
		{
			DisplayText(text, textdelay);
		}

		ImplementedAction(() => flow.ClickToContinue());
	}
}
