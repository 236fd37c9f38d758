/*
 * Drives a hand-held weapon through drawing, attacking and throwing, using a shared state field
 * that goes to Drawing on pickup, Ready once the draw tween passes 5 percent, and Thrown on throw.
 * Pickup starts a DOTween draw sequence that keeps the object inactive until the sequence starts.
 * Attack is gated by isWeaponReady and stamps lastAttackTime, which isThrowReady and
 * getWeaponReadyState also read. Throwing spawns a physics copy of throwawayModel in front of the
 * camera and destroys this weapon. Awake must run before animators are registered, because the
 * animator list is only created there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;

public class Weapon : MonoBehaviour
{
	/// <summary>
	/// The animator list has no field initializer, so RegisterAnimationController called before
	/// Awake would throw on a null list.
	/// </summary>
	protected virtual void Awake()
	{
		this.state = WeaponState.None;
		this.attackTimeShifter = TimeControl.GetNewInstantTimeShifter();
		this.AnimationControllers = new List<Animator>();
		this.SetupContainer();
		this.weaponRenderers = (from meshFilter in base.GetComponentsInChildren<MeshFilter>()
		select meshFilter).ToList<MeshFilter>();
	}

	protected void SetupContainer()
	{
		// FindChild only looks at direct children named "Container". If there is none, Container
		// stays null and the cached defaults are never set.
		this.Container = base.transform.FindChild("Container");
		if (this.Container != null)
		{
			this.defaultContainerPosition = this.Container.position;
			this.defaultContainerRotation = this.Container.rotation;
		}
	}

	protected virtual void Start()
	{
		// Far in the past, so the first attack passes the cooldown check: with Time.time 0 and
		// attackDelay 0.5, -0.5 > -19999.
		this.lastAttackTime = -19999f;
		if (VRModifiers.Instance.FasterTimescale)
		{
			// Only the y component is scaled, once per Start. x and y are passed in that order to
			// GetNewSimplifiedTimeShifter in Attack.
			this.attackTimeShiftDurationAmount.y = this.attackTimeShiftDurationAmount.y * VRModifiers.Instance.TimeShiftModifier;
		}
	}

	protected virtual void Update()
	{
	}

	public void RegisterAnimationController(Animator animator)
	{
		this.AnimationControllers.Add(animator);
	}

	public void LaunchAnimationTrigger(string trigger)
	{
		// Fires the same trigger on every registered animator, in registration order.
		for (int i = 0; i < this.AnimationControllers.Count; i++)
		{
			this.AnimationControllers[i].SetTrigger(trigger);
		}
	}

	public void CancelStandardAnimations()
	{
		// Rebind resets each animator to its default state, dropping any animation in progress.
		for (int i = 0; i < this.AnimationControllers.Count; i++)
		{
			this.AnimationControllers[i].Rebind();
		}
	}

	public void SetStandardAnimationsEnabled(bool v)
	{
		for (int i = 0; i < this.AnimationControllers.Count; i++)
		{
			this.AnimationControllers[i].enabled = v;
		}
	}

	protected void SolidifyRigidbodies(float range = 1f)
	{
		// The search radius is 1.5 times range, so 1.5 units by default, centred on the weapon.
		Collider[] colliders = Physics.OverlapSphere(base.transform.position, range * 1.5f);
		for (int i = 0; i < colliders.Length; i++)
		{
			if (colliders[i].gameObject.GetComponent<Bullet>() != null && colliders[i].GetComponent<Rigidbody>() != null)
			{
				// Copies the transform position into the Rigidbody, syncing the physics body with
				// its transform. Only objects that carry both Bullet and Rigidbody are touched.
				colliders[i].GetComponent<Rigidbody>().position = colliders[i].transform.position;
			}
		}
	}

	public virtual void KeepUpdating()
	{
	}

	public virtual void TriggerRealased()
	{
	}

	public virtual void WeaponDroped()
	{
	}

	public virtual void Pickup(GunPickup pickup, bool silent = false)
	{
		// Unscaled real time is used so the 0.4 second pickup gate in isWeaponReady and
		// isThrowReady is not stretched by slow motion.
		this.PickupRealTime = Time.realtimeSinceStartup;
		// Drawing blocks attacks and throws until OnWeaponDrawUpdate sets Ready.
		this.state = WeaponState.Drawing;
		this.requiresReclick = true;
		this.LaunchDrawingAnimation(Vector3.zero, Quaternion.identity);
		// silent skips only the glow and the sound; the draw animation and state change above
		// still happen.
		if (!silent)
		{
			GlowHitter.HitHard();
			// Clip priority: the pickup's unscaled clip at volume 0.5 on the unscaled mixer, then
			// the pickup's own clip, then this weapon's SFXPickup.
			if (pickup != null && pickup.SFXPickupUnscaled != null)
			{
				MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(pickup.SFXPickupUnscaled, new Vector3?(base.transform.position), 0.5f, MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxUnscaledEnvironment, 128, false, false, true, true);
			}
			else if (pickup != null && pickup.SFXPickup != null)
			{
				MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(pickup.SFXPickup, new Vector3?(base.transform.position), 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxEnvironment, 128, false, false, true, true);
			}
			else
			{
				MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(this.SFXPickup, new Vector3?(base.transform.position), 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxEnvironment, 128, false, false, true, true);
			}
		}
	}

	public virtual void Throw()
	{
		// Returning on Thrown keeps a repeated call from spawning a second thrown copy.
		if (this.state == WeaponState.Thrown)
		{
			return;
		}
		if (this.throwawayModel != null)
		{
			// The throw sound comes from the model's GunPickup when it has one, otherwise from
			// this weapon's SFXThrow.
			GunPickup gunPickup = this.throwawayModel.GetComponent<GunPickup>();
			if (gunPickup != null && gunPickup.SFXThrow != null)
			{
				MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(gunPickup.SFXThrow, new Vector3?(base.transform.position), 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxEnvironment, 128, false, false, true, true);
			}
			else
			{
				MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(this.SFXThrow, new Vector3?(base.transform.position), 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxEnvironment, 128, false, false, true, true);
			}
		}
		else
		{
			MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(this.SFXThrow, new Vector3?(base.transform.position), 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxEnvironment, 128, false, false, true, true);
		}
		// Thrown is set before SpawnThrowAway, which destroys this object. Unity defers Destroy to
		// the end of the frame, so the lines after it still run.
		this.state = WeaponState.Thrown;
		this.SpawnThrowAway();
		TimeControl.GetNewSimplifiedTimeShifter(0.05f, 0.5f);
		MonoBehaviourSingleton<PlayerActionsBase>.Instance.ShakeGlowReaction();
		TutorialManager.CURRENT.SetPlayerKnowledge("weaponthrow", true);
	}

	public virtual void ThrowForced()
	{
		this.Throw();
	}

	public virtual void ThrowNoAmmo()
	{
	}

	public virtual Pickup GetThrowawayGameObject()
	{
		// Each call instantiates a new copy of the model; null when no model is assigned.
		if (!(this.throwawayModel != null))
		{
			return null;
		}
		return UnityEngine.Object.Instantiate<Pickup>(this.throwawayModel);
	}

	public virtual void SpawnThrowAway()
	{
		Transform standardCameraTransform = CameraManager.Instance.StandardCameraTransform;
		this.throwAwaySpawnTransform = standardCameraTransform;
		Vector3 cameraForward = standardCameraTransform.forward;
		Pickup throwawayGameObject = this.GetThrowawayGameObject();
		// Without a throwaway model the method stops here, and this weapon is neither deactivated
		// nor removed from the hand.
		if (throwawayGameObject == null)
		{
			return;
		}
		throwawayGameObject.transform.SetParent(Folders.Pickups);
		// The spawned copy is expected to carry GunPickup; here and at the end of the method it is
		// used without a null check.
		throwawayGameObject.GetComponent<GunPickup>().EnableColliders();
		base.gameObject.SetActive(false);
		UnityEngine.Object.Destroy(base.gameObject);
		HandManager.THIS.RemoveWeapon(true, false);
		// Spawns 0.3 units (throwAwaySpawnDistance) in front of the camera, aimed at a point 10
		// units ahead, plus a 0.05 upward bias that is not renormalised.
		throwawayGameObject.transform.position = standardCameraTransform.position + cameraForward * this.throwAwaySpawnDistance;
		Vector3 toTarget = this.GetTargetPoint(10f) - throwawayGameObject.transform.position;
		Vector3 direction = toTarget.normalized;
		direction += new Vector3(0f, 0.05f, 0f);
		Rigidbody rigidbody = throwawayGameObject.GetComponent<Rigidbody>();
		if (rigidbody == null)
		{
			rigidbody = throwawayGameObject.gameObject.AddComponent<Rigidbody>();
		}
		rigidbody.isKinematic = false;
		// The impulse is scaled by mass so the change in speed is the same for light and heavy
		// models.
		rigidbody.AddForce(direction * 14f * throwawayGameObject.GetComponent<Rigidbody>().mass, ForceMode.Impulse);
		rigidbody.velocity = standardCameraTransform.forward.normalized * 28f;
		throwawayGameObject.transform.rotation = Quaternion.LookRotation(standardCameraTransform.forward);
		// New position = 2·position − centre of mass, which shifts the object so its centre of
		// mass lands where its pivot was.
		throwawayGameObject.transform.position -= rigidbody.worldCenterOfMass - throwawayGameObject.transform.position;
		if (!this.UseCustomThrowRotation)
		{
			// Integer Random.Range excludes the upper bound, so the angle is a whole number from 0
			// to 359 degrees.
			throwawayGameObject.transform.RotateAround(rigidbody.worldCenterOfMass, UnityEngine.Random.onUnitSphere, (float)UnityEngine.Random.Range(0, 360));
		}
		else
		{
			// The Vector3 becomes a Vector4 with w = 0, so the matrix applies only rotation and
			// scale to the custom axis, not translation.
			throwawayGameObject.transform.rotation = Quaternion.LookRotation(throwawayGameObject.transform.localToWorldMatrix * this.CustomThrowRotationAxis);
		}
		if (!this.UseCustomAngularVelocity)
		{
			// Random.rotation times (10, 1, 1) gives a spin of magnitude about 10.1, which
			// maxAngularVelocity caps at 10.
			rigidbody.angularVelocity = UnityEngine.Random.rotation * new Vector3(10f, 1f, 1f);
			rigidbody.maxAngularVelocity = 10f;
		}
		else
		{
			rigidbody.angularVelocity = rigidbody.transform.localToWorldMatrix * this.CustomAngularVelocity;
			// The cap is set to the custom vector's magnitude so the custom spin is not clipped.
			rigidbody.maxAngularVelocity = this.CustomAngularVelocity.magnitude;
		}
		rigidbody.drag = 0.5f;
		rigidbody.angularDrag = 0.1f;
		throwawayGameObject.GetComponent<GunPickup>().SetJustThrownByPlayer(true);
		this.SpawnThrowawayAdditional(throwawayGameObject);
	}

	protected virtual void SpawnThrowawayAdditional(Pickup thrownGun)
	{
	}

	public virtual void SpawnShell()
	{
	}

	public virtual void Attack(Ray ray, LayerMask mask)
	{
		// The base version does not use ray or mask; subclasses receive them.
		if (this.isWeaponReady())
		{
			this.lastAttackTime = Time.time;
			this.requiresReclick = false;
			// A shot during the draw speeds the remaining draw to timescale 5 via
			// OnWeaponDrawUpdate.
			this.SpeedupWeaponDraw();
			TimeControl.GetNewSimplifiedTimeShifter(this.attackTimeShiftDurationAmount.x, this.attackTimeShiftDurationAmount.y);
			this.LaunchAttackAnimation();
			if (MonoBehaviourSingleton<PlayerVR>.Instance != null)
				MonoBehaviourSingleton<PlayerVR>.Instance.HasShotAtLeastOnce = true;
		}
	}

	protected void ClearAnimationTweens()
	{
		for (int i = 0; i < this.animationTweens.Count; i++)
		{
			Sequence sequence = this.animationTweens[i];
			// Kill(false) stops each sequence where it is, without jumping to its end.
			sequence.Kill(false);
		}
		this.animationTweens.Clear();
	}

	protected virtual void LaunchAttackAnimation()
	{
	}

	public Vector3 GetTargetPoint(Ray ray, LayerMask mask)
	{
		Transform standardCameraTransform = CameraManager.Instance.StandardCameraTransform;
		RaycastHit raycastHit;
		if (Physics.Raycast(ray, out raycastHit, 500f, mask))
		{
			// A hit exactly at the weapon's position gives distance 0 and falls back to a point
			// 200 units ahead of the camera.
			if (Vector3.Distance(base.transform.position, raycastHit.point) > 0f)
			{
				return raycastHit.point;
			}
			return standardCameraTransform.position + standardCameraTransform.forward * 200f;
		}
		else
		{
			return standardCameraTransform.position + standardCameraTransform.forward * 200f;
		}
	}

	public Vector3 GetTargetPoint()
	{
		// Uses Camera.main, while the other overloads use CameraManager's standard camera.
		Transform cameraTransform = Camera.main.transform;
		return cameraTransform.position + cameraTransform.forward * 200f;
	}

	public Vector3 GetTargetPoint(float distance)
	{
		Transform standardCameraTransform = CameraManager.Instance.StandardCameraTransform;
		return standardCameraTransform.position + standardCameraTransform.forward * distance;
	}

	protected virtual void LaunchDrawingAnimation(Vector3 finalPosition, Quaternion finalRotation)
	{
		if (this.weaponDrawSequence != null)
		{
			this.weaponDrawSequence.Kill(false);
		}
		Transform standardCameraTransform = CameraManager.Instance.StandardCameraTransform;
		// Snaps the weapon to a world pose below and to the left of the camera, then tweens its
		// local pose to the final values over pickupDuration. OutBack makes it overshoot slightly.
		base.transform.position = standardCameraTransform.position + standardCameraTransform.rotation * new Vector3(-0.65f, -0.1f, 0.1f);
		base.transform.rotation = standardCameraTransform.transform.rotation * Quaternion.Euler(0f, -90f, 45f);
		this.weaponDrawSequence = DOTween.Sequence();
		this.weaponDrawSequence.Append(base.transform.DOLocalMove(finalPosition, this.pickupDuration, false).SetEase(Ease.OutBack).SetUpdate(UpdateType.Normal));
		this.weaponDrawSequence.Join(base.transform.DOLocalRotateQuaternion(finalRotation, this.pickupDuration).SetEase(Ease.OutBack).SetUpdate(UpdateType.Normal));
		this.weaponDrawSequence.OnStart(new TweenCallback(this.OnWeaponDrawStart));
		this.weaponDrawSequence.OnUpdate(new TweenCallback(this.OnWeaponDrawUpdate));
		this.weaponDrawTimescale = 1f;
		// The object stays hidden until OnWeaponDrawStart reactivates it when the sequence starts.
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// This sequence is not stored, so a later kill of weaponDrawSequence does not stop it.
	/// </summary>
	public void LaunchHideWeaponAnimationHackHackHack()
	{
		if (this.weaponDrawSequence != null)
		{
			this.weaponDrawSequence.Kill(false);
		}
		Vector3 hiddenPosition = new Vector3(-0.65f, -0.8f, -0.1f);
		Quaternion hiddenRotation = Quaternion.Euler(0f, -90f, 45f);
		Sequence sequence = DOTween.Sequence();
		sequence.Append(base.transform.DOLocalMove(hiddenPosition, 1.6f, false).SetEase(Ease.OutBack).SetUpdate(UpdateType.Normal).SetAutoKill(true));
		sequence.Join(base.transform.DOLocalRotateQuaternion(hiddenRotation, 1.6f).SetEase(Ease.OutBack).SetUpdate(UpdateType.Normal).SetAutoKill(true));
	}

	protected void OnWeaponDrawStart()
	{
		base.gameObject.SetActive(true);
	}

	protected virtual void SpeedupWeaponDraw()
	{
		this.weaponDrawTimescale = 5f;
	}

	public virtual void InstantWeaponDraw()
	{
		// Goto(100, true) jumps past the 0.4 second duration to the end and plays. The huge
		// timescale covers any remaining updates.
		this.weaponDrawTimescale = 5555f;
		if (this.weaponDrawSequence != null)
		{
			this.weaponDrawSequence.Goto(100f, true);
			this.weaponDrawSequence.timeScale = 5555f;
		}
	}

	protected void OnWeaponDrawUpdate()
	{
		// With the default 0.4 second duration, the weapon is Ready after about 0.02 seconds. From
		// then on, each update applies the current weaponDrawTimescale.
		if (this.weaponDrawSequence.Elapsed(true) / this.weaponDrawSequence.Duration(true) > 0.05f)
		{
			this.state = WeaponState.Ready;
			this.weaponDrawSequence.timeScale = this.weaponDrawTimescale;
		}
	}

	public virtual bool isWeaponReady()
	{
		// Example: picked up at real time 10 and last attack at Time.time 3 with attackDelay 0.5.
		// Attacking is allowed from real time 10.4, and once Time.time exceeds 3.5.
		return this.state != WeaponState.Drawing && Time.realtimeSinceStartup - this.PickupRealTime >= 0.4f && Time.time - this.attackDelay > this.lastAttackTime;
	}

	public bool isThrowReady()
	{
		// canThrowDelay defaults to 0, so a throw is allowed as soon as Time.time moves past the
		// last attack.
		return this.state != WeaponState.Drawing && Time.realtimeSinceStartup - this.PickupRealTime >= 0.4f && Time.time - this.canThrowDelay > this.lastAttackTime;
	}

	public float getWeaponReadyState()
	{
		// Fraction of the cooldown elapsed: 0.25 seconds after an attack with attackDelay 0.5,
		// this gives 0.5.
		return Mathf.Clamp((Time.time - this.lastAttackTime) / this.attackDelay, 0f, 1f);
	}

	protected void UpdateTweensTimescale()
	{
	}

	public void Recoil()
	{
		// Recoil needs a curve with at least two keys. With RecoilHorizontalMax at 0,
		// recoilHorizontal keeps its previous value.
		if (this.RecoilForce.length > 1)
		{
			this.recoilAnim = true;
			this.recoilAnimElapsedTime = 0f;
			this.recoilForcePrevValue = 0f;
			if (this.RecoilHorizontalMax != 0f)
			{
				this.recoilHorizontal = UnityEngine.Random.RandomRange(-this.RecoilHorizontalMax, this.RecoilHorizontalMax);
			}
		}
	}

	public virtual void ReportKill(int shotId = -1)
	{
	}

	[Header("Weapon")]
	public WeaponState state;

	/// <summary>
	/// Shared by the move and rotate tweens of the draw sequence.
	/// </summary>
	protected float pickupDuration = 0.4f;

	public Pickup throwawayModel;

	public float attackDelay = 0.5f;

	public Vector3 desiredHandPosition;

	public float desiredLookAtFocusDistance;

	protected float lastAttackTime = -1999f;

	protected Sequence weaponDrawSequence;

	public float canThrowDelay;

	public Vector2 attackTimeShiftDurationAmount;

	protected InstantTimeShifter attackTimeShifter;

	/// <summary>
	/// Set on pickup and cleared on the first successful attack.
	/// </summary>
	public bool requiresReclick = true;

	[SerializeField]
	protected AudioClip SFXAttack;

	[SerializeField]
	protected AudioClip SFXNoAmmo;

	[SerializeField]
	protected AudioClip SFXPickup;

	[SerializeField]
	protected AudioClip SFXPickupUnscaled;

	[SerializeField]
	protected AudioClip SFXThrow;

	[SerializeField]
	protected AudioClip SFXReadyToShoot;

	protected List<Animator> AnimationControllers;

	public Transform throwAwaySpawnTransform;

	public Vector3 throwawayPickupRotation = Vector3.zero;

	protected float throwAwaySpawnDistance = 0.3f;

	protected Transform Container;

	private List<MeshFilter> weaponRenderers = new List<MeshFilter>();

	protected Vector3 defaultContainerPosition;

	protected Quaternion defaultContainerRotation;

	protected float PickupRealTime;

	public AnimationCurve RecoilForce = new AnimationCurve();

	public float RecoilHorizontalMax;

	public float RecoilForceScale = 1f;

	public float RecoilTimeScale = 1f;

	private Transform camTransform;

	public bool UseCustomAngularVelocity;

	public Vector3 CustomAngularVelocity = Vector3.zero;

	public bool UseCustomThrowRotation;

	public Vector3 CustomThrowRotationAxis = Vector3.zero;

	public Func<bool> AdditionalShootingCheck;

	private bool recoilAnim;

	private float recoilAnimElapsedTime;

	private float recoilForcePrevValue;

	private float recoilHorizontal;

	protected List<Sequence> animationTweens = new List<Sequence>();

	/// <summary>
	/// 1 when a draw starts, 5 after an attack during the draw, 5555 for an instant draw.
	/// </summary>
	protected float weaponDrawTimescale = 1f;
}
