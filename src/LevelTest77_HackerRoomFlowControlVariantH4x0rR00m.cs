/*
 * Scripts the hacker-room level as a chain of queued steps. After a teleport and an intro chat, it
 * waits for trigger volumes in turn. The first trigger swaps the view to a security camera for a
 * short phase; the later ones add static, raise the light and close off the room. Disconnect
 * messages then loop until HackerEnemyBody has been stunned. After that, actions are blocked, the
 * death ending effect plays and the next level loads. HackerFlowControl callbacks mark each stage.
 */
using UnityEngine;
using NodeCanvas;
using Utilities.CameraEffects;

public class LevelTest77_HackerRoomFlowControlVariantH4x0rR00m : LevelTimeline
{
	#region INSPECTOR

	public GameObject DirLightsHacker;
	public GameObject DirLightsDog;
	public GameObject HackerTextTriggers;

	public GameObject TeleportToHacker;
	public GameObject LookAtOrigins3;
	public GameObject PlaneSamolotHacker;
	public GameObject NoEscapeCube;

	public GameObject SecurityCamera;
	public HackerCameraObjectTransformer SecurityCameraTransformer;

	public GameObject TriggerMonitor;
	public GameObject TriggerSecurityCamOff;
	public GameObject TriggerPersistentStatic;
	public GameObject TriggerPokojHackera;
	public GameObject TriggerIntensifyLight;

	public GameObject TriggerRoomView1;
	public GameObject TriggerRoomView2;
	public GameObject TriggerRoomView3;

	public HackerFlowControl hackerFlow;

	public Light HackerDirectionalLight;
	public BriraroAiBody HackerEnemyBody;

	#endregion

	void Start()
	{
		Init();

		// Overwrites any inspector value of hackerFlow with the component on this GameObject.
		hackerFlow = GetComponent<HackerFlowControl>();
		
		WaitForLevelLoad();
		Activate(DirLightsHacker);
		Deactivate(DirLightsDog);
		Activate(HackerTextTriggers);
		TeleportPlayer(TeleportToHacker);
		WaitRealtime(0.1f);

		ChatIntro("LevelTest77_HackerRoomFlowControlVariantH4x0rR00m.01.YOU_DIDN_T_KEEP_YOUR_WORD".T());
		
		ExecuteFunction(() => flow.AudioFadeInSubmasterChannel(0.5f));
		Interpolator("HotswitchRealtime");// Efekt werejstukacji do pomieszczenia za krata
		Interpolator("HotswitchRealtime");
		MakePlayerLookAt(LookAtOrigins3);
		WaitRealtime(1f);
		DisplayText("LevelTest77_HackerRoomFlowControlVariantH4x0rR00m.01.PAY_YOURSELF_A_VISIT".T(), 3f);
		WaitRealtime(0.5f);
		
		WaitUntilPlayerEntersTrigger(TriggerMonitor);
		Interpolator("StaticPunch"); 
		
		WaitRealtime(0.25f);
		ExecuteFunction(hackerFlow.OnSecurityCameraStart);

		Interpolator("PersistentPulsowanie");
		
		Activate(SecurityCamera);
		ExecuteFunction(() => 
		{
			CameraManager.Instance.SetCamera(SecurityCamera.GetComponent<Camera>(), true);
			CameraManager.Instance.PrepareFakePlayersCamera();
			Crosshair2D.Instance.SetEnabled(false);
		});

		// Declared null here and assigned only when the phase starts, so the end condition reads
		// the checker added in OnStart.
		LevelTimelineTriggerChecker triggerChecker = null;
		
		// The phase ends on whichever comes first: the player entering TriggerSecurityCamOff,
		// progress reaching 1 after the 3.6 duration, or UpdateSecurityCamera returning Success.
		// Because || short-circuits, UpdateSecurityCamera is called only while the first two are
		// false.
		var securityCamPhase = NewPhase();
		securityCamPhase
			.Name("UpdatingCam")
			.SetDuration(3.6f)
			.OnStart(() => 
			{
				triggerChecker = TriggerSecurityCamOff.AddComponent<LevelTimelineTriggerChecker>();
				triggerChecker.WatchedTag = "Player";
			})
			.EndCondition(() => 
				triggerChecker.ObjectHasEntered
				|| securityCamPhase.GetProgress() >= 1f 
				|| SecurityCameraTransformer.UpdateSecurityCamera(5f) == Status.Success
			);

		Interpolator("StaticPunch");
		// Undoes the camera setup from before the phase: the standard camera and crosshair come
		// back, then the pulsing effect is stopped and reset.
		Deactivate(SecurityCamera);
		ExecuteFunction(() => 
		{
			CameraManager.Instance.ReturnToStandardCamera();
			Crosshair2D.Instance.SetEnabled(true);
		});

		ExecuteFunction(() => 
		{
			CameraEffectsManager.Instance["PersistentPulsowanie"].Stop();
			CameraEffectsManager.Instance["PersistentPulsowanie"].Reset();
			hackerFlow.OnSecurityCameraEnd();
		});

		WaitUntilPlayerEntersTrigger(TriggerPersistentStatic);
		Interpolator("PersistentStatic");
		
		WaitUntilPlayerEntersTrigger(TriggerIntensifyLight);
		
		ExecuteFunction(() => HackerDirectionalLight.intensity = 15f);
		
		WaitUntilPlayerEntersTrigger(TriggerPokojHackera);
		Activate(PlaneSamolotHacker);
		Activate(NoEscapeCube);
		
		ExecuteFunction(hackerFlow.OnDisconnectYourself);

		Interpolator("StaticPunch");
		WaitRealtime(0.30f);
		DisplayText("LevelTest77_HackerRoomFlowControlVariantH4x0rR00m.03.DISCONNECT".T(), 1f);
		
		WaitRealtime(0.1f);
		// The loop is switched on just before the phase that waits for HasEverBeenStunned and
		// switched off right after it.
		ExecuteFunction(() => hackerFlow.LoopDisconnectMessages(true));
		NewPhase().EndCondition(() => HackerEnemyBody.HasEverBeenStunned);
		ExecuteFunction(() => hackerFlow.LoopDisconnectMessages(false));

		BlockPlayerActions();
		
		ExecuteFunction(hackerFlow.OnHittingYourself);
		
		Interpolator("PlayerDeathBetaEnding");
		ExecuteFunction(() => 
		{
			flow.TurnCrosshairOff();
			Crosshair2D.Instance.DisableHard();
		});

		WaitRealtime(2f);
		WaitRealtime(7f); // to match old timing

		StopAndResetInterpolator("FadeToBlack");
		ExecuteFunction(() => flow.LoadNextLevelWithTunnelsWithoutScramble());
	}
}
