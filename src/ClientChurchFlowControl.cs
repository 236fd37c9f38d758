/*
 * Supplies actions and conditions for a scripted sequence, several of them returning a NodeCanvas
 * Status. Each Status method returns Running until its condition holds, then Success, and keeps
 * its progress in fields between calls. Some conditions come from the public flags
 * TerminalIntroFinished and CloseToTeminalATM, which this class never sets to true.
 * LockAllPlayerControls fills the cameraLooks cache that UnlockLooking later restores.
 */
using NodeCanvas;
using System.Linq;
using UnityEngine;
using Utilities.CameraEffects;
using System.Collections.Generic;

public class ClientChurchFlowControl : MonoBehaviour
{
	/// <summary>
	/// Starts empty so the first LockAllPlayerControls call fills it; calling UnlockLooking before
	/// that loops over nothing.
	/// </summary>
	private CameraLook[] cameraLooks = new CameraLook[0];
	public bool TerminalIntroFinished;
	public bool CloseToTeminalATM;
	private float accumulatedWalking;

	private float videoTestingProgress = 1f;
	private float videoTestingProgressTarget = 1f;
	public Material TVScreen;

    private List<Transform> pathway = new List<Transform>();

    private List<Transform> lookats = new List<Transform>();

    private float lookAtTimeout = 4f;

    public float WalkingSpeed = 1.5f;

    private Vector3 DisapperaingStartPosition = Vector3.zero;

    private void Start()
	{
		
	}

	private void Update()
	{
		
	}

	/// <summary>
	/// The first call with no interactable SHGUI view clears and disables the text manager, turns
	/// the background on and launches APPClientChurch. Later calls return Success only once
	/// TerminalIntroFinished is true.
	/// </summary>
	public Status RunTerminalIntro()
	{
		if (MonoBehaviourSingleton<SHGUI>.Instance.GetInteractableView() == null)
		{
			TextManager.THIS.Clear();
			TextManager.THIS.Active = false;
			MonoBehaviourSingleton<SHGUI>.Instance.TurnBackgroundOn(true);
			
			MonoBehaviourSingleton<SHGUI>.Instance.LaunchAppByName("APPClientChurch");
			
			return Status.Running;
		}
		
		if (TerminalIntroFinished)
		{
			return Status.Success;
		}
		
		return Status.Running;

	}

	public void LockAllPlayerControls()
	{
		MonoBehaviourSingleton<PlayerActionsBase>.Instance.GetComponent<PlayerController>().PlayerControlled = false;

		// Searched once; later calls reuse the cached set, so CameraLook objects created
		// afterwards are left untouched.
		if (!cameraLooks.Any())
		{
			cameraLooks = FindObjectsOfType<CameraLook>();
		}

		foreach (CameraLook cameraLook in cameraLooks)
		{
			cameraLook.sensitivityX = 1;
			cameraLook.sensitivityY = 1;
		}
	}

    public void UnlockWalking()
    {
        MonoBehaviourSingleton<PlayerActionsBase>.Instance.GetComponent<PlayerController>().PlayerControlled = true;
    }

    public void UnlockLooking()
    {
        foreach (CameraLook cameraLook in cameraLooks)
        {
            cameraLook.sensitivityX = cameraLook.originalSensitivityX;
            cameraLook.sensitivityY = cameraLook.originalSensitivityY;
        }
    }

    public void TeleportPlayer(Transform target)
	{
		PlayerActions.InstantTeleport(target);
	}

	public void TurnOffBackground()
	{
		MonoBehaviourSingleton<SHGUI>.Instance.TurnBackgroundOff();
	}

	public void TurnOnBackground()
	{
		MonoBehaviourSingleton<SHGUI>.Instance.TurnBackgroundOn(true);
	}

	/// <summary>
	/// Succeeds on the first call after CloseToTeminalATM is set, plays the shake and effect
	/// interpolators once and clears the flag, so a later call starts over. Until then it adds the
	/// player's last-frame movement to accumulatedWalking.
	/// </summary>
	public Status WalkingTest(float threshold)
	{
		if (CloseToTeminalATM)
		{
			MonoBehaviourSingleton<PlayerActionsBase>.Instance.ShakeGlowReaction();
			MonoBehaviourSingleton<CameraEffectsManager>.Instance["TextPunch"].Play(PlayMode.Reversed, 2);
			MonoBehaviourSingleton<CameraEffectsManager>.Instance["Chroma"].Play(PlayMode.Normal, 2);
			CloseToTeminalATM = false;
			return Status.Success;			
		}
		else
		{	
			accumulatedWalking += MonoBehaviourSingleton<PlayerActionsBase>.Instance.GetComponent<PlayerController>().LastFrameMovement.magnitude;
			
			accumulatedWalking += MonoBehaviourSingleton<PlayerActionsBase>.Instance.GetComponent<PlayerController>().LastFrameMovement.magnitude;
			return Status.Running;
		}
	}

	/// <summary>
	/// Drives RegularDisconnect by hand, starting it in reverse at TimeScale 0 while this method
	/// writes its Time. Each press lowers the target by 0.22, and progress moves a tenth of the
	/// remaining gap per call. From 1, four presses leave the target at 0.12, which progress only
	/// approaches. A fifth makes the target -0.1, so progress reaches 0.07 or below and the effect
	/// is restored and stopped.
	/// </summary>
	public Status VideoTesting()
	{
		if (MonoBehaviourSingleton<CameraEffectsManager>.Instance["RegularDisconnect"].State != InterpolatorState.Playing)
		{
			MonoBehaviourSingleton<CameraEffectsManager>.Instance["RegularDisconnect"].TimeScale = 0f;
			MonoBehaviourSingleton<CameraEffectsManager>.Instance["RegularDisconnect"].Play(PlayMode.Reversed);
		}
		
		if(InControl.InputManager.ActiveDevice.Action1.IsPressed && InControl.InputManager.ActiveDevice.Action1.WasPressed || Input.GetMouseButtonDown(0))
		{
			videoTestingProgressTarget -= 0.22f;
		}

		videoTestingProgress += ((videoTestingProgressTarget - videoTestingProgress) / 10f);

		if (videoTestingProgress <= 0.07f)
		{
			MonoBehaviourSingleton<CameraEffectsManager>.Instance["RegularDisconnect"].TimeScale = 1f;
			MonoBehaviourSingleton<CameraEffectsManager>.Instance["RegularDisconnect"].Stop();
			return Status.Success;
		}
		else
		{
			// Clamped so the Time written to the interpolator stays within 0.07 to 1 even when the
			// target overshoots.
			videoTestingProgress = Mathf.Clamp(videoTestingProgress, 0.07f, 1f);
			Debug.Log(videoTestingProgress);
			MonoBehaviourSingleton<CameraEffectsManager>.Instance["RegularDisconnect"].Time = videoTestingProgress;
			return Status.Running;
		}
	}

	/// <summary>
	/// Moves the player along the children of waypoints by setting PlayerController.MovementOffset
	/// on each call. The list is filled when empty, and a point is dropped once the player is
	/// within 0.15 of it raised by 1.6. When no points remain, the offset is zeroed and Success is
	/// returned.
	/// </summary>
	public Status TakeOverControl(Transform waypoints)
	{
        if (pathway.Count == 0)
        {
            for(int i = 0; i < waypoints.childCount; i++)
            {
                pathway.Add(waypoints.GetChild(i));
            }
        }

        if (lookAtTimeout <= 0 && lookats.Count > 1)
        {
            lookAtTimeout = 5f;
        }

        lookAtTimeout -= Time.deltaTime;

        var player = MonoBehaviourSingleton<PlayerActionsBase>.Instance.gameObject.transform;
        var nextPoint = pathway[0];
        var nextLookat = pathway[0];

        if (pathway.Count > 1)
        {
            nextLookat = pathway[1];
        }

        var playerEyesPos = nextLookat.transform.position;
        playerEyesPos.y += 1.6f;

        var nextPointPos = nextPoint.position;
        nextPointPos.y += 1.6f;

        var distance = Vector3.Distance(nextPointPos, player.position);

        Vector3 walkingDir = player.position - nextPointPos;

        if (distance < 0.25f)
        {
            walkingDir *= 0.95f;
            walkingDir += (player.position - playerEyesPos) * 0.05f;
        }

        walkingDir.Normalize();


        // Speed wobbles by a quarter around WalkingSpeed: with 1.5 it ranges from 1.25 to 1.75,
        // scaled by deltaTime.
        walkingDir *= Time.deltaTime * (WalkingSpeed - Mathf.Sin(Time.realtimeSinceStartup) / 4);

        if (distance < 0.15f)
        {
            pathway.Remove(nextPoint);
        }

        if (pathway.Count == 0)
        {
            MonoBehaviourSingleton<PlayerActionsBase>.Instance.GetComponent<PlayerController>().MovementOffset = Vector3.zero;
            return Status.Success;
        }

        MonoBehaviourSingleton<PlayerActionsBase>.Instance.GetComponent<PlayerController>().MovementOffset = walkingDir;

        return Status.Running;
	}

	public Status WaitForInput()
	{
		TextManager.SetSubtitle(("click to take over the control"));
		
		if(InControl.InputManager.ActiveDevice.Action1.IsPressed && InControl.InputManager.ActiveDevice.Action1.WasPressed || Input.GetMouseButtonDown(0))
		{
			TextManager.SetSubtitle(string.Empty);
			return Status.Success;
		}
		
		return Status.Running;
	} 
	
	public Status WaitForExecution(BriraroAiBody enemy)
	{
		if (enemy.beingKilled)
		{
			return Status.Success;
		}
		else
		{
			return Status.Running;
		}
	}
	
  	
	/// <summary>
	/// Turns all the TVs on
	/// </summary>
	public void TurnTVsOn()
	{
		var monitors = FindObjectsOfType<MonitorScreen>();

		// Monitors whose delay is above 9999 get a staggered delay of 0.1 per position in the
		// found order, so the third gets 0.2. The counter rises for every monitor, including those
		// that keep their own delay.
		float cummulatedDelay = 0.0f;

		foreach (MonitorScreen monitor in monitors)
		{
			if (monitor.delay > 9999)
			{
				monitor.delay = cummulatedDelay;
			}
			
			monitor.activated = false;

			cummulatedDelay = cummulatedDelay + 0.1f;

			monitor.tvMat = TVScreen;
		}
	}


    /// <summary>
    /// Moves target onto the player's position and sets the static ClientBlock.EffectRunning flag.
    /// </summary>
    public void StartDisappearing(Transform target)
    {
        target.position = MonoBehaviourSingleton<PlayerControllerBase>.Instance.transform.position;

        ClientBlock.EffectRunning = true;
    }
}
