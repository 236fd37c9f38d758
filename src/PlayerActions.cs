/*
 * Drives the player character each frame: it reads controller and keyboard input, fires and throws
 * the held weapon, runs the hold-to-restart check, and steers the camera toward a locked look
 * target. It also holds the death sequence, the hotswitch that moves the player into an enemy or
 * object, several teleport helpers and the console toggles for god, drunk and ultra modes. Most
 * work goes through shared singletons such as HandManager, TimeControl, CameraEffectsManager and
 * DelayedInvokeMarshal. The static duration field sets the timing of the teleport tweens and of
 * every delayed step that Possess and PossessObject queue, so each of those methods writes it
 * before it starts.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.Utilities;
using InControl;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.AI;
using Utilities.CameraEffects;



[SHConsoleCommand(Object = "Instance")]
public class PlayerActions : PlayerActionsBase
{
	/// <summary>
	/// Filled from the crosshair ray on each Attack call just before it is passed to the weapon.
	/// </summary>
	private Ray firingRay;
	
	/// <summary>
	/// Casts the base-class singleton with "as", so this is null whenever the base Instance is not
	/// a PlayerActions.
	/// </summary>
	public static PlayerActions Instance { get { return PlayerActionsBase.Instance as PlayerActions; } }
	/// <summary>
	/// restrict restarting
	/// </summary>
	public bool allowPlayerRestart = true;


	/// <summary>
	/// Seconds used by Teleport's tweens and by the delays that Possess and PossessObject queue.
	/// Possess sets it to 0.5 and PossessObject sets it to 1.5, and the value stays until the next
	/// call.
	/// </summary>
	public static float duration = 0.5f;


	InstantTimeShifter triggerPulledTimeShifter;
	/// <summary>
	/// Update sets its modifier to 0.2 on every frame while the player is Dying.
	/// </summary>
	SmoothInstantTimeShifter deathTimeShifter;

	public AudioClip deathSound;

	public PlayerLookData ObjectInFrontOfPlayer;


	public LayerMask LookLayers;
	public ExactCyllinderCollisionChecker checker;



	/// <summary>
	/// Static, so one locked target is shared by every instance. Update turns the camera toward it
	/// each frame until ReleaseLookAt clears it.
	/// </summary>
	public static Transform lookTarget;
	/// <summary>
	/// When set, this position wins over lookTarget because Update assigns it last.
	/// </summary>
	Vector3? lookLockPosition;

	public override void Init()
	{
		

		// The time shifters and the death clip are created here, so Init has to run before Update
		// or Kill use them.
		triggerPulledTimeShifter = TimeControl.GetNewAsymmetricSmoothLinearInstantTimeShifter(0.05f, 1);
		deathTimeShifter = TimeControl.GetNewSmoothInstantTimeShifter(0f);
		deathSound = AudioManager.AudioClips["Sounds/Source/player_death"];

		state = PlayerState.None;
		lastFrameAttackWasPressed = false;



		// When an object with this exact name exists, WydmuszkaMode makes Update return at once
		// and makes Start turn off antialiasing.
		var segwayOmni = GameObject.Find("_SegwayOmni");

		if (segwayOmni != null)
		{
			WydmuszkaMode = true;
		}





		customCollider = GetComponentInChildren<CustomCollider>();
		customCollider.OnCollision += (hitBody) =>
		{
			// Passes Kill a point 5 units back along the hit body's direction of travel. A body at
			// (0,1,10) moving along +z gives (0,1,5). The hit body needs a Rigidbody, and with
			// zero velocity the point is the body's own position.
			Kill(hitBody.transform.position - hitBody.GetComponent<Rigidbody>().velocity.normalized * 5f);
		};
	}


	private GameObject[] allGameObjects;


	float lookingSpeed = 0;

	float zoomLevel = 0;


	/// <summary>
	/// Update counts this down first (2 to 1 to 0), so CheckRestarting runs only from the third
	/// frame on.
	/// </summary>
	private int restartDelayCounter = 2;


	public LayerMask teleportLayers;
	/// <summary>
	/// Makes the active gameplay modifiers show once, on the first Update that gets past the
	/// WydmuszkaMode check.
	/// </summary>
	private bool showModsOnlyOnce;

	/// <summary>
	/// Static caches filled by GameObject.Find on first use in SwitchPositionsWithEnemy and kept
	/// afterwards.
	/// </summary>
	private static GameObject enemy;
	private static GameObject enemyx;
	public GameObject EnemyPrefab;





	void Start()
	{
		LaughsInTheFaceOfDeath = MainDebug.defaultGodmode;

		if (WydmuszkaMode)
		{
			Antialiasing antialiasing = FindObjectOfType<Antialiasing>();
			antialiasing.enabled = false;
		}

	}

	private float restartPressTimer;
	private bool restartButtonPressed;
	/// <summary>
	/// Seconds Action4 must be held before a restart while the player is still alive.
	/// </summary>
	private float restartButtonPressTimeRequired = 0.65f;
	/// <summary>
	/// Set only while Action4 is up, so Action4 has to be released once before a hold can start
	/// counting.
	/// </summary>
	private bool readyForRestart;
	private AnimationState deathAnimState;
	private AudioSource playerDyingFadeOut;


	/// <summary>
	/// The order of steps matters. Restart and cursor handling run even while paused. The forced
	/// look runs before the BlockPlayerActions check, so a locked look keeps steering the camera
	/// even when actions are blocked. The death-state checks come before any attack input is read.
	/// </summary>
	void Update()
	{
		if (WydmuszkaMode)
		{
			return;
		}

		if (!showModsOnlyOnce)
		{
			GameplayModifiers.Instance.ShowActiveMods();
			showModsOnlyOnce = true;
		}




		if (restartDelayCounter <= 0)
		{
			CheckRestarting();
		}else{
			restartDelayCounter--;
		}




		// Relocks and hides the cursor on a right-bumper press, but not once the player is Dead.
		if (Cursor.lockState != CursorLockMode.Locked 
			&& InputManager.ActiveDevice.RightBumper.IsPressed
			&& state != PlayerState.Dead)
		{
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
		}


		if (Pause.PAUSED)
		{
			return;
		}

		// The camera is moved toward a point straight ahead at the target's distance, nudged
		// toward the target, and never snaps.
		if(lookTarget != null || lookLockPosition != null)
		{
			Vector3 target = Vector3.zero;
			if (lookTarget != null)
			{
				target = lookTarget.position;
			}
			if (lookLockPosition != null)
			{
				target = (Vector3)lookLockPosition;
			}

			// The point along the camera's forward line at the same distance as the target, so
			// collidePoint below is the sideways gap still to close.
			var cameraTarget = transform.position + CameraManager.Instance.StandardCameraTransform.forward * Vector3.Distance(target, transform.position);

			var finalTarget = cameraTarget;

			var collidePoint = target - cameraTarget;


			var stickDirection = Camera.main.gameObject.transform.TransformDirection(new Vector3(InputManager.ActiveDevice.RightStick.X, InputManager.ActiveDevice.RightStick.Y, 0));


			// Near 1 when the right stick pushes toward the target and near -1 when it pushes
			// away.
			var dotVal = Vector3.Dot(stickDirection, collidePoint.normalized);

			var angleToCross = Vector3.Angle(Camera.main.gameObject.transform.forward, (target - transform.position));


			// The angle left to turn, scaled so 90 degrees gives 1. Pushing the stick away raises
			// the rumble. With 45 degrees and a dot of 0.3 this gives 0.5 - 0.3 = 0.2, the clamp
			// keeps 0.2, and after subtracting 0.1 the motors get 0.05 and 0.1. The end result
			// always falls between 0 and 1.
			var rumbleStrength = angleToCross / 90f;
			rumbleStrength = rumbleStrength + (dotVal * -1f);

			rumbleStrength = Mathf.Clamp(rumbleStrength, 0.1f, 1.1f);

			rumbleStrength = rumbleStrength - 0.1f;

			InputManager.ActiveDevice.Vibrate(rumbleStrength/2, rumbleStrength);

			lookingSpeed = angleToCross;


			// The step grows with the remaining angle, so the turn is fast when far off and slows
			// near the target. It uses unscaled time, so slow motion does not slow it. At 30
			// degrees and 0.02 s the offset is 0.6 times ForcedLookSpeed.
			finalTarget = finalTarget + collidePoint.normalized * lookingSpeed * Time.unscaledDeltaTime * ForcedLookSpeed;

			PlayerLookater.GetInstance().LookAtMePlayer(finalTarget);

		}

		if (BlockPlayerActions)
		{
			return;
		}



		// With this modifier on, time is held at 0.03, or at 0.4 while LeftShift is down, for as
		// long as the player can act.
		if (GameplayModifiers.Instance.PlayablePause)
		{
			if (CanPerformActions())
			{
				if (Input.GetKey(KeyCode.LeftShift))
				{
					TimeControl.forcedTimeScale = 0.4f;
				}
				else
				{
					TimeControl.forcedTimeScale = 0.03f;
				}
			}
		}


	

		
		if (state == PlayerState.Dying)
		{
			deathTimeShifter.CurrentTimeModifier = 0.2f;

			// While dying, holding the bumper or Action1 skips the rest of Update. Without them,
			// control falls through to the attack input below.
			if (InputManager.ActiveDevice.RightBumper.IsPressed || InputManager.ActiveDevice.Action1.IsPressed)
			{
				return;
			}
		}
		else
		{

			if (state == PlayerState.Dead)
			{
				return;
			}


			if (state == PlayerState.FadeOut)
			{
				return;
			}
		}



		
		// Any one of the bumper, a trigger past half travel, or Action1 counts as held. Attack
		// then applies CanAttack, including the reclick rule that reads lastFrameAttackWasPressed
		// from the frame before.
		if ((InputManager.ActiveDevice.RightBumper.IsPressed ||
			InputManager.ActiveDevice.RightTrigger.Value > 0.5f ||
			InputManager.ActiveDevice.Action1.IsPressed)
			&& CanPlayerAttack)
		{
			Attack();
			
			
			// The extra time shifter is created only on the first pressed frame. Holding the
			// button does not stack more shifters.
			if (!lastFrameAttackWasPressed)
			{

				TimeControl.GetNewSimplifiedTimeShifter(0.05f, 0.2f);
			}
			
			lastFrameAttackWasPressed = true;
		}
		else
		{
			// TriggerRealased is called once, on the frame the press ends, and only if a weapon is
			// still in hand.
			if (lastFrameAttackWasPressed && HandManager.THIS.weapon != null)
			{
				HandManager.THIS.weapon.TriggerRealased();
			}
			lastFrameAttackWasPressed = false;
		}

		
		if (InputManager.ActiveDevice.Action2.WasPressed)
		{
			if (CanPlayerAttack)
			{
				PlayerController.Instance.BreakSlomoJump();
				
				
				if (CanThrow())
				{
					HandManager.THIS.Throw();
					AnalProbe.ActionListBuilder.Append("T");
				}
			
				// On anything other than keyboard and mouse, Action2 also attacks when the
				// takedown weapon is held and the crosshair shows the hand type.
				if (
					(InputManager.ActiveDevice.Name != "Keyboard/Mouse") &&
					HandManager.THIS.weapon.GetType() == typeof(TakedownWeapon) &&
					Crosshair2D.Instance.GetCurrentType() == CrosshairType.Hand)
				{
					Attack();
				}

			}
		}
	}



	/// <summary>
	/// Keeps a hold timer across frames. While the player is alive, Action4 (or Select) must be
	/// held past restartButtonPressTimeRequired in unscaled time, which is about 40 frames at 60
	/// fps. After a win or a death, one press is enough.
	/// </summary>
	private void CheckRestarting()
	{
		bool shouldRestart = false;
		var canShowRestartingMessage = true;
		// In these end states no hold prompt is shown and the press restarts at once.
		if (state == PlayerState.LevelWin ||
			state == PlayerState.FadeOut ||
			state == PlayerState.Dead ||
			state == PlayerState.Dying)
		{
			canShowRestartingMessage = false;
		}

		if (!InputManager.ActiveDevice.Action4.IsPressed)
		{
			readyForRestart = true;
		}

		if (InputManager.ActiveDevice.Action4.IsPressed
			|| InputManager.ActiveDevice.GetControl(InputControlType.Select))
		{
			// While the SHGUI background is active, the hold is ignored and the timer is reset in
			// the else branch.
			if (!SHGUI.Instance.Background.IsActive() && allowPlayerRestart && readyForRestart)
			{
				if (!canShowRestartingMessage)
				{
					shouldRestart = true;
				}

				restartPressTimer += Time.unscaledDeltaTime;
				if (!restartButtonPressed)
				{
					if (canShowRestartingMessage)
					{
						TextManager.THIS.ClearOnlyMainText();
						// The prompt is shown only on the first frame of a hold and lasts 1.5
						// times the hold time (0.975 s), so it stays up past the moment the
						// restart fires.
						TextManager.DisplayQuick("PlayerActions.01.V_HOLD_TO_RESTART".T(), (restartButtonPressTimeRequired * 1.5f));
					}
				}
				if (restartPressTimer > restartButtonPressTimeRequired)
				{
					shouldRestart = true;
				}

				restartButtonPressed = true;
			}
			else
			{
				// Both release branches clear the prompt and turn the crosshair back on only when
				// a hold was in progress, then reset the timer.
				if (restartButtonPressed)
				{
					TextManager.THIS.ClearOnlyMainText();
					if (Crosshair2D.Instance != null)
					{
						Crosshair2D.Instance.SetEnabled(true);
					}
				}
				restartButtonPressed = false;
				restartPressTimer = 0;
			}
		}
		else
		{
			if (restartButtonPressed)
			{
				TextManager.THIS.ClearOnlyMainText();
				if (Crosshair2D.Instance != null)
				{
					Crosshair2D.Instance.SetEnabled(true);
				}
			}
			restartButtonPressed = false;
			restartPressTimer = 0;
		}



		if (shouldRestart)
		{
			// With restarts banned, a camera punch plays instead and the timer goes back to zero,
			// so a full new hold is needed for the next try.
			if (GameplayModifiers.Instance.noRestarts)
			{
				CameraEffectsManager.Instance["StaticPunch"].Play();
				restartPressTimer = 0f;
			}
			else
			{
				LevelSetup.RestartLevel();
				// Cleared so that later frames cannot call RestartLevel again.
				allowPlayerRestart = false;
				// Holding LeftShift while restarting also resets the level play count.
				if (Input.GetKey(KeyCode.LeftShift))
				{
					LevelSetup.LevelResetPlaycount();
				}
			}

		}
	}

	void LateUpdate()
	{
	}

	/// <summary>
	/// Console command that kills the player as if hit from 2 units in front of the current camera.
	/// </summary>
	[SHConsoleCommand(Alias = "sudoku", Autokill=true)]
	public void InstantKill()
	{
		Kill(CameraManager.Instance.CurrentCameraTransform.position + (CameraManager.Instance.CurrentCameraTransform.forward * 2f));
	}



	/// <summary>
	/// Returns early under god mode, under immortality unless hardKill, under ULTRA, or once
	/// actions are no longer allowed. Otherwise it starts the death sequence: camera effects, a
	/// forced look toward the killer, slowed time, the death camera animation, turned-off movement
	/// and look, the death sound, fading music and, if analytics are on, a report of the attempt.
	/// </summary>
	public override void Kill(Vector3 killerObjectPosition, bool switchToBlack = false, bool hardKill = false, bool forced = false)
	{
		if (LaughsInTheFaceOfDeath)
		{
			return;
		}
		if (Immortality && !hardKill)
		{
			return;
		}
		if (ULTRA)
		{
			return;
		}

		if (!CanPerformActions())
		{
			return;
		}


		
		// Guards against a second death sequence. Together with setting LaughsInTheFaceOfDeath
		// below, this makes every later Kill call return at the first check.
		if (!IsDead())
		{
			CommentaryManager.RegisterAction(CommentedAction.playerDied);

			Crosshair2D.Instance.TurnOffRenderers();
			Crosshair2D.Instance.CrosshairCamera.enabled = false;
			
			TextManager.THIS.ShowSubtitle(string.Empty);
			

			// A forced interpolator index picks "PlayerDeath" plus that number. Otherwise
			// Random.Range(0, 3) picks 0, 1 or 2, since the integer upper bound is exclusive.
			if (ForceDeathInterpolator != -1)
			{
				CameraEffectsManager.Instance["PlayerDeath" + ForceDeathInterpolator].Play();
			}
			else
			{
				switch (UnityEngine.Random.Range(0, 3))
				{
				case 0:
					CameraEffectsManager.Instance["PlayerDeath0"].Play();
					break;

				case 1:
					CameraEffectsManager.Instance["PlayerDeath1"].Play();
					break;

				case 2:
					CameraEffectsManager.Instance["PlayerDeath2"].Play();
					break;

				default:
					CameraEffectsManager.Instance["PlayerDeath0"].Play();
					break;
				}
			}

			if (switchToBlack)
			{
				CameraEffectsManager.Instance["SwitchToBlack"].Play();
			}
			

			// Turns the view toward the killer over 1 second, with the position given by the
			// caller.
			PlayerLookater.GetInstance().LookAtMeTweened(killerObjectPosition, 1f);


			LaughsInTheFaceOfDeath = true;

			TimeControl.forcedTimeScale = 0.2f;


			state = PlayerState.Dying;


			HandManager.THIS.weapon.LaunchHideWeaponAnimationHackHackHack();



			// The idle clip is slowed to a tenth of its speed and held. The death clip plays once,
			// additively at 0.75 weight, on layer 10, so both clips are played together.
			Animation camAnimation = CameraManager.Instance.CameraAnimation;
			deathAnimState = camAnimation["PlayerCameraDeath"];
			AnimationState curCamAnimationState = camAnimation["PlayerCameraIdle"];
			curCamAnimationState.wrapMode = WrapMode.ClampForever;
			curCamAnimationState.normalizedSpeed = 0.10f;
			deathAnimState.layer = 10;
			deathAnimState.enabled = true;
			deathAnimState.blendMode = AnimationBlendMode.Additive;
			deathAnimState.weight = 0.75f;
			deathAnimState.wrapMode = WrapMode.Once;
			camAnimation.Play("PlayerCameraIdle");
			camAnimation.Play("PlayerCameraDeath");


			// The controller is stopped and turned off, and every CameraLook under the player is
			// turned off, so no input can move the body or the view during the death.
			gameObject.GetComponent<PlayerController>().Stop();
			gameObject.GetComponent<PlayerController>().enabled = false;

			CameraLook[] cameraLook = gameObject.GetComponentsInChildren<CameraLook>();
			foreach (CameraLook look in cameraLook)
			{
				look.enabled = false;
			}


			var randomDeathSound = UnityEngine.Random.Range(0, 5);


			if (TeleportPower.Instance != null)
			{
				TeleportPower.Instance.OverlayApp.Kill();
			}

			if (allowPlayerRestart)
			{
				TextManager.THIS.ShowSubtitle("SUBTITLE_INSTARESTART_INPUT");
			}



			GlowHitter.HitDieHard();


			playerDyingFadeOut = AudioManager.Instance.PlayClip(deathSound, null, 0.7f, AudioManager.Instance.mixerInterfaceSFX, 128, false, false, true, true);


			// The 3.8 s fade on the death sound is added only when a death interpolator is forced.
			if (ForceDeathInterpolator != -1)
			{
				playerDyingFadeOut.gameObject.AddComponent<AudioFadeOut>().fadeoutTime = 3.8f;
			}


			// Music objects are found by name, not through the audio manager's state.
			FindAndDestroyAllMusic();



			// FinishedBefore is true when the save's highest finished level comes later in the
			// level order than this one. With the highest at index 5 and this level at 3 it is
			// true, and on the same level it is false.
			if (MainDebug.AnalyticsActive)
			{
				AnalProbe.CurrentPlaythrough.X = transform.position.x;
				AnalProbe.CurrentPlaythrough.Y = transform.position.y;
				AnalProbe.CurrentPlaythrough.Z = transform.position.z;

				AnalProbe.CurrentPlaythrough.FacingRotation =
					Vector3.Angle(transform.forward, Vector3.forward);

				AnalProbe.CurrentPlaythrough.KillerX = killerObjectPosition.x;
				AnalProbe.CurrentPlaythrough.KillerY = killerObjectPosition.y;
				AnalProbe.CurrentPlaythrough.KillerZ = killerObjectPosition.z;

				AnalProbe.CurrentPlaythrough.AttemptGametime = Time.time - LevelSetup.GameTimeStartTime;
				AnalProbe.CurrentPlaythrough.AttemptRealtime = Time.realtimeSinceStartup - LevelSetup.RealTimeStartTime;
				AnalProbe.CurrentPlaythrough.AttemptSuccessful = false;

				var myLevelIndex = LevelSetup.GetLevelIndexByID(LevelSetup.CurrentLevelInfo.ID);

				var highestFinishedLevelName = (string)SaveManager.Instance.GetValue("highestfinishedLevel", string.Empty);

				var highestFinishedLevelIndex = LevelSetup.GetLevelIndexByLevelName(highestFinishedLevelName);

				AnalProbe.CurrentPlaythrough.FinishedBefore = highestFinishedLevelIndex > myLevelIndex;

				AnalProbe.PushProbeAsync(AnalProbe.CurrentPlaythrough);

			}
		}
	}

	/// <summary>
	/// Sets the death and idle states up the same way Kill does, then stops every clip on the
	/// camera Animation.
	/// </summary>
	public override void StopDeathCameraAnimation()
    {
		Animation camAnimation = CameraManager.Instance.CameraAnimation;
		deathAnimState = camAnimation["PlayerCameraDeath"];
		AnimationState curCamAnimationState = camAnimation["PlayerCameraIdle"];
		curCamAnimationState.wrapMode = WrapMode.ClampForever;
		curCamAnimationState.normalizedSpeed = 0.10f;
		deathAnimState.layer = 10;
		deathAnimState.enabled = true;
		deathAnimState.blendMode = AnimationBlendMode.Additive;
		deathAnimState.weight = 0.75f;
		deathAnimState.wrapMode = WrapMode.Once;

		camAnimation.Stop();
    }



    /// <summary>
    /// Called when the death camera sequence ends. It restarts the level, or exits to the menu when
    /// restarts are banned. With WinOnDeath set it freezes time instead.
    /// </summary>
    public override void OnCameraDeathComplete()
	{
		state = PlayerState.Dead;

		if (!WinOnDeath)
		{
			if (GameplayModifiers.Instance.noRestarts)
			{
				Pause.Instance.ExitToMenu();
			}
			else
			{
				LevelSetup.RestartLevel();
			}
		}
		else
		{
			TimeControl.forcedTimeScale = 0f;
		}
	}

	public override void OnCameraDeathCompleteEndless()
	{
		state = PlayerState.Dead;
	}

	private static int counter = 0;

	/// <summary>
	/// Swaps the player with the enemy object found under the name "Enemy". Each call flips which
	/// of "Enemy" and "EnemyX" is active, starting with "Enemy" active on even counts. The enemy's
	/// AI, IK and animator are then turned off, and it is left facing the player.
	/// </summary>
	public static void SwitchPositionsWithEnemy()
	{
		//swapping
		if (enemy == null)
		{
			enemy = GameObject.Find("Enemy");
		}
		GameObject player = GameObject.FindWithTag("Player");
		if (enemyx == null)
		{
			enemyx = GameObject.Find("EnemyX");
		}
		if (counter % 2 == 0)
		{
			enemy.SetActive(true);
			enemyx.SetActive(false);
		}else{
			enemy.SetActive(false);
			enemyx.SetActive(true);
		}
		counter++;
			
		var enemyPos = enemy.transform.position;
		var playerPos = player.transform.position;


		// The 1.6 offsets move each one by a head height. With the enemy at y 0 and the player at
		// y 1.6, the player lands at 1.6 and the enemy at 0.
		enemyPos.y = enemyPos.y + 1.6f;
		playerPos.y = playerPos.y - 1.6f;


		var midPoint = (enemyPos + playerPos) / 2f;
		player.transform.position = enemyPos;

		// The NavMeshAgent is turned off before the transform is set directly, so the agent does
		// not drive the enemy's position.
		enemy.GetComponent<NavMeshAgent>().enabled = false;
		enemy.transform.position = playerPos;

		enemy.GetComponent<BriraroAiController>().InstantAimAtTarget(player);

		enemy.GetComponent<BriraroAiController>().enabled = false;

		enemy.GetComponent<BriraroAiController>().Body.GetComponent<RootMotion.FinalIK.FullBodyBipedIK>().enabled = false;
		enemy.GetComponent<BriraroAiController>().Body.GetComponent<BriraroAiAnimator>().enabled = false;

		var lookAtHeight = enemy.transform.position;
		lookAtHeight.y = lookAtHeight.y + 1.6f;
		PlayerLookater.GetInstance().LookAtMePlayer(lookAtHeight);

		enemy.transform.LookAt(player.transform);
	}


	/// <summary>
	/// Moves the player into a non-enemy object. The look is locked on the object, or on its
	/// HotswitchableObject TargetPosition if it has one, and the player teleports there without
	/// rotation. The object's entering callbacks run at once, and the entered callbacks run after
	/// duration (1.5 s).
	/// </summary>
	public static void	PossessObject(GameObject target)
	{
		LevelFlowControl.Instance.LockPlayerLookAt(target.transform);
		if(HandManager.THIS.weapon.GetComponentInChildren<Renderer>() != null)
		{
			HandManager.THIS.weapon.GetComponentInChildren<Renderer>().enabled = false;
		}
		duration = 1.5f;
		var newPlayerPosition = target.transform.position;

		if (target.GetComponent<HotswitchableObject>() != null)
		{
			LevelFlowControl.Instance.LockPlayerLookAt(target.GetComponent<HotswitchableObject>().TargetPosition);

			newPlayerPosition = target.GetComponent<HotswitchableObject>().TargetPosition.position;
		}



		// Teleport reads duration, which was set to 1.5 just above, so the move takes 1.5 s.
		Teleport(newPlayerPosition, Vector3.zero, false);
		CameraEffectsManager.Instance["HotswitchRealtime"].TimeScale = 4f;
		CameraEffectsManager.Instance["HotswitchRealtime"].Play(Utilities.CameraEffects.PlayMode.Reversed);

		TutorialManager.CURRENT.SetPlayerKnowledge("hotswitchObject", true);


		TextManager.THIS.Clear();


		var hotswitchableObjectTarget = target.GetComponent<HotswitchableObject>();
		if (hotswitchableObjectTarget != null)
		{
			hotswitchableObjectTarget.EnteringStarted = true;

			if (hotswitchableObjectTarget.OnEnteringStarted != null)
			{
				hotswitchableObjectTarget.OnEnteringStarted();
			}
		}


		// At 0.925 × 1.5 ≈ 1.39 s, a full-screen SHGUI rect punches in and the blackness camera
		// turns on, just before the final step.
		DelayedInvokeMarshal.Instance.Enqueue(() => {
			SHGUIrect bgAnimator = new SHGUIrect(0, 0, 
				SHGUI.Instance.resolutionX, SHGUI.Instance.resolutionY, '0', '█', 2);
			bgAnimator.PunchIn(1f);
			CameraManager.Instance.BlacknessCamera.enabled = true;
		}, duration * 0.925f);

		DelayedInvokeMarshal.Instance.Enqueue(() =>
		{
			// The final step at 1.5 s cancels every invocation still queued, freezes time and
			// turns the SHGUI background on before the entered callbacks run.
			DelayedInvokeMarshal.Instance.CancelAll();

			SHGUI.Instance.TurnBackgroundOn();
			SHGUI.Instance.KillAll();
			TimeControl.forcedTimeScale = 0;

			if (hotswitchableObjectTarget != null)
			{
				hotswitchableObjectTarget.Entered = true;

				if (hotswitchableObjectTarget.OnEnter != null)
				{
					hotswitchableObjectTarget.OnEnter();
				}
			}

		}, duration * 1f);
	}

	/// <summary>
	/// Hotswitch into an enemy. Controls are locked, time is frozen, the player teleports into the
	/// enemy's head, and the scramble effect plays at 0.75 × duration. At duration, control comes
	/// back, the enemy is moved to the player's old spot, the weapons are swapped, and the enemy is
	/// disabled and then killed. Targets without a BriraroAiController go to PossessObject.
	/// </summary>
	public static void Possess(GameObject targetEnemy = null, bool killEnemy = false, Vector3? lookAtAfterHotswitchForced = null)
	{
		duration = 0.5f;
		Instance.KillsByJumping = false;
		Instance.LaughsInTheFaceOfDeath = true;
		

		// With no target given, the object named "Enemy" is used.
		GameObject enemyObject = targetEnemy ?? GameObject.Find("Enemy");
		BriraroAiController enemy = enemyObject.GetComponent<BriraroAiController>();

		// IsHotswitching stays true for duration (0.5 s) and is then cleared by a queued call.
		TeleportPower.Instance.IsHotswitching = true;

		DelayedInvokeMarshal.Instance.Enqueue(() =>
		{
			TeleportPower.Instance.IsHotswitching = false;
		}, duration);

		// Targets without a BriraroAiController are treated as objects.
		if (enemy == null)
		{
			PossessObject(targetEnemy);
			return;
		}

		PlayerControllerBase.Instance.PlayerControlled = false;
		LevelFlowControl.Instance.BlockPlayerLooking(true);
		PlayerActionsBase.Instance.BlockPlayerActions = true;


		HandManager.THIS.weapon.GetComponentInChildren<Renderer>().enabled = false;
		TextManager.DisplayQuick("PlayerActions.02.S".T(), duration);
		Vector3 enemyPosition = enemyObject.transform.position;
		var player = GameObject.FindWithTag("Player");

		enemyObject.GetComponent<NavMeshAgent>().enabled = false;




		// The enemy later goes to the player's current position lowered by 1.6, which is roughly
		// where the player's feet are.
		Vector3 newEnemyPos = player.transform.position;
		newEnemyPos.y -= 1.6f;
		NavMeshHit hit = new NavMeshHit();
		NavMesh.SamplePosition(newEnemyPos, out hit, 20.0f, -1);



		bool killTheEnemy = true;

		enemy.InstantDetachPickups();

		// Time is frozen here. The queued step at duration sets forcedTimeScale to -1 again.
		TimeControl.forcedTimeScale = 0f;



		// The player's rotation with pitch and roll zeroed (done below), so the moved enemy keeps
		// only the player's yaw.
		Vector3 enemyRotationEuler = player.transform.rotation.eulerAngles;



		// By default the view after the switch points 10 units ahead of the enemy's head. The
		// caller's forced point replaces it.
		Vector3 lookAtAfterHotswitch = (enemy._animator.Head.transform.position + (enemy._animator.Head.transform.forward * 10f));

		if (lookAtAfterHotswitchForced.HasValue)
		{
			lookAtAfterHotswitch = lookAtAfterHotswitchForced.Value;
		}

		// The teleport is a DOTween move on unscaled time, so it still runs while time is frozen.
		// No rotation is passed, because the queued step sets the look instead.
		Teleport(enemy._animator.Head.transform.position, lookAtAfterHotswitch, false);


		enemyRotationEuler.x = 0f;
		enemyRotationEuler.z = 0f;


		if (LevelFlowControl.Instance.OverlayApp != null)
		{
			LevelFlowControl.Instance.OverlayApp.KillInstant();
		}




		DelayedInvokeMarshal.Instance.Enqueue(() => {
			if (enemyObject != null)
			{
				enemy.canPickupWeapons = true;
			}
		}, 0.1f);

		enemy.Body.gameObject.GetComponent<MaterialSwitchEffectManager>().StartSwitchEffect();



		// Possessed
		if (CameraEffectsManager.Instance["HotswitchRealtime"].Time > 0.9f)
		{
			// The hotswitch effect is replayed in reverse at 4× speed only when it has passed 0.9
			// of its time.
			CameraEffectsManager.Instance["HotswitchRealtime"].TimeScale = 4f;
			CameraEffectsManager.Instance["HotswitchRealtime"].Play(Utilities.CameraEffects.PlayMode.Reversed);
		}



		DelayedInvokeMarshal.Instance.Enqueue(() => {
			Instance.TeleportScrambleEffect();
		}, duration * 0.75f);


		DampedCameraFollower.SnapInstant();
		enemy.DisableBrickMode();

		// Main swap at duration. Control flags are restored before the null check on enemyObject,
		// so the player gets control back even if the enemy object was destroyed in the meantime.
		DelayedInvokeMarshal.Instance.Enqueue(() => {
			PlayerControllerBase.Instance.PlayerControlled = true;
			PlayerActionsBase.Instance.BlockPlayerActions = false;
			LevelFlowControl.Instance.BlockPlayerLooking(false);
			Instance.KillsByJumping = true;
			Instance.LaughsInTheFaceOfDeath = false;
			Instance.CanPlayerAttack = true;
			if (enemyObject == null)
			{
				return;
			}
			// The enemy and its body are placed at the saved spot, facing the player's yaw.
			enemyObject.transform.position = newEnemyPos;
			enemyObject.transform.rotation = Quaternion.Euler(enemyRotationEuler);
			enemy.Body.gameObject.transform.position = newEnemyPos;
			enemy.Body.gameObject.transform.rotation = Quaternion.Euler(0f, player.transform.rotation.eulerAngles.y, 0f);
			// The enemy drops its weapon. That pickup, read back just below, is what the player
			// takes at the end of this step.
			enemy.DropWeapon(true, true);
			Pickup defaultWeaponPickup = enemy.GetLastDroppedWeapon();
			enemy.canPickupWeapons = false;
			// The player's old weapon is handed to the enemy. A damaged melee weapon shatters. A
			// gun goes to the matching socket, or to the melee socket if there is none. A pickup
			// without an enemy prefab shatters. With no throwaway at all, the enemy gets its
			// default melee weapon.
			Pickup throwaway = HandManager.THIS.weapon.GetThrowawayGameObject();
			if ((throwaway != null) && ((throwaway).GetComponent<GunPickup>().enemyGunPrefab != null))
			{
				GunPickup gunPickupLogic = throwaway.GetComponent<GunPickup>();
				if (gunPickupLogic.enemyGunPrefab.GetComponent<MeleeWeaponBriraroAiWeapon>() != null)
				{
					var meleeGunPickup = gunPickupLogic as SimpleMeleeWeaponPickup;
					gunPickupLogic.used = false;
					meleeGunPickup.DefaultMeshRenderer.enabled = true;
					gunPickupLogic.AvailablePickupEffectReset();
					throwaway.transform.position = enemy._animator.MeleeWeaponSocket.position;
					throwaway.transform.rotation = enemy._animator.MeleeWeaponSocket.rotation;
					if (meleeGunPickup.IsDamaged)
					{
						meleeGunPickup.Shatter(false);
					}
					else
					{
						enemy.PickupWeapon(gunPickupLogic.enemyGunPrefab, throwaway);
						throwaway.gameObject.SetActive(false);
						Destroy(throwaway);
					}
				}
				else
				{
					var socket = enemy._animator.GetWeaponSocket(
										WeaponSocket.CheckWeaponType(
										gunPickupLogic.enemyGunPrefab.GetComponent<BriraroAiWeapon>()));
					if (socket != null)
					{
						throwaway.transform.position = socket.transform.position;
						throwaway.transform.rotation = socket.transform.rotation;
					}else{
						throwaway.transform.position = enemy._animator.MeleeWeaponSocket.position;
						throwaway.transform.rotation = enemy._animator.MeleeWeaponSocket.rotation;
					}
					enemy.PickupWeapon(gunPickupLogic.enemyGunPrefab, throwaway);
					Destroy(throwaway);
				}
			}
			else
			{
				if (throwaway != null)
				{
					throwaway.transform.position = enemy._animator.MeleeWeaponSocket.position;
					throwaway.transform.rotation = enemy._animator.MeleeWeaponSocket.rotation;
					throwaway.GetComponent<GunPickup>().Shatter(false);
				}else{
					enemy.PickupWeapon(enemy.MeleeWeaponPrefab, null);
				}
			}
			enemy.SetBodyFocusToForward();
			enemy.RefreshAimTarget();


			enemy.animationAimTarget.position = enemy.aimTarget.position;
			enemy.ForceMaxWeaponAlertness();
			enemy.StartLookingAt(player.transform);
			enemy.StopLooking();
			enemy._animator.LookAtIK.ForceInstantLook();
			enemy._animator.Reset();

			enemyObject.GetComponent<NavMeshAgent>().enabled = true;

			enemy.Stun();
			enemy.UpdateBrickGrounding();
			HandManager.THIS.RemoveWeapon();


			// The player picks up the enemy's dropped weapon with its ammo set to 0, and a throw
			// is queued 0.1 s later. With nothing dropped, the player gets the takedown weapon.
			if (defaultWeaponPickup != null)
			{
				GunPickup defaultGunPickupLogic = defaultWeaponPickup.GetComponent<GunPickup>();
				if (defaultGunPickupLogic != null)
				{
					defaultGunPickupLogic.used = false;
					defaultGunPickupLogic.Pickup();
					(defaultGunPickupLogic).gameObject.SetActive(false);
					if (HandManager.THIS.weapon != null && HandManager.THIS.weapon is Gun)
					{
						(HandManager.THIS.weapon as Gun).ammoCount = 0;
					}
					DelayedInvokeMarshal.Instance.Enqueue(HandManager.THIS.Throw, 0.1f);
				}
			}
			else
			{
				HandManager.THIS.GiveTakeDownWeapon();
			}

			Crosshair2D.Instance.SetEnabled(true);
			HandManager.THIS.weapon.InstantWeaponDraw();

			PlayerLookater.GetInstance().LookAtMePlayer(lookAtAfterHotswitch);
			CameraLookTimeControl.ResetRotationAccumulated();

			CameraEffectsManager.Instance["HotSwitchFov"].Play();
			// A value of -1 is written here after the earlier 0. What TimeControl does with it is
			// not shown here.
			TimeControl.forcedTimeScale = -1;
			TeleportPower.Instance.OverlayApp.DrawProgressbar = true;

			enemy.Body.gameObject.GetComponent<MaterialSwitchEffectManager>().StopSwitchEffect();

			TeleportPower.Instance.hotswitchUsedStart.gameObject.AddComponent<AudioFadeOutAndDestroy>();

			AudioManager.Instance.PlayClip(AudioManager.AudioClips["HOTSWITCH_USED_END"],
													null, 1f,
													AudioManager.Instance.mixerInterfaceSFX,
													128, true, false, false, true);

			// Every gun pickup in the scene is made instantly pickable once the switch ends.
			foreach (GunPickup gunPickup in FindObjectsOfType<GunPickup>())
			{
				gunPickup.MakeInstantlyPickable();
			}
		},
		duration);

		// The enemy is disabled and marked as doomed now. It is killed through its body on the
		// next fixed update after 0.75 s when DropHostAfterHotswitch is set, and otherwise
		// directly after duration.
		if (killTheEnemy)
		{
			enemy.enabled = false;
			enemy._agent.enabled = false;
			enemy.DeathInevitable = true;
			if (Instance.DropHostAfterHotswitch)
			{
				DelayedInvokeMarshal.Instance.Enqueue(() =>
				{
					enemy.enemyBody.KillOnNextFixedUpdate();
				},
				0.75f, false);
			}
			else
			{
				DelayedInvokeMarshal.Instance.Enqueue(() =>
				{
					enemy.Kill();
				},
				duration);
			}
		}

		// Bullets the player had fired are retagged as enemy bullets and registered with the
		// custom collider, whose handler from Init calls Kill on contact.
		var objectsInBullets = GameObject.FindGameObjectsWithTag("PlayerBullet");
		for (int i = 0; i < objectsInBullets.Length; ++i)
		{
			objectsInBullets[i].tag = "EnemyBullet";
			PlayerActionsBase.Instance.customCollider.RegisterBody(objectsInBullets[i]);
		}

		// An invisible, fully frozen cube tagged and layered as Player. It is centred between the
		// enemy and the player, turned toward the player and stretched along z to their distance,
		// so it spans the gap for 1 second.
		GameObject fakePlayerCollider = GameObject.CreatePrimitive(PrimitiveType.Cube);
		fakePlayerCollider.tag = "Player";
		fakePlayerCollider.layer = LayerMask.NameToLayer("Player");
		fakePlayerCollider.transform.position = (enemyObject.transform.position + player.transform.position) / 2f;
		Rigidbody rigidbody = fakePlayerCollider.AddComponent<Rigidbody>();
		rigidbody.freezeRotation = true;
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		fakePlayerCollider.GetComponent<Renderer>().enabled = false;
		fakePlayerCollider.transform.LookAt(player.transform.position);
		fakePlayerCollider.transform.localScale = new Vector3(1f, 1f, Vector3.Distance(enemyObject.transform.position, player.transform.position));
		DelayedInvokeMarshal.Instance.Enqueue(() => {
			Destroy(fakePlayerCollider);
		}, 1f);
	}




	/// <summary>
	/// Returns the hotswitch effects, the global shader values and the overlay to zero, and kills
	/// the overlay instantly at maximum fade speed, so the scramble sequence always starts from a
	/// clean state.
	/// </summary>
	private void ResetScrambleEffect()
	{
		CameraEffectsManager.Instance["HotswitchRealtime"].Reset();
		CameraEffectsManager.Instance["Hotswitch"].Reset();

		GlobalShaderValueControl.Instance.GlobalKaszetaX = 0f;
		GlobalShaderValueControl.Instance.GlobalKaszetaY = 0f;

		Shader.SetGlobalFloat("_KaszetaRemovalX", 0f);
		Shader.SetGlobalFloat("_KaszetaRemovalY", 0f);

		if (LevelFlowControl.Instance.OverlayApp != null)
		{
			LevelFlowControl.Instance.OverlayApp.overrideFadeOutSpeed = float.MaxValue;
			LevelFlowControl.Instance.OverlayApp.KillInstant();
			LevelFlowControl.Instance.OverlayApp.DrawProgressbar = false;
			CameraEffectsManager.Instance["HotswitchRealtime"].Reset();
		}
	}

	/// <summary>
	/// Plays the scramble overlay in timed stages read from duration at call time. With 0.5 s, the
	/// fill completes at 0.06 s, the normal overlay and effects return at 0.125 s, and the fill
	/// clears at 0.25 s.
	/// </summary>
	public void TeleportScrambleEffect()
	{
		ResetScrambleEffect();

		CyberspaceFlowControl.PrepareForAsciiOverlay();

		TeleportPower.Instance.OverlayApp.hidden = false;
		TeleportPower.Instance.OverlayApp.Scramble.Fill = 0f;
		TeleportPower.Instance.OverlayApp.IsFilling = true;
		TeleportPower.Instance.OverlayApp.DrawProgressbar = false;
		CameraEffectsManager.Instance["BlackMenuIn"].Play();


		Shader.SetGlobalFloat("_KaszetaRemovalX", 0f);
		Shader.SetGlobalFloat("_KaszetaRemovalY", 0f);

		DelayedInvokeMarshal.Instance.Enqueue(() => {

			TeleportPower.Instance.OverlayApp.Scramble.Fill = 1f;
			TeleportPower.Instance.OverlayApp.IsFilling = false;

		}, duration * 0.12f);


		DelayedInvokeMarshal.Instance.Enqueue(() => {

			CyberspaceFlowControl.PrepareForNormalOverlay();

			CameraEffectsManager.Instance["HotswitchRealtime"].Play();
			CameraEffectsManager.Instance["BlackMenuIn"].Play(Utilities.CameraEffects.PlayMode.Reversed);

			CameraEffectsManager.Instance["TextPunch"].Play();

			TeleportPower.Instance.OverlayApp.IsFilling = false;

		}, duration * 0.25f);

		DelayedInvokeMarshal.Instance.Enqueue(() => {

			TeleportPower.Instance.OverlayApp.Scramble.Fill = 0f;

			Shader.SetGlobalFloat("_KaszetaRemovalX", 55f);
			Shader.SetGlobalFloat("_KaszetaRemovalY", 55f);

		}, duration * 0.5f);
	}




	public void LockLookAtTweened(Transform t, float time = 1f)
	{
		PlayerLookater.GetInstance().LookAtMeTweened(t.position, time);
	}



	/// <summary>
	/// Sets the static target that Update steers toward. A position set through LockLookAtPosition
	/// still takes priority.
	/// </summary>
	public override void LockLookAt(Transform t)
	{
		lookTarget = t;
	}

	/// <summary>
	/// Passing null clears only the position lock and leaves any transform lock in place.
	/// </summary>
	public override void LockLookAtPosition(Vector3? position = null)
	{
		lookLockPosition = position;
	}

	/// <summary>
	/// Clears both locks and stops any look in progress.
	/// </summary>
	public override void ReleaseLookAt()
	{
		lookTarget = null;

		this.lookLockPosition = null;

		PlayerLookater.GetInstance().StopLooking();

	}

	public override void ShakeGlowReaction()
	{
		CameraShaker.Shake(1.0f);
		GlowHitter.HitHard();
	}






	/// <summary>
	/// The glow is a sixth of the shake power, clamped to 0 to 1. A power of 3 gives a glow of 0.5,
	/// and any power of 6 or more gives a full glow.
	/// </summary>
	public override void ShakeGlowReaction(float power)
	{
		CameraShaker.Shake(power);
		GlowHitter.Hit(Mathf.Clamp(power / 6f, 0f, 1f));
	}


	public override void ShakeGlowReaction(float shake, float glow)
	{
		CameraShaker.Shake(shake);
		GlowHitter.Hit(glow);
	}
	
	
	/// <summary>
	/// Falls off linearly with distance. With maxDistance 100 and maxpower 1, a source 25 units
	/// away gives 0.75. Anything past maxDistance goes negative and is raised to minpower. Nothing
	/// is done while the player is dead or dying.
	/// </summary>
	public void ShakeGlowReaction(Vector3 position, float maxDistance = 100f, float minpower = 0f, float maxpower = 1f)
	{
		if (!IsDead())
		{
			float distance;
			distance = (gameObject.transform.position - position).magnitude;

			var reactionPower = ((maxDistance - distance) / maxDistance * maxpower);

			if (reactionPower > maxpower)
			{
				reactionPower = maxpower;
			}
			else if (reactionPower < minpower)
			{
				reactionPower = minpower;
			}

			ShakeGlowReaction(reactionPower);
		}
	}

	public void ForceAttack()
	{
		Attack(true);
	}




	/// <summary>
	/// Breaks any slow-motion jump first, even when the attack itself is refused. A forced call
	/// skips CanAttack but still needs a weapon in hand.
	/// </summary>
	void Attack(bool forced = false)
	{
		PlayerController.Instance.BreakSlomoJump();
		
		if (CanAttack() || forced)
		{
			firingRay = CameraManager.Instance.GetCrosshairRay();
			HandManager.THIS.weapon.Attack(firingRay, attackMask);
		}
	}

	/// <summary>
	/// Unlike IsDead, this does not count the Dying state.
	/// </summary>
	public override bool IsReallyDead()
	{
		return state == PlayerState.Dead || state == PlayerState.FadeOut;
	}
	
	public bool IsDead()
	{
		return state == PlayerState.Dead || state == PlayerState.Dying || state == PlayerState.FadeOut;
	}

	/// <summary>
	/// False while dead, dying, fading out or after a level win. Kill, CanAttack and the playable
	/// pause all depend on it.
	/// </summary>
	public override bool CanPerformActions()
	{
		if (IsDead() || state == PlayerState.LevelWin)
		{
			return false;
		}
		return true;
	}
	

	/// <summary>
	/// True only when CanAttack holds and a weapon is in hand.
	/// </summary>
	public bool CanThrow()
	{
		if (!CanAttack())
		{
			return false;
		}

		if (HandManager.THIS.weapon == null)
		{
			return false;
		}

		return true;

	}
	
	
	public bool CanAttack()
	{
		if (!CanPerformActions())
		{
			return false;
		}
		
		if (HandManager.THIS.weapon == null)
		{
			return false;
		}
		
		// A weapon that needs reclicking fires only on the first frame of a press, because Update
		// sets lastFrameAttackWasPressed after that frame's attack.
		if (HandManager.THIS.weapon.requiresReclick)
		{
			if (lastFrameAttackWasPressed)
			{
				return false;
			}
		}
		
		return true;
	}

	public static void InstantTeleport(Transform target)
	{
		InstantTeleport(target.position, target.rotation);
	}

	/// <summary>
	/// Places the player at once and plays the teleport sound on an unscaled mixer.
	/// </summary>
	public static void InstantTeleport(Vector3 position, Quaternion rotation)
	{
		var player = GameObject.FindWithTag("Player");
		player.transform.position = position;

		player.transform.rotation = rotation;

		// The camera's forward is read after applying the given rotation. The body is then reset
		// to identity, and the look is pointed at that spot, so the view keeps the requested
		// direction.
		var lookAtPos = player.transform.position + CameraManager.Instance.StandardCameraTransform.forward;

		player.transform.rotation = Quaternion.identity;

		PlayerLookater.GetInstance().LookAtMePlayer(lookAtPos);

		AudioManager.Instance.PlayClip(AudioManager.AudioClips["Sounds/Source/R_Teleport_1"], 
			null, 1f,
			AudioManager.Instance.mixerSfxUnscaledEnvironment,
			128, false, false, true, true);

	}

	/// <summary>
	/// Moves the player at once and faces back toward where it came from. The body takes the
	/// yaw-only part of that direction, and the second CameraLook takes its value from the
	/// pitch-only part, so the player needs at least two CameraLook children.
	/// </summary>
	public static void InstantTeleportToPosition(Vector3 position)
	{
		var player = GameObject.FindWithTag("Player");
		var oldPosition = player.transform.position;
		player.transform.position = position;

		Quaternion lookRotation;
		lookRotation = Quaternion.LookRotation((oldPosition - position).normalized);

		Vector3 horizontalRotation = lookRotation.eulerAngles;
		horizontalRotation.y = 0;
		horizontalRotation.z = 0;

		Vector3 verticalRotation = lookRotation.eulerAngles;
		verticalRotation.x = 0;
		verticalRotation.z = 0;

		Quaternion eulerHorizontal = Quaternion.Euler(horizontalRotation);
		Quaternion eulerVertical = Quaternion.Euler(verticalRotation);


		CameraLook[] cameraLook = player.GetComponentsInChildren<CameraLook>();


		player.transform.rotation = eulerVertical;
		cameraLook[1].rotationY = eulerHorizontal.eulerAngles.y;
	}

	/// <summary>
	/// Tweens the player to the position over duration with the given ease. SetUpdate(true) makes
	/// DOTween run on unscaled time. With withRotation, after a duration/8 delay, the body turns to
	/// the yaw of the look direction and the second CameraLook's rotationY tweens to the same yaw
	/// over duration/1.4. With duration 0.5 that is 0.0625 s and about 0.36 s.
	/// </summary>
	public static void Teleport(Vector3 position, Vector3 lookAtPosition, bool withRotation = true, Ease easeType = Ease.InExpo)
	{
		var player = GameObject.FindWithTag("Player");


		NavMeshPath path = new NavMeshPath();
		NavMesh.CalculatePath(player.transform.position, position, -1, path);
		AIEnvironment.Instance.DrawPath(path, Color.red);
		NavMeshHit hit = new NavMeshHit();
		NavMesh.SamplePosition(position, out hit, 10.0f, 1);


		MainDebug.DrawPoint(position, Color.magenta, 0.15f, 2);

		Quaternion lookRotation;
		// The look direction goes from the destination to lookAtPosition. If the two are equal,
		// the direction is zero.
		lookRotation = Quaternion.LookRotation((lookAtPosition - position).normalized);

		Vector3 horizontalRotation = lookRotation.eulerAngles;
		horizontalRotation.y = 0;
		horizontalRotation.z = 0;

		Vector3 verticalRotation = lookRotation.eulerAngles;
		verticalRotation.x = 0;
		verticalRotation.z = 0;

		Quaternion eulerHorizontal = Quaternion.Euler(horizontalRotation);
		Quaternion eulerVertical = Quaternion.Euler(verticalRotation);


		CameraLook[] looks = player.GetComponentsInChildren<CameraLook>();

		player.transform.DOMove(position, duration, false).SetEase(easeType).SetUpdate(true);

		if (withRotation)
		{
			player.transform.DORotateQuaternion(eulerVertical, duration / 1.4f)
								.SetDelay(duration / 8f).SetUpdate(true).SetEase(Ease.OutExpo);

			var y = lookRotation.eulerAngles.y;

			DOTween.To(() => looks[1].rotationY,
					   x => looks[1].rotationY = x,
					   y,
					   duration / 1.4f)
						.SetDelay(duration / 8f)
						.SetUpdate(true)
						.SetEase(Ease.OutExpo);
		}
	}



	/// <summary>
	/// Stops short of the target along the nav path: the last corner before the end, if it lies
	/// within distance of the target, or otherwise a point distance back from the target toward
	/// that corner. With the target at (10,0,0), the corner at (4,0,0) and distance 1.5, this gives
	/// (8.5,0,0). The path needs at least two corners.
	/// </summary>
	public static void TeleportNoRotation(Vector3 position, float distance = 1.5f)
	{
		var player = GameObject.FindWithTag("Player");


		NavMeshPath path = new NavMeshPath();
		NavMesh.CalculatePath(player.transform.position, position, -1, path);
		var clampPoint = path.corners[path.corners.Length - 1];
		var nearEnemyPoint = path.corners[path.corners.Length - 2];


		AIEnvironment.Instance.DrawPath(path, Color.red);

		if (Vector3.Distance(nearEnemyPoint, position) < distance)
		{
			position = nearEnemyPoint;
		}
		else
		{
			position += (nearEnemyPoint - position).normalized * distance;
		}
		var hit = new NavMeshHit();
		NavMesh.SamplePosition(position, out hit, 10.0f, 1);
		// The point is snapped to the nav mesh within 10 units and raised 1.6 to eye height before
		// the 0.2 s move.
		position = hit.position + (1.6f * Vector3.up);


		player.transform.DOMove(position, 0.2f, false).SetEase(Ease.OutExpo).SetUpdate(true);


		// The cube spans from the player's current position, which the tween has not moved yet, to
		// the destination, and is destroyed after 0.15 s.
		GameObject fakePlayerCollider = GameObject.CreatePrimitive(PrimitiveType.Cube);
		fakePlayerCollider.tag = "Player";
		fakePlayerCollider.layer = LayerMask.NameToLayer("Player");
		fakePlayerCollider.transform.position = (position + player.transform.position) / 2f;
		Rigidbody rigidbody = fakePlayerCollider.AddComponent<Rigidbody>();
		rigidbody.freezeRotation = true;
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		fakePlayerCollider.GetComponent<Renderer>().enabled = false;
		fakePlayerCollider.transform.LookAt(player.transform.position);
		fakePlayerCollider.transform.localScale = new Vector3(1f, 1f, Vector3.Distance(position, player.transform.position));
		DelayedInvokeMarshal.Instance.Enqueue(() => {
			Destroy(fakePlayerCollider);
		}, 0.15f);

	}

	/// <summary>
	/// Runs the camera move and then the turn, one after the other, for 7 s in all on unscaled
	/// time.
	/// </summary>
	public static void TeleportCamera(Vector3 position, Vector3 lookAtPos)
	{
		Quaternion lookRotation;
		lookRotation = Quaternion.LookRotation((lookAtPos - position).normalized);


		var sequence = DOTween.Sequence();
		sequence.Append(CameraManager.Instance.StandardCameraTransform.DOMove(position, 3.5f, false).SetEase(Ease.OutExpo).SetUpdate(true));
		sequence.Append(CameraManager.Instance.StandardCameraTransform.DORotateQuaternion(lookRotation, 3.5f).SetEase(Ease.OutExpo).SetUpdate(true));
	}

	/// <summary>
	/// Counts movement input, a held attack, or mouse look of more than 1.5 on either axis in the
	/// last frame.
	/// </summary>
	public override bool HasPlayerMoved()
	{
		return PlayerController.Instance.LastFrameMovement.magnitude > 0 ||
				lastFrameAttackWasPressed ||
				Mathf.Abs(CameraLook.lastFrameXmovement) > 1.5f ||
				Mathf.Abs(CameraLook.lastFrameYmovement) > 1.5f;
	}

	/// <summary>
	/// Fades out over 1 s every GameObject whose name contains "R_Mus_". FindObjectsOfType returns
	/// only active objects, so inactive ones are left alone.
	/// </summary>
	public void FindAndDestroyAllMusic()
	{
		allGameObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		for (int i = 0; i < allGameObjects.Length; i++)
		{
			if (allGameObjects[i].name.Contains("R_Mus_"))
			{
				AudioManager.Instance.FadeoutAndDestroy(allGameObjects[i], 1f);
			}
		}
	}

	[SHConsoleCommand(Alias = "god")]
	public override void GodMode(bool active)
	{
		GodMode(active, false);
	}			

	/// <summary>
	/// Called directly, it is silent by default. The console alias goes through the one-argument
	/// overload, which shows the on or off text for 0.4 s.
	/// </summary>
	public override void GodMode(bool active, bool silent = true)
	{
		LaughsInTheFaceOfDeath = active;
		if (!silent)
		{
			TextManager.DisplayQuick(active ? "#God;#mode;ON"
											: "#God;#mode;OFF", 0.4f);

		}
	}

	/// <summary>
	/// Turns drunk mode on or off for the movement controller and both camera look axes together.
	/// </summary>
	[SHConsoleCommand(Alias = "drunk")]
	public override void DrunkMode(bool active)
	{
		PlayerControllerBase.Instance.DrunkMode = active;
		CameraLook.CameraLookX.DrunkMode = active;
		CameraLook.CameraLookY.DrunkMode = active;
	}

	/// <summary>
	/// While ULTRA is set, Kill returns without effect, whatever its hardKill argument is.
	/// </summary>
	[SHConsoleCommand(Alias = "ultra")]
    public void Ultra(bool active)
	{
		ULTRA = active;
	}




}
