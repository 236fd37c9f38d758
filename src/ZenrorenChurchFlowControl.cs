/*
 * Action and condition helpers for a level's scripted flow; each method returning
 * NodeCanvas.Status reports Running until its condition holds, then Success. Slowmo tweens
 * SlowmoValue from the current time scale to a target over 0.25 unscaled seconds, and Update
 * writes it into TimeControl.forcedTimeScale only while that tween runs; ReleaseTimeScale later
 * writes -1. The other methods toggle objects, set fades and camera effects, fire a weapon, read
 * and write a skip flag in the save data, and hand the last enemy a new subtree.
 */
using DG.Tweening;
using UnityEngine;
using Utilities.CameraEffects;

public class ZenrorenChurchFlowControl : MonoBehaviour
{
	public GameObject JesusTakeTheWheelObject;

	public GameObject FakeShotgun;

	public GameObject SpawnEffect;

	private bool updateSlowmo;

	public GameObject LastEnemySubTree;

	public float SlowmoValue = 0.25f;

	private void Update()
	{
		if (this.updateSlowmo)
		{
			TimeControl.forcedTimeScale = this.SlowmoValue;
		}
	}

	public void Slowmo(float value)
	{
		// Starting from the live time scale makes the slowdown begin at the current speed.
		this.SlowmoValue = Time.timeScale;
		DOTween.To(() => this.SlowmoValue, delegate(float x)
		{
			this.SlowmoValue = x;
		}, value, 0.25f).SetUpdate(true).SetEase(Ease.InOutQuad).OnComplete(delegate
		{
			this.SlowmoTweenComplete();
		});
		this.updateSlowmo = true;
	}

	private void SlowmoTweenComplete()
	{
		// After this, Update stops writing, so the last written value stays forced until
		// ReleaseTimeScale runs.
		this.updateSlowmo = false;
	}

	public void JesusTakeTheWheel()
	{
		// Turning the object off then on re-runs its enable logic even if it was already active.
		this.JesusTakeTheWheelObject.SetActive(false);
		this.JesusTakeTheWheelObject.SetActive(true);
	}

	public void EnterBlackout()
	{
		CameraManager.Instance.FadeToValue(1f, 0f, 0f, null, true);
	}

	public void ExitBlackout()
	{
		CameraManager.Instance.FadeToValue(0f, 0f, 0f, null, true);
	}

	public void PlayCameraAnimation(CameraPathAnimator animator)
	{
		animator.Play();
	}

	public NodeCanvas.Status WaitUntilCameraAnimationPlaying(CameraPathAnimator animator)
	{
		// Success once the camera animation is no longer playing.
		return (!animator.isPlaying) ? NodeCanvas.Status.Success : NodeCanvas.Status.Running;
	}

	public void ShotgunAttack()
	{
		this.FakeShotgun.SetActive(true);
		this.AttackWithBriraroAiWeapon(this.FakeShotgun.GetComponent<BriraroAiWeapon>());
	}

	public void AttackWithBriraroAiWeapon(BriraroAiWeapon weapon)
	{
		weapon.SetAttackReady();
		weapon.Attack(Vector3.zero);
	}

	public void StopRunEffect()
	{
		MonoBehaviourSingleton<CameraEffectsManager>.Instance["RunEffect"].Stop();
	}

	public void StartWoundedEffect()
	{
		MonoBehaviourSingleton<CameraEffectsManager>.Instance["WoundedEffect"].Play();
	}

	public void StopWoundedEffect()
	{
		MonoBehaviourSingleton<CameraEffectsManager>.Instance["WoundedEffect"].Stop();
	}

	public NodeCanvas.Status WaitForInput()
	{
		// The prompt is re-set on every tick while waiting.
		TextManager.SetSubtitle("click to take over the control", true, true);
		// A gamepad press counts only on the frame it happens; a mouse click counts on its down
		// frame.
		if ((InControl.InputManager.ActiveDevice.Action1.IsPressed && InControl.InputManager.ActiveDevice.Action1.WasPressed) || Input.GetMouseButtonDown(0))
		{
			TextManager.SetSubtitle(string.Empty, true, true);
			return NodeCanvas.Status.Success;
		}
		return NodeCanvas.Status.Running;
	}

	public void ReleaseTimeScale()
	{
		TimeControl.forcedTimeScale = -1f;
	}

	public NodeCanvas.Status StopScaredEffectsAndWait()
	{
		CameraEffectsInterpolator cameraEffectsInterpolator = MonoBehaviourSingleton<CameraEffectsManager>.Instance["ScaredEffect"];
		CameraEffectsInterpolator cameraEffectsInterpolator2 = MonoBehaviourSingleton<CameraEffectsManager>.Instance["ScaredLookDownEffect"];
		CameraEffectsInterpolator cameraEffectsInterpolator3 = MonoBehaviourSingleton<CameraEffectsManager>.Instance["ConnectToClientEffect"];
		NodeCanvas.Status status = NodeCanvas.Status.Success;
		// Handled in priority order, one effect per call: the first one playing is set to a single
		// loop and the node stays Running; Success comes only when none of the three is playing.
		if (cameraEffectsInterpolator2.State == InterpolatorState.Playing)
		{
			cameraEffectsInterpolator2.Loops = 1;
			status = NodeCanvas.Status.Running;
		}
		else if (cameraEffectsInterpolator.State == InterpolatorState.Playing)
		{
			cameraEffectsInterpolator.Loops = 1;
			status = NodeCanvas.Status.Running;
		}
		else if (cameraEffectsInterpolator3.State == InterpolatorState.Playing)
		{
			cameraEffectsInterpolator3.Loops = 1;
			status = NodeCanvas.Status.Running;
		}
		return status;
	}

	public bool SkipIntro()
	{
		// Defaults to false when nothing is saved.
		return (bool)SaveManager.Instance.GetValue("ZenrorenChurchSkipLevel", false);
	}

	public void SetSkipIntro()
	{
		SaveManager.Instance.SetValue("ZenrorenChurchSkipLevel", true);
		// Also sets the "Intro" blackboard value to false on a scene object found by name.
		GameObject gameObject = GameObject.Find("Stefan");
		gameObject.GetComponent<NodeCanvas.Framework.Blackboard>().SetValue("Intro", false);
	}

	public NodeCanvas.Status TurnLastOneIntoCivilian()
	{
		// Waits until exactly one enemy remains, then gives the first controller LastEnemySubTree
		// under "Script" and has its tree re-evaluated next frame.
		if (BriraroAiManager.CURRENT.GetCurrentEnemyCount() == 1)
		{
			BriraroAiManager.CURRENT.controllers[0].InjectSubTree("Script", this.LastEnemySubTree);
			BriraroAiManager.CURRENT.controllers[0].ReevaluateBehaviourTreeNextFrame();
			return NodeCanvas.Status.Success;
		}
		return NodeCanvas.Status.Running;
	}

	public void StartSpawnEffect()
	{
		this.SpawnEffect.SetActive(true);
	}

	public void StopSpawnEffect()
	{
		this.SpawnEffect.SetActive(false);
	}
}
