/*
 * Runs a hold-to-kill power: each frame it reads both VR hands' grip and trigger, picks an enemy
 * per hand, and once the hold reaches deathWaveInterval of unscaled time, explodes that enemy's
 * body. Update drives everything, forcing a slow time scale while any hand is active, then running
 * each hand alone (single-handed) or requiring both hands to share one target, clench fully and
 * stay close (dual-handed). Per-hand target, counters, release flags and use counts live on the
 * two MindDeathWaveComponent instances bound in OnPlayerRegister. The middle sound, distance timer
 * and exploded-body list are shared on the system.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MindDeathWaveSystem : PlayerSystem<MindDeathWaveSystem>
{
	/// <summary>
	/// Checked at the top of every Update; while false no picking, charging or time-scale changes
	/// happen, though exploded bodies still fade out.
	/// </summary>
	public bool isEnabled;

	public CheckPriority enemyPickPriorityType;

	/// <summary>
	/// Selects which branch of Update runs; any other value leaves both hands idle.
	/// </summary>
	public OperationHandling handlingMode = OperationHandling.DualHanded;

	[Tooltip("Time scale value that will be set when at lest one hand uses MDW")]
	public float activationTimeShift = 0.45f;

	[Tooltip("Interval in seconds that you have to hold to kill the enemy by MDW")]
	public float deathWaveInterval = 1.25f;

	public bool doesntApplyOveruse = true;

	public float distanceCheckTimeTreshold = 1f;

	/// <summary>
	/// Shared by both hands: it counts how long the hands have been too far apart in dual mode, and
	/// every ResetDeathWave call clears it.
	/// </summary>
	private float distanceCheckCounter;

	/// <summary>
	/// Remembers that this system wrote forcedTimeScale, so the -1 value is written only once, on
	/// the first frame after no hand is active.
	/// </summary>
	private bool deathWaveShift;

	private int deathWaveUses;

	/// <summary>
	/// True while a dual-handed charge is running; Update's release check and InteruptDeathWave act
	/// only while it is set.
	/// </summary>
	public bool dualDeathWaveActivated;

	[Header("Graphics")]
	public bool highlight;

	public bool renderDeathBand;

	[Header("Single mode")]
	public int maxSingleModeDeathWaveUses = 1;

	[Header("Dual mode")]
	public bool isReady = true;

	private float dualModeDeathWaveCounter;

	/// <summary>
	/// Compared only against the first hand's deathWaveUses, because the dual charge counts its
	/// kills on the first controller.
	/// </summary>
	public int maxDualModeDeathWaveUses = 1;

	/// <summary>
	/// Largest allowed distance between the two hands, in world units, for the dual charge to
	/// advance.
	/// </summary>
	public float maxHandsDistance = 0.5f;

	private MindDeathWaveComponent dualModePickerController;

	/// <summary>
	/// These two flags stop the other hand from running highlight in dual mode;
	/// UpdateTriggersRelease clears both on any grip or trigger release.
	/// </summary>
	private bool firstControllerPicking;

	private bool secondControllerPicking;

	private MindDeathWaveComponent deathWaveControllerFirst;

	private MindDeathWaveComponent deathWaveControllerSecond;

	[Header("Sounds")]
	public float middleSoundIncreaseTime = 2f;

	public float middleSoundFadeTime = 0.25f;

	public float middleSoundMaxVolume = 1f;

	private AudioSource middleMdwSource;

	private AudioSource endMdwSource;

	/// <summary>
	/// Bodies that were exploded or abandoned mid-charge; UpdateDeadEnemies fades their hotswitch
	/// effect out and drops each one once the fade ends.
	/// </summary>
	private readonly List<BriraroAiBody> destroyedBodies = new List<BriraroAiBody>();

	public static void SetActive(bool isActive)
	{
		MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.isEnabled = isActive;
	}

	public static void SetDeathWaveInterval(float interval)
	{
		MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.deathWaveInterval = interval;
	}

	public MindDeathWaveComponent FirstController
	{
		get
		{
			return deathWaveControllerFirst;
		}
	}

	public MindDeathWaveComponent SecondController
	{
		get
		{
			return deathWaveControllerSecond;
		}
	}

	public override void OnPlayerRegister()
	{
		base.OnPlayerRegister();
		// The left controller becomes the first hand and the right one the second; Update
		// dereferences both, so each needs a MindDeathWaveComponent.
		MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.deathWaveControllerFirst = playerAvatar.LeftController.GetComponent<MindDeathWaveComponent>();
		MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.deathWaveControllerSecond = playerAvatar.RightController.GetComponent<MindDeathWaveComponent>();
	}

	public static bool DoesntApplyOveruse
	{
		get
		{
			return MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.doesntApplyOveruse;
		}
	}

	/// <summary>
	/// True when either hand's component has deathWaveActivated set; Update uses it to decide
	/// whether to force the slowed time scale.
	/// </summary>
	public bool AnyDeathWaveActive
	{
		get
		{
			if (deathWaveControllerFirst == null && deathWaveControllerSecond == null)
			{
				return false;
			}
			if (deathWaveControllerFirst.deathWaveActivated)
			{
				return true;
			}
			if (deathWaveControllerSecond.deathWaveActivated)
			{
				return true;
			}
			return false;
		}
	}

	public void Update()
	{
		// The global modifier wins over isEnabled, switching the system off for the rest of the
		// session once it reads true.
		if (VRModifiers.Instance.MindWaveOff)
		{
			isEnabled = false;
		}
		if (isEnabled)
		{
			if (AnyDeathWaveActive)
			{
				TimeControl.forcedTimeScale = activationTimeShift;
				deathWaveShift = true;
			}
			else if (deathWaveShift)
			{
				TimeControl.forcedTimeScale = -1f;
				deathWaveShift = false;
			}
			// The looping middle clip follows the head and gains maxVolume * deltaTime *
			// increaseTime per frame, because the divisor 100/(dt*100) equals 1/dt. With dt 0.02,
			// max 1 and time 2, that is 0.04 per frame, about half a second from 0 to 1.
			if ((bool)middleMdwSource)
			{
				middleMdwSource.transform.position = VrTrackingSystem.Avatar.Head.position;
				if (middleMdwSource.volume < 1f)
				{
					middleMdwSource.volume += middleSoundMaxVolume / (100f / (Time.smoothDeltaTime * 100f)) * middleSoundIncreaseTime;
				}
			}
			// With no AI manager an empty list is used, so highlighting simply loops over nothing.
			List<BriraroAiController> aiList = (!BriraroAiManager.CURRENT) ? new List<BriraroAiController>() : BriraroAiManager.CURRENT.controllers;
			// Each hand is handled independently; a hand that reaches the cap is flagged overused
			// right after its update, so the kill that hits the cap is the last one it makes.
			if (handlingMode == OperationHandling.SingleHanded)
			{
				if (!deathWaveControllerFirst.handController.isOverused)
				{
					UpdateSingleModeDeathWave(deathWaveControllerFirst, aiList);
				}
				if (deathWaveControllerFirst.deathWaveUses >= maxSingleModeDeathWaveUses)
				{
					deathWaveControllerFirst.handController.isOverused = true;
				}
				if (!deathWaveControllerSecond.handController.isOverused)
				{
					UpdateSingleModeDeathWave(deathWaveControllerSecond, aiList);
				}
				if (deathWaveControllerSecond.deathWaveUses >= maxSingleModeDeathWaveUses)
				{
					deathWaveControllerSecond.handController.isOverused = true;
				}
			}
			else if (handlingMode == OperationHandling.DualHanded)
			{
				// Dual mode runs only while neither hand is overused or holding a pickup; grabbing
				// an object with either hand suspends the power.
				if (!deathWaveControllerFirst.handController.isOverused && !deathWaveControllerSecond.handController.isOverused && deathWaveControllerFirst.handController.CurrentPickup == null && deathWaveControllerSecond.handController.CurrentPickup == null)
				{
					isReady = true;
					UpdateDualModeDeathWave(deathWaveControllerFirst, deathWaveControllerSecond, aiList);
				}
				// Reaching the cap locks both hands at once, since dual kills are counted on the
				// first hand only.
				if (deathWaveControllerFirst.deathWaveUses >= maxDualModeDeathWaveUses)
				{
					isReady = false;
					deathWaveControllerFirst.handController.isOverused = true;
					deathWaveControllerSecond.handController.isOverused = true;
				}
				// Release tracking runs even when the dual update was skipped, so released buttons
				// still clear the targets and picking locks.
				UpdateTriggersRelease(deathWaveControllerFirst);
				UpdateTriggersRelease(deathWaveControllerSecond);
				// Ends an active dual charge as soon as any of the four buttons is let go, and
				// ends any state at once if either hand picks something up. It fades and stops the
				// middle sound, then clears both hands' charge and band.
				if ((dualDeathWaveActivated && (deathWaveControllerFirst.gripReleased || deathWaveControllerFirst.triggerReleased || deathWaveControllerSecond.gripReleased || deathWaveControllerSecond.triggerReleased)) || deathWaveControllerFirst.handController.CurrentPickup != null || deathWaveControllerSecond.handController.CurrentPickup != null)
				{
					if ((bool)middleMdwSource)
					{
						middleMdwSource.DOFade(0f, middleSoundFadeTime).OnComplete(delegate
						{
							if ((bool)middleMdwSource)
							{
								middleMdwSource.Stop();
								middleMdwSource = null;
							}
						});
					}
					dualDeathWaveActivated = false;
					ResetDeathWave(deathWaveControllerFirst);
					ResetDeathWave(deathWaveControllerSecond);
					DisableDeathWaveBand(deathWaveControllerFirst);
					DisableDeathWaveBand(deathWaveControllerSecond);
					endMdwSource = null;
				}
			}
		}
		UpdateDeadEnemies();
	}

	/// <summary>
	/// The hands pick in turn. Whichever hand gets a target first takes the highlight lock, and the
	/// other cannot highlight until a release clears the lock. The charge starts only when both
	/// hold a target and all four buttons are fully pressed.
	/// </summary>
	private void UpdateDualModeDeathWave(MindDeathWaveComponent firstController, MindDeathWaveComponent secondController, List<BriraroAiController> aiList)
	{
		bool gripDown = VrInputSystem.GetGripDown(firstController.handController.Controller);
		bool triggerDown = VrInputSystem.GetTriggerDown(firstController.handController.Controller);
		// A new pick is attempted only on a press of a button whose released flag is set and only
		// while the hand has no target, so a held button does not re-pick every frame.
		if (((gripDown && firstController.gripReleased) || (triggerDown && firstController.triggerReleased)) && firstController.currEnemyTarget == null)
		{
			UpdatePickSelection(firstController, aiList);
		}
		if ((bool)firstController.currEnemyTarget && !secondControllerPicking)
		{
			UpdatePickHightlight(firstController, aiList);
			firstControllerPicking = true;
		}
		bool secondGripDown = VrInputSystem.GetGripDown(secondController.handController.Controller);
		bool secondTriggerDown = VrInputSystem.GetTriggerDown(secondController.handController.Controller);
		if (((secondGripDown && secondController.gripReleased) || (secondTriggerDown && secondController.triggerReleased)) && secondController.currEnemyTarget == null)
		{
			UpdatePickSelection(secondController, aiList);
		}
		if ((bool)secondController.currEnemyTarget && !firstControllerPicking)
		{
			UpdatePickHightlight(secondController, aiList);
			secondControllerPicking = true;
		}
		// Copying the second hand's pick onto the first means the second hand's choice wins when
		// both hands have picked. Both hands then share one target, and the instance-id test below
		// compares them.
		if ((bool)firstController.currEnemyTarget && (bool)secondController.currEnemyTarget)
		{
			firstController.currEnemyTarget = secondController.currEnemyTarget;
		}
		// Must run before the charge check: it also rewrites all four released flags from the
		// analog values, and later picks and releases read those flags.
		bool clenched = UpdateGripsClench(firstController, secondController);
		if ((bool)firstController.currEnemyTarget && (bool)secondController.currEnemyTarget && firstController.currEnemyTarget.GetInstanceID() == secondController.currEnemyTarget.GetInstanceID() && clenched)
		{
			isReady = false;
			DualModeDeathWaveOnTarget(firstController, secondController);
		}
	}

	private bool UpdateGripsClench(MindDeathWaveComponent firstController, MindDeathWaveComponent secondController)
	{
		// A button counts as released below 0.99 and as clenched at 0.99 or more, so a
		// half-pressed grip breaks the clench.
		firstController.gripReleased = VrInputSystem.GetGrip(firstController.handController.Controller) < 0.99f;
		firstController.triggerReleased = VrInputSystem.GetTrigger(firstController.handController.Controller) < 0.99f;
		secondController.gripReleased = VrInputSystem.GetGrip(secondController.handController.Controller) < 0.99f;
		secondController.triggerReleased = VrInputSystem.GetTrigger(secondController.handController.Controller) < 0.99f;
		return !firstController.gripReleased && !firstController.triggerReleased && !secondController.gripReleased && !secondController.triggerReleased;
	}

	/// <summary>
	/// Reached only from Update's single-handed branch, so the mode test on the grip press always
	/// passes there. The enemy is charged only while both grip and trigger read down; any other
	/// frame resets the charge and target for this hand.
	/// </summary>
	private void UpdateSingleModeDeathWave(MindDeathWaveComponent deathWaveController, List<BriraroAiController> aiList)
	{
		if (deathWaveController.handController.CurrentPickup != null)
		{
			return;
		}
		if (handlingMode != OperationHandling.DualHanded && VrInputSystem.GetGripDown(deathWaveController.handController.Controller))
		{
			UpdatePickSelection(deathWaveController, aiList);
			UpdatePickHightlight(deathWaveController, aiList);
		}
		if (VrInputSystem.GetGripDown(deathWaveController.handController.Controller) && VrInputSystem.GetTriggerDown(deathWaveController.handController.Controller) && deathWaveController.currEnemyTarget != null)
		{
			UpdateDeathWaveOnTarget(deathWaveController);
		}
		else
		{
			ResetDeathWave(deathWaveController);
		}
		UpdateTriggersRelease(deathWaveController);
		// Once both buttons are released, the ripple effect is turned off on the current and
		// previous target, and both references are dropped.
		if (deathWaveController.triggerReleased && deathWaveController.gripReleased)
		{
			if ((bool)deathWaveController.currEnemyFogOverrider)
			{
				ApplyVertexRippleEffect(deathWaveController.currEnemyFogOverrider, isActive: false, Vector3.zero, 0f, 0f);
				deathWaveController.currEnemyFogOverrider = null;
			}
			if ((bool)deathWaveController.lastEnemyFogOverrider)
			{
				ApplyVertexRippleEffect(deathWaveController.lastEnemyFogOverrider, isActive: false, Vector3.zero, 0f, 0f);
				deathWaveController.lastEnemyFogOverrider = null;
			}
		}
	}

	/// <summary>
	/// Setting the ripple alone is not enough; the forced update pushes the VertexRipple data so
	/// the change shows on the same frame.
	/// </summary>
	private void ApplyVertexRippleEffect(FogOverrider overrider, bool isActive, Vector3 epicenterPosition, float power, float radius)
	{
		overrider.SetVertexRippleEffect(isActive, epicenterPosition, power, radius);
		overrider.ForceUpdate(FogOverriderEffectData.VertexRipple);
	}

	/// <summary>
	/// Saves the old target as lastEnemyTarget before choosing. It replaces the current target only
	/// while both the grip and trigger flags say released, so a hand that is mid-charge keeps its
	/// target. Example: during a single-mode hold, UpdateDeathWaveOnTarget clears both flags, so
	/// the next pick leaves lastEnemyTarget equal to currEnemyTarget and the charge counts.
	/// </summary>
	public BriraroAiController UpdatePickSelection(MindDeathWaveComponent deathWaveController, List<BriraroAiController> aiList)
	{
		BriraroAiController handTargetEnemy = deathWaveController.handController.GetHandTargetEnemy(enemyPickPriorityType);
		deathWaveController.lastEnemyTarget = deathWaveController.currEnemyTarget;
		if (deathWaveController.gripReleased && deathWaveController.triggerReleased)
		{
			deathWaveController.currEnemyTarget = handTargetEnemy;
		}
		return deathWaveController.currEnemyTarget;
	}

	/// <summary>
	/// Fades the hotswitch effect in on the hand's target and out on every other AI in the list. It
	/// looks up each AI's body in its children every frame it runs.
	/// </summary>
	public void UpdatePickHightlight(MindDeathWaveComponent deathWaveController, List<BriraroAiController> aiList)
	{
		if (!highlight)
		{
			return;
		}
		for (int i = 0; i < aiList.Count; i++)
		{
			if ((bool)deathWaveController.currEnemyTarget && deathWaveController.currEnemyTarget.GetInstanceID() == aiList[i].GetInstanceID())
			{
				BriraroAiBody body = aiList[i].GetComponentInChildren<BriraroAiBody>();
				body.AvailableHotswitchEffectFadeIn();
			}
			else
			{
				BriraroAiBody body = aiList[i].GetComponentInChildren<BriraroAiBody>();
				body.AvailableHotswitchEffectFadeOut();
			}
		}
	}

	private void UpdateDeadEnemies()
	{
		// Walks backwards so removing an entry does not skip the next one. Each body is re-enabled
		// just long enough to step its fade-out, then disabled and removed once IsHotswitchOn
		// turns false.
		for (int i = destroyedBodies.Count - 1; i >= 0; i--)
		{
			if (!(destroyedBodies[i] == null) && destroyedBodies[i].IsHotswitchOn)
			{
				destroyedBodies[i].enabled = true;
				destroyedBodies[i].AvailableHotswitchEffectFadeOut();
				if (!destroyedBodies[i].IsHotswitchOn)
				{
					destroyedBodies[i].enabled = false;
					destroyedBodies.Remove(destroyedBodies[i]);
				}
			}
		}
	}

	/// <summary>
	/// Static entry that cancels a running dual charge from elsewhere, mirroring the release branch
	/// in Update. It fades and stops the middle sound, then resets and hides the band on whichever
	/// hands exist. It does nothing unless dualDeathWaveActivated is set.
	/// </summary>
	public static void InteruptDeathWave()
	{
		if ((bool)MonoBehaviourSingleton<MindDeathWaveSystem>.Instance && MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.dualDeathWaveActivated)
		{
			if ((bool)MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.middleMdwSource)
			{
				MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.middleMdwSource.DOFade(0f, MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.middleSoundFadeTime).OnComplete(delegate
				{
					if ((bool)MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.middleMdwSource)
					{
						MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.middleMdwSource.Stop();
						MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.middleMdwSource = null;
					}
				});
			}
			if ((bool)MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.deathWaveControllerFirst)
			{
				MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.ResetDeathWave(MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.deathWaveControllerFirst);
				MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.DisableDeathWaveBand(MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.deathWaveControllerFirst);
			}
			if ((bool)MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.deathWaveControllerSecond)
			{
				MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.ResetDeathWave(MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.deathWaveControllerSecond);
				MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.DisableDeathWaveBand(MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.deathWaveControllerSecond);
			}
			MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.endMdwSource = null;
			MonoBehaviourSingleton<MindDeathWaveSystem>.Instance.dualDeathWaveActivated = false;
		}
	}

	/// <summary>
	/// Returns a hand to idle: clears its charge counter, active flag, band, target, fog overrider
	/// and previous target. The shared distance timer is also cleared, so resetting either hand
	/// restarts it.
	/// </summary>
	private void ResetDeathWave(MindDeathWaveComponent deathWaveController)
	{
		deathWaveController.deathWaveCounter = 0f;
		deathWaveController.deathWaveActivated = false;
		deathWaveController.deathWaveRenderer.enabled = false;
		deathWaveController.currEnemyTarget = null;
		if ((bool)deathWaveController.currEnemyFogOverrider)
		{
			ApplyVertexRippleEffect(deathWaveController.currEnemyFogOverrider, isActive: false, Vector3.zero, 0f, 0f);
		}
		deathWaveController.currEnemyFogOverrider = null;
		deathWaveController.lastEnemyTarget = null;
		deathWaveController.lastEnemyFogOverrider = null;
		distanceCheckCounter = 0f;
		// The reference is dropped right after the fade starts, without a stop callback, so the
		// next UpdateDeathWaveOn starts a fresh middle clip at volume zero.
		if ((bool)middleMdwSource)
		{
			middleMdwSource.DOFade(0f, middleSoundFadeTime);
			middleMdwSource = null;
		}
	}

	/// <summary>
	/// Single-handed charge step, run every frame both buttons read down. It clears the released
	/// flags so UpdatePickSelection keeps the target. It draws the band, makes sure the target has
	/// a FogOverrider, and counts time only while the target is unchanged since the last pick.
	/// </summary>
	public void UpdateDeathWaveOnTarget(MindDeathWaveComponent deathWaveController)
	{
		deathWaveController.deathWaveActivated = true;
		deathWaveController.gripReleased = false;
		deathWaveController.triggerReleased = false;
		if (deathWaveController.renderDeathWaveBand && (bool)deathWaveController.deathWaveRenderer)
		{
			if (!deathWaveController.deathWaveRenderer.enabled)
			{
				deathWaveController.deathWaveRenderer.enabled = true;
			}
			// The band is a curve from the hand to 1.5 units above the target. Its first control
			// point sits 25% along the way, and its second lies beyond the target by 75% of the
			// span. Example: hand at (0,0,0) and aim point (0,0,4) give controls at (0,0,1) and
			// (0,0,7). Each gets a ±0.2 vertical sine sway and a random ±0.4 sideways jitter every
			// frame.
			deathWaveController.deathWaveRenderer.numPositions = 0;
			deathWaveController.deathwaveCurve.P0 = deathWaveController.transform.position;
			deathWaveController.deathwaveCurve.P1 = deathWaveController.currEnemyTarget.transform.position + new Vector3(0f, 1.5f, 0f);
			Vector3 firstControl = deathWaveController.deathwaveCurve.P0 + (deathWaveController.deathwaveCurve.P1 - deathWaveController.deathwaveCurve.P0) * 0.25f;
			firstControl.y += Mathf.Sin(Time.realtimeSinceStartup * 10f) * 0.2f;
			firstControl.x += UnityEngine.Random.Range(-0.4f, 0.4f);
			Vector3 secondControl = deathWaveController.deathwaveCurve.P1 + (deathWaveController.deathwaveCurve.P1 - deathWaveController.deathwaveCurve.P0) * 0.75f;
			secondControl.y += Mathf.Sin(Time.realtimeSinceStartup * 10f) * 0.2f;
			secondControl.x += UnityEngine.Random.Range(-0.4f, 0.4f);
			deathWaveController.deathwaveCurve.Controls = new Vector3[2] { firstControl, secondControl };
			Vector3[] points = deathWaveController.deathwaveCurve.GetPoints(20, Distribution.Even, 50);
			deathWaveController.deathWaveRenderer.numPositions = 20;
			deathWaveController.deathWaveRenderer.SetPositions(points);
			deathWaveController.deathWaveRenderer.startWidth = 0.05f;
			deathWaveController.deathWaveRenderer.endWidth = 0.05f;
			deathWaveController.deathWaveRenderer.startColor = Color.green;
			deathWaveController.deathWaveRenderer.endColor = Color.green;
		}
		// A target without a FogOverrider gets one added, so the ripple calls below always have a
		// component to act on.
		deathWaveController.currEnemyFogOverrider = deathWaveController.currEnemyTarget.GetComponentInChildren<FogOverrider>();
		if (deathWaveController.currEnemyFogOverrider == null)
		{
			deathWaveController.currEnemyFogOverrider = deathWaveController.currEnemyTarget.gameObject.AddComponent<FogOverrider>();
			deathWaveController.currEnemyFogOverrider.isOverriderActive = true;
		}
		deathWaveController.currEnemyFogOverrider.enabled = true;
		// The counter grows only when the target equals the previous pick, which on a fresh grab
		// first happens on the second held frame. Unscaled time keeps the forced slow motion from
		// stretching the hold. Example: with a 1.25 s interval at 90 fps, the kill lands after
		// about 113 such frames.
		if ((bool)deathWaveController.lastEnemyTarget && deathWaveController.lastEnemyTarget.GetInstanceID() == deathWaveController.currEnemyTarget.GetInstanceID())
		{
			deathWaveController.deathWaveCounter += Time.unscaledDeltaTime;
			VrHapticSystem.SetVibration(deathWaveController.handController.Controller, 0.5f, 0.5f);
			if ((bool)deathWaveController.currEnemyFogOverrider)
			{
				ApplyVertexRippleEffect(deathWaveController.currEnemyFogOverrider, isActive: true, deathWaveController.currEnemyTarget.transform.position + new Vector3(0f, 1.5f, 0f), 2.7f, 8f);
			}
			// On completion, the kill is counted against this hand's cap, a short time shift is
			// requested, and the body is queued for fade-out before it explodes. The band and
			// active flag are then cleared.
			if (deathWaveController.deathWaveCounter >= deathWaveInterval)
			{
				deathWaveController.deathWaveUses++;
				deathWaveController.deathWaveCounter = 0f;
				TimeControl.GetNewSimplifiedTimeShifter(0.3f, 0.5f);
				ApplyVertexRippleEffect(deathWaveController.currEnemyFogOverrider, isActive: false, Vector3.zero, 0f, 0f);
				BriraroAiBody body = deathWaveController.currEnemyTarget.GetComponentInChildren<BriraroAiBody>();
				destroyedBodies.Add(body);
				deathWaveController.currEnemyTarget.GetComponentInChildren<BriraroAiBody>().Explode(false);
				deathWaveController.currEnemyTarget = null;
				deathWaveController.deathWaveRenderer.enabled = false;
				deathWaveController.deathWaveActivated = false;
			}
		}
		else if (!deathWaveController.lastEnemyFogOverrider && (bool)deathWaveController.lastEnemyTarget)
		{
			BriraroAiBody lastBody = deathWaveController.lastEnemyTarget.GetComponentInChildren<BriraroAiBody>();
			destroyedBodies.Add(lastBody);
			deathWaveController.lastEnemyFogOverrider = deathWaveController.lastEnemyTarget.GetComponentInChildren<FogOverrider>();
			deathWaveController.lastEnemyFogOverrider.enabled = false;
			deathWaveController.lastEnemyFogOverrider = null;
		}
	}

	/// <summary>
	/// Dual-mode band drawn from the hand's current controller, using the same curve shape as the
	/// single-handed band but without setting its colour. The curve is aimed at the hand's own
	/// currEnemyTarget; the target argument is not read. With renderDeathBand off, it only hides
	/// the band.
	/// </summary>
	private void RenderDeathWaveBandBetween(MindDeathWaveComponent deathWaveController, BriraroAiController target)
	{
		if (renderDeathBand)
		{
			if (deathWaveController.renderDeathWaveBand && (bool)deathWaveController.deathWaveRenderer)
			{
				if (!deathWaveController.deathWaveRenderer.enabled)
				{
					deathWaveController.deathWaveRenderer.enabled = true;
				}
				deathWaveController.deathWaveRenderer.numPositions = 0;
				deathWaveController.deathwaveCurve.P0 = deathWaveController.handController.CurrentController.transform.position;
				deathWaveController.deathwaveCurve.P1 = deathWaveController.currEnemyTarget.transform.position + new Vector3(0f, 1.5f, 0f);
				Vector3 firstControl = deathWaveController.deathwaveCurve.P0 + (deathWaveController.deathwaveCurve.P1 - deathWaveController.deathwaveCurve.P0) * 0.25f;
				firstControl.y += Mathf.Sin(Time.realtimeSinceStartup * 10f) * 0.2f;
				firstControl.x += UnityEngine.Random.Range(-0.4f, 0.4f);
				Vector3 secondControl = deathWaveController.deathwaveCurve.P1 + (deathWaveController.deathwaveCurve.P1 - deathWaveController.deathwaveCurve.P0) * 0.75f;
				secondControl.y += Mathf.Sin(Time.realtimeSinceStartup * 10f) * 0.2f;
				secondControl.x += UnityEngine.Random.Range(-0.4f, 0.4f);
				deathWaveController.deathwaveCurve.Controls = new Vector3[2] { firstControl, secondControl };
				Vector3[] points = deathWaveController.deathwaveCurve.GetPoints(20, Distribution.Even, 50);
				deathWaveController.deathWaveRenderer.numPositions = 20;
				deathWaveController.deathWaveRenderer.SetPositions(points);
				deathWaveController.deathWaveRenderer.startWidth = 0.05f;
				deathWaveController.deathWaveRenderer.endWidth = 0.05f;
			}
			deathWaveController.currEnemyFogOverrider = deathWaveController.currEnemyTarget.GetComponentInChildren<FogOverrider>();
			if (deathWaveController.currEnemyFogOverrider == null)
			{
				deathWaveController.currEnemyFogOverrider = deathWaveController.currEnemyTarget.gameObject.AddComponent<FogOverrider>();
				deathWaveController.currEnemyFogOverrider.isOverriderActive = true;
			}
			deathWaveController.currEnemyFogOverrider.enabled = true;
			if ((bool)deathWaveController.currEnemyFogOverrider)
			{
				ApplyVertexRippleEffect(deathWaveController.currEnemyFogOverrider, isActive: true, deathWaveController.currEnemyTarget.transform.position + new Vector3(0f, 1.5f, 0f), 2.7f, 8f);
			}
		}
		else
		{
			DisableDeathWaveBand(deathWaveController);
		}
	}

	/// <summary>
	/// Acts only while the band is visible, so repeated calls in the same state request the time
	/// shift and clear the ripple just once.
	/// </summary>
	private void DisableDeathWaveBand(MindDeathWaveComponent deathWaveController)
	{
		if (deathWaveController.deathWaveRenderer.enabled)
		{
			if ((bool)deathWaveController.currEnemyFogOverrider)
			{
				TimeControl.GetNewSimplifiedTimeShifter(0.3f, 0.5f);
				ApplyVertexRippleEffect(deathWaveController.currEnemyFogOverrider, isActive: false, Vector3.zero, 0f, 0f);
			}
			deathWaveController.deathWaveRenderer.enabled = false;
		}
	}

	/// <summary>
	/// Dual-mode charge step on one hand. It returns true while the enemy is still being charged
	/// and false once the enemy has exploded or when the hand has no target. The caller uses that
	/// to decide whether to keep the bands drawn.
	/// </summary>
	private bool UpdateDeathWaveOn(MindDeathWaveComponent deathWaveController)
	{
		if ((bool)deathWaveController.currEnemyTarget)
		{
			if (middleMdwSource == null)
			{
				// The looping middle clip starts at volume zero, and Update then ramps it up and
				// keeps it at the head position.
				middleMdwSource = MonoBehaviourSingleton<AudioManager>.Instance.PlayClip("MindWaveMiddle", VrTrackingSystem.Avatar.Head.position, 0f, null, 128, false, true, true, true);
			}
			deathWaveController.deathWaveCounter += Time.unscaledDeltaTime;
			VrHapticSystem.SetVibration(deathWaveController.handController.Controller, 0.5f, 0.5f);
			if (deathWaveController.deathWaveCounter >= deathWaveInterval)
			{
				deathWaveController.deathWaveUses++;
				deathWaveController.deathWaveCounter = 0f;
				TimeControl.GetNewSimplifiedTimeShifter(0.3f, 0.5f);
				BriraroAiBody body = deathWaveController.currEnemyTarget.GetComponentInChildren<BriraroAiBody>();
				destroyedBodies.Add(body);
				deathWaveController.currEnemyTarget.GetComponentInChildren<BriraroAiBody>().Explode(false);
				middleMdwSource.DOFade(0f, middleSoundFadeTime).OnComplete(delegate
				{
					if ((bool)middleMdwSource)
					{
						middleMdwSource.Stop();
						middleMdwSource = null;
					}
				});
				// The end clip is placed at the first hand's target, which is the enemy just
				// killed because the dual caller always passes the first hand. It must run before
				// the target is cleared on the next line.
				endMdwSource = MonoBehaviourSingleton<AudioManager>.Instance.PlayClip("MindWaveEnd", deathWaveControllerFirst.currEnemyTarget.transform.position, 1f, null, 128, false, false, true, true);
				deathWaveController.currEnemyTarget = null;
				deathWaveController.deathWaveActivated = false;
				return false;
			}
		}
		else
		{
			if (!deathWaveController.lastEnemyFogOverrider && (bool)deathWaveController.lastEnemyTarget)
			{
				BriraroAiBody lastBody = deathWaveController.lastEnemyTarget.GetComponentInChildren<BriraroAiBody>();
				destroyedBodies.Add(lastBody);
				deathWaveController.lastEnemyFogOverrider = deathWaveController.lastEnemyTarget.GetComponentInChildren<FogOverrider>();
				deathWaveController.lastEnemyFogOverrider.enabled = false;
				deathWaveController.lastEnemyFogOverrider = null;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Advances the dual charge only while the hands are within maxHandsDistance. After a kill, the
	/// first hand has no target, so both hands are flagged overused and cleared. That blocks
	/// Update's dual branch from calling here while those flags stay set.
	/// </summary>
	private void DualModeDeathWaveOnTarget(MindDeathWaveComponent firstController, MindDeathWaveComponent secondController)
	{
		if (CheckHandsDistanace(firstController, secondController))
		{
			if (UpdateDeathWaveOn(firstController))
			{
				dualDeathWaveActivated = true;
				firstController.deathWaveActivated = true;
				secondController.deathWaveActivated = true;
				RenderDeathWaveBandBetween(firstController, firstController.currEnemyTarget);
				RenderDeathWaveBandBetween(secondController, firstController.currEnemyTarget);
			}
			else
			{
				DisableDeathWaveBand(firstController);
				DisableDeathWaveBand(secondController);
			}
			if (firstController.currEnemyTarget == null || secondController.currEnemyTarget == null)
			{
				firstController.handController.isOverused = true;
				secondController.handController.isOverused = true;
				firstController.deathWaveActivated = false;
				secondController.deathWaveActivated = false;
				secondController.currEnemyTarget = null;
				firstController.currEnemyTarget = null;
			}
		}
		else
		{
			// While the hands are apart, the charge counter pauses and the bands hide. This timer
			// uses scaled Time.deltaTime, unlike the unscaled charge counter. It is not cleared
			// when the hands come back together, so separate moments apart add up until a reset.
			distanceCheckCounter += Time.deltaTime;
			DisableDeathWaveBand(firstController);
			DisableDeathWaveBand(secondController);
			if (distanceCheckCounter >= distanceCheckTimeTreshold)
			{
				DisableDeathWaveBand(firstController);
				DisableDeathWaveBand(secondController);
				ResetDeathWave(firstController);
				ResetDeathWave(secondController);
				distanceCheckCounter = 0f;
			}
		}
	}

	/// <summary>
	/// Inclusive check on the distance between the two controllers' transforms. With
	/// maxHandsDistance 0.5, hands exactly 0.5 apart pass and 0.51 apart fail.
	/// </summary>
	public bool CheckHandsDistanace(MindDeathWaveComponent firstController, MindDeathWaveComponent secondController)
	{
		Vector3 firstPosition = firstController.handController.CurrentController.transform.position;
		Vector3 secondPosition = secondController.handController.CurrentController.transform.position;
		float distance = Vector3.Distance(firstPosition, secondPosition);
		if (distance > maxHandsDistance)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// On a grip or trigger release, it marks that button released, drops both highlight locks and
	/// clears this hand's target. Letting go therefore always forces a fresh pick.
	/// </summary>
	private void UpdateTriggersRelease(MindDeathWaveComponent deathWaveController)
	{
		if (VrInputSystem.GetGripUp(deathWaveController.handController.Controller))
		{
			deathWaveController.gripReleased = true;
			firstControllerPicking = false;
			secondControllerPicking = false;
			if (deathWaveController == deathWaveControllerFirst)
			{
				deathWaveControllerFirst.currEnemyTarget = null;
			}
			else if (deathWaveController == deathWaveControllerSecond)
			{
				deathWaveControllerSecond.currEnemyTarget = null;
			}
		}
		if (VrInputSystem.GetTriggerUp(deathWaveController.handController.Controller))
		{
			deathWaveController.triggerReleased = true;
			firstControllerPicking = false;
			secondControllerPicking = false;
			if (deathWaveController == deathWaveControllerFirst)
			{
				deathWaveControllerFirst.currEnemyTarget = null;
			}
			else if (deathWaveController == deathWaveControllerSecond)
			{
				deathWaveControllerSecond.currEnemyTarget = null;
			}
		}
	}
}
