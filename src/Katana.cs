/*
 * A melee katana that, on Attack, casts rays forward from the standard camera and sends each hit
 * to bullet, shatterable, glass, gun-pickup or enemy body-part handling. Start builds a dummy
 * pivot with a child subdummy. Update aims the Container at the subdummy every frame, so tweening
 * the dummy's rotation swings the blade. LaunchAttackAnimation rotates the dummy, then its
 * completion callback runs SwingReturnAnimation to tween everything back, toggling the swing trail
 * around the two phases. Throwing spawns a pickup, hides the held katana and destroys the dummy.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class Katana : MeleeWeapon
{
	/// <summary>
	/// This is the pivot built in Start. Rotating it carries subdummy, which Update uses as the
	/// Container's look target.
	/// </summary>
	private Transform dummy;

	private Transform subdummy;

	private bool isCutting;

	private Quaternion defaultDummyRotation;
	[Header("Katana")]

	public AudioClip[] swingSounds;

	/// <summary>
	/// Cleared at the start of each cast pass and set after the first living body part is struck,
	/// so one swing reacts on at most one body part.
	/// </summary>
	private bool ignoreBodyParts;

	public Transform TrailSocket;

	public GameObject SwingTrailPrefab;

	private TrailController currentTrailController;

	/// <summary>
	/// Static, so all katanas share one real-time stamp and the hit sound plays at most once per
	/// 0.1 seconds.
	/// </summary>
	private static float lastSliceSound;

	protected override void Awake()
	{
		base.Awake();
		// Assigned after base.Awake, so this value replaces any value assigned there.
		this.force = 5f;
	}

	protected override void Start()
	{
		this.dummy = new GameObject().transform;
		GameObject subdummyObject = new GameObject();
		subdummyObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		this.subdummy = subdummyObject.transform;
		this.subdummy.parent = this.dummy;
		this.dummy.name = "KatanaAnimationDummy";
		this.subdummy.gameObject.layer = LayerMask.NameToLayer("Weapon");
		// Requires the weapon to have a grandparent transform when Start runs.
		this.dummy.parent = base.transform.parent.parent;
		this.dummy.localPosition = new Vector3(0f, 0f, 0f);
		this.dummy.localRotation = Quaternion.Euler(281f, 18f, -4f);
		// The subdummy sits 5 local units along the dummy's Z axis, so turning the dummy sweeps
		// the look target along an arc.
		this.subdummy.localPosition = new Vector3(0f, 0f, 5f);
		// Matches the initial rotation above. SwingReturnAnimation tweens the dummy back to it.
		this.defaultDummyRotation = Quaternion.Euler(281f, 18f, -4f);
		this.swingSounds = new AudioClip[]
			{AudioManager.AudioClips["Sounds/Source/R_katana_whoosh"]};
	}

	protected override void Update()
	{
		if (this.Container != null)
		{
			// Aim at the swinging subdummy, roll 90 degrees, then pin local Z euler to -30 so the
			// blade's roll stays fixed while pitch and yaw follow the dummy.
			this.Container.transform.LookAt(this.subdummy.position);
			this.Container.transform.localRotation *= Quaternion.Euler(0f, 0f, -90f);
			Vector3 eulerAngles = this.Container.localRotation.eulerAngles;
			eulerAngles.z = -30f;
			this.Container.transform.localRotation = Quaternion.Euler(eulerAngles);
		}

		base.Update();
	}

	public override void Attack(Ray ray, LayerMask mask)
	{
		if (this.state == WeaponState.Thrown || !this.isWeaponReady())
		{
			return;
		}
		AnalProbe.ActionListBuilder.Append("1");
		base.SolidifyRigidbodies(this.attackingPlaneRange);
		// Passing false runs the real hit pass. A test pass would only fade in the pickup
		// highlights.
		this.AttackWithCapsuleCast(false);
		// The animation, glow shake and time shift start only when reAttackTimer is not positive.
		// The swing sound and trail still play on every accepted attack.
		if (this.reAttackTimer <= 0f)
		{
			this.lastAttackTime = Time.time;
			this.LaunchAttackAnimation();
			MonoBehaviourSingleton<PlayerActionsBase>.Instance.ShakeGlowReaction(2f, 0.5f);
			TimeControl.GetNewSimplifiedTimeShifter(this.attackTimeShiftDurationAmount.x,
				this.attackTimeShiftDurationAmount.y);
		}
		MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(this.swingSounds[UnityEngine.Random.Range(0, this.swingSounds.Length)], default(Vector3?), 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxEnvironment, 128, false, false, true, true);

		GameObject trailObject = PoolerScript.Instance.GetObject(this.SwingTrailPrefab);
		// Releases the previous trail from the socket before the new pooled one is attached, so
		// only the newest trail follows the blade.
		if (currentTrailController != null)
		{
			currentTrailController.Parent = null;
		}

		this.currentTrailController = trailObject.GetComponent<TrailController>();
		this.currentTrailController.Parent = this.TrailSocket;
		base.Attack(ray, mask);
	}

	/// <summary>
	/// Uses two RaycastAll calls along the camera's forward axis. The first reaches
	/// attackingPlaneRange plus 0.1 and feeds bullets and general targets. The second reaches 1.7
	/// units and only handles gun pickups.
	/// </summary>
	private void AttackWithCapsuleCast(bool test = false)
	{
		Transform standardCameraTransform = CameraManager.Instance.StandardCameraTransform;
		Vector3 rightPoint = standardCameraTransform.position + standardCameraTransform.right * this.attackingPlaneWidth * 0.5f;
		Vector3 leftPoint = standardCameraTransform.position + standardCameraTransform.right * -1f *
			              this.attackingPlaneWidth * 0.5f;
		rightPoint -= standardCameraTransform.forward * 0.1f;
		leftPoint -= standardCameraTransform.forward * 0.1f;
		Quaternion rotation = Quaternion.AngleAxis(this.attackingPlaneAngle, standardCameraTransform.forward);
		rightPoint = rotation * (rightPoint - standardCameraTransform.position) + standardCameraTransform.position;
		leftPoint = rotation * (leftPoint - standardCameraTransform.position) + standardCameraTransform.position;
		RaycastHit[] hits = Physics.RaycastAll(new Ray(standardCameraTransform.position, standardCameraTransform.forward),
			this.attackingPlaneRange + 0.1f);
		this.ignoreBodyParts = false;
		for (int i = 0; i < hits.Length; i++)
		{
			// Bullets must lie strictly within attackingPlaneRange, while AttackGameObject also
			// sees the extra 0.1 margin. With a range of 3, a bullet at 3.05 is skipped, but a
			// glass pane at 3.05 still breaks.
			if (hits[i].distance < this.attackingPlaneRange * 1f)
			{
				this.AttackBullets(hits[i].collider.gameObject, hits[i].point, base.gameObject, test);
			}

			this.AttackGameObject(hits[i].collider.gameObject, hits[i].point, base.gameObject, test);
		}

		hits = Physics.RaycastAll(new Ray(standardCameraTransform.position, standardCameraTransform.forward), 1.7f);
		for (int j = 0; j < hits.Length; j++)
		{
			this.AttackGameObjectOnlyPickups(hits[j].collider.gameObject, hits[j].point, base.gameObject, test);
		}
	}

	/// <summary>
	/// In test mode this only highlights the pickup. Otherwise it shatters the pickup with the
	/// slice sound and a strong glow shake.
	/// </summary>
	private void AttackGameObjectOnlyPickups(GameObject g, Vector3 point, GameObject planeGameObject, bool test)
	{
		GunPickup pickup = g.GetComponent<GunPickup>();
		if (pickup != null)
		{
			if (test)
			{
				pickup.AvailablePickupEffectFadeIn();
			}
			else
			{
				this.PlaySliceSound();
				pickup.Shatter(false);
				MonoBehaviourSingleton<PlayerActionsBase>.Instance.ShakeGlowReaction(2f, 5.5f);
			}
		}
	}

	public void AttackBullets(GameObject g, Vector3 point, GameObject planeGameObject, bool test)
	{
		Bullet bullet = g.GetComponent<Bullet>();
		if (bullet != null)
		{
			if (test)
			{
				bullet.AvailablePickupEffectFadeIn();
			}
			else
			{
				// The cut uses the katana's right axis, so the slice follows the blade
				// orientation.
				bullet.SliceInHalf(planeGameObject.transform.right.normalized, 0f, true);
				// Recording is started before each increment, so every sliced bullet adds one to
				// SliceAndDice progress.
				AchievementsSystem.StartRecording(AchievementId.SliceAndDice, null);
				AchievementsSystem.IncrementAchievementProgress(AchievementId.SliceAndDice, 1, null);
				MonoBehaviourSingleton<PlayerActionsBase>.Instance.ShakeGlowReaction(2f, 5.5f);
			}
		}
	}

	public virtual void AttackGameObject(GameObject g, Vector3 point, GameObject planeGameObject, bool test)
	{
		bool hitSomething = false;
		BriraroAiBodyPart bodyPart = g.GetComponent<BriraroAiBodyPart>();
		if (bodyPart == null)
		{
			// Falls back to the custom head lookup when the collider carries no body part
			// directly.
			bodyPart = CustomEnemyHead.GetBodyPartFromCustomHeadCollider(g);
		}

		// Only the first matching branch runs, in the order Shatterable, BreakGlass, GunPickup,
		// then body part. An object with several of these components reacts only to the earliest
		// one.
		if (g.GetComponent<Shatterable>() != null)
		{
			if (!test)
			{
				Shatterable shatterable = g.GetComponent<Shatterable>();
				// The cut plane has the katana's up axis as its normal and passes through the
				// midpoint between the katana and the hit object.
				Plane plane = new Plane(planeGameObject.transform.up,
					(planeGameObject.transform.position + g.transform.position) * 0.5f);
				shatterable.ShatterPlanar(plane);
				this.PlaySliceSound();
				hitSomething = true;
			}
		}
		else if (g.GetComponent<BreakGlass>() != null)
		{
			if (!test)
			{
				BreakGlass glass = g.GetComponent<BreakGlass>();
				// The sign starts at -1 and flips to +1 when a point 0.5 units behind the camera
				// lies on the negative side of the glass's right axis. For example, if the dot
				// product is -0.3, the scatter goes along +GetSmallestDimensionNormal.
				float scatterSign = -1f;
				Transform standardCameraTransform = CameraManager.Instance.StandardCameraTransform;
				Vector3 pointBehindCamera = standardCameraTransform.position - standardCameraTransform.forward * 0.5f;
				Vector3 glassToPoint = pointBehindCamera - glass.gameObject.transform.position;
				Vector3 right = glass.gameObject.transform.right;
				if (Vector3.Dot(glassToPoint, right) < 0f)
				{
					scatterSign = -scatterSign;
				}

				glass.Break();
				glass.InitPlanarScattering(point, -planeGameObject.transform.up,
					-planeGameObject.transform.right, glass.GetSmallestDimensionNormal() * scatterSign);
				this.PlaySliceSound();
				hitSomething = true;
			}
		}
		else if (g.GetComponent<GunPickup>() != null)
		{
			if (test)
			{
				g.GetComponent<GunPickup>().AvailablePickupEffectFadeIn();
			}
			else
			{
				this.PlaySliceSound();
				g.GetComponent<GunPickup>().Shatter(false);
				hitSomething = true;
			}
		}
		else if (bodyPart && !this.ignoreBodyParts && !bodyPart.GetBody().controller.IsDead)
		{
			if (test)
			{
				bodyPart.GetBody().AvailablePickupEffectFadeIn();
			}
			else
			{
				bodyPart.KatanaAttackReaction(this.GetPushDirection());
				this.PlaySliceSound();
				hitSomething = true;
				// Blocks further body-part reactions for the rest of this cast pass.
				this.ignoreBodyParts = true;
			}
		}

		if (hitSomething)
		{
			MonoBehaviourSingleton<PlayerActionsBase>.Instance.ShakeGlowReaction(2f, 5.5f);
		}
	}

	public override Vector3 GetPushDirection()
	{
		// Picks a random camera-space vector: x in [-1,1], y in [0.5,1], z = 1. For example, (0,
		// 0.75, 1) normalizes to (0, 0.6, 0.8), a push forward and upward.
		Vector3 direction = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(0.5f, 1f), 1f);
		direction.Normalize();
		// The Vector3 converts to a Vector4 with w = 0, so the matrix rotates and scales the
		// direction without adding the camera position.
		direction = CameraManager.Instance.StandardCameraTransform.localToWorldMatrix * direction;
		return direction;
	}

	private void PlaySliceSound()
	{
		// The timestamp updates only when the clip plays, so hits inside the 0.1-second window are
		// silent.
		if (Time.realtimeSinceStartup > Katana.lastSliceSound + 0.1f)
		{
			MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["Sounds/Source/katana_hit"], default(Vector3?), 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxEnvironment, 128, false, false, true, true);
			Katana.lastSliceSound = Time.realtimeSinceStartup;
		}
	}

	public override void SpawnThrowAway()
	{
		// Spawns the pickup in front of the camera at throwAwaySpawnDistance, rolled 180 degrees
		// from the camera's rotation, and launches it forward at 45 units per second.
		this.throwAwaySpawnTransform = Camera.main.transform;
		Vector3 direction = this.throwAwaySpawnTransform.position - Camera.main.transform.position;
		direction = Camera.main.transform.forward;
		Pickup throwawayGameObject = this.GetThrowawayGameObject();
		if (throwawayGameObject == null)
		{
			return;
		}
		throwawayGameObject.GetComponent<Rigidbody>().isKinematic = false;
		throwawayGameObject.transform.position = Camera.main.transform.position + direction * this.throwAwaySpawnDistance;
		throwawayGameObject.transform.rotation =
			Quaternion.Euler(
				this.throwAwaySpawnTransform.rotation.eulerAngles + new Vector3(0f, 0f, 180f));
		throwawayGameObject.transform.SetParent(Folders.Pickups);
		// The held katana is deactivated and set to be destroyed after 5 seconds before it leaves
		// the hand, so its Update stops before SpawnThrowawayAdditional destroys the dummy.
		base.gameObject.SetActive(false);
		UnityEngine.Object.Destroy(base.gameObject, 5f);
		HandManager.THIS.RemoveWeapon(true, false);
		if (throwawayGameObject != null)
		{
			Rigidbody body = throwawayGameObject.GetComponent<Rigidbody>();
			body.velocity = Camera.main.transform.forward.normalized * 45f;
			body.maxAngularVelocity = 10f;
			// This is a 2 rad/s spin around the camera's right axis, below the 10 rad/s cap set
			// above.
			body.angularVelocity =
				Camera.main.transform.rotation * new Vector3(2f, 0f, 0f);
			throwawayGameObject.GetComponent<GunPickup>().SetJustThrownByPlayer(true);
			throwawayGameObject.GetComponent<GunPickup>().unpickableByEnemy = false;
			this.SpawnThrowawayAdditional(throwawayGameObject);
		}
	}

	protected override void LaunchAttackAnimation()
	{
		this.LaunchAnimationTrigger("Attack");
		// The swing phase lasts attackDelay × 0.9 × 0.3. For example, an attackDelay of 0.5 gives
		// 0.135 seconds.
		float delayFactor = 0.9f;
		this.ClearAnimationTweens();
		Sequence sequence = DOTween.Sequence();
		float swingDuration = this.attackDelay * delayFactor;
		// Snaps the dummy and Container to the wind-up pose, so each swing starts from the same
		// place whatever the previous tween left.
		this.dummy.localRotation = Quaternion.Euler(330f, 135f, 0f);
		this.Container.localPosition = this.defaultContainerPosition + new Vector3(-0.3f, 0.45f, 0f);
		sequence.Append(this.dummy
			.DOLocalRotateQuaternion(Quaternion.Euler(7f, 326f, 0f), swingDuration * 0.3f).SetEase(Ease.Linear).OnComplete(this.SwingReturnAnimation));
		sequence.Join(this.Container
			.DOLocalMove(new Vector3(0.6f, -0.1f, 0f), swingDuration * 0.3f).SetEase(Ease.Linear));
		this.animationTweens.Add(sequence);
		// The trail turns on 0.02 seconds into the swing and off again as the return begins.
		base.Invoke("ActivateTrail", 0.02f);
	}

	private void SwingReturnAnimation()
	{
		// The return uses 2.9 × attackDelay. With an attackDelay of 0.5, that is 1.45 seconds: the
		// dummy waits 0.725 seconds, moves for 1.015 seconds, then rotates for 1.015 seconds. The
		// Container moves for 1.45 seconds, then rotates for 1.45 seconds.
		float delayFactor = 2.9f;
		Sequence sequence = DOTween.Sequence();
		float returnDuration = this.attackDelay * delayFactor;
		this.ClearAnimationTweens();
		sequence.PrependInterval(returnDuration * 0.5f);
		sequence.Append(this.dummy.DOLocalMove(Vector3.zero, returnDuration * 0.7f).SetEase(Ease.InOutBack));
		sequence.Append(this.dummy.DOLocalRotateQuaternion(this.defaultDummyRotation, returnDuration * 0.7f)
			.SetEase(Ease.InOutBack));
		this.animationTweens.Add(sequence);
		sequence = DOTween.Sequence();
		sequence.Append(this.Container.DOLocalMove(this.defaultContainerPosition, returnDuration * 1f).SetEase(Ease.InOutBack));
		sequence.Append(this.Container.DOLocalRotateQuaternion(this.defaultContainerRotation, returnDuration * 1f)
			.SetEase(Ease.InOutBack));
		this.animationTweens.Add(sequence);
		base.Invoke("DeactivateTrail", 0.001f);
	}

	private void ActivateTrail()
	{
		if (trail)
		{
			trail.isActive = true;
		}
	}

	private void DeactivateTrail()
	{
		if (trail)
			trail.isActive = false;
	}

	/// <summary>
	/// Marks the thrown pickup as unused and removes the animation dummy, which no other object
	/// owns.
	/// </summary>
	protected override void SpawnThrowawayAdditional(Pickup thrownGun)
	{
		GunPickup gunPickup = (GunPickup)thrownGun;
		gunPickup.used = false;
		UnityEngine.Object.Destroy(this.dummy.gameObject);
	}
}
