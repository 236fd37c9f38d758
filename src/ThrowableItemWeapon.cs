/*
 * Turns a picked-up item into a held throwable weapon. Pickup keeps the ground object as the model
 * to throw away, then builds a shadowless copy parented to this weapon, with every material slot
 * replaced by one shared material, kinematic physics and the pickup and collider components
 * removed. It also copies the item's throw-rotation settings onto the weapon. Attack throws once
 * the weapon is ready, and GetThrowawayGameObject reactivates the stored ground object for
 * throwing. LaunchDrawingAnimation starts the weapon at a pose relative to the camera and builds a
 * tween to its final local pose.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;

public class ThrowableItemWeapon : Weapon
{
	[Header("ThrowableItemWeapon")]
	public Pickup groundObject;
	public Material fovIndependentMaterial;

	private Material[] tempMaterials;

	protected bool startRecordingOnPickup = true;

	protected override void Awake() {
		base.Awake();
		// Set after base.Awake so this short distance replaces whatever the base setup assigned.
		throwAwaySpawnDistance = 0.075f;
	}

	public override void Attack(Ray ray, LayerMask mask) {
		if (isWeaponReady()) {
			Throw();
			AnalProbe.ActionListBuilder.Append("t");
			MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(SFXAttack);
		}
	}

	public override Pickup GetThrowawayGameObject() {
		// The stored ground object is reactivated and flagged to skip its pickup-animation
		// handling before being handed back.
		groundObject.gameObject.SetActive(true);
		ThrowableItem throwableItem = groundObject.GetComponent<ThrowableItem>();
		if (throwableItem != null) {
			throwableItem.SkipOnWeaponPickupAnimationComplete = true;
		}
		return groundObject;
	}

	public override void Pickup(GunPickup pickup, bool silent = false) {
		base.Pickup(pickup, silent);
		// Items picked up from the DeadEnemies layer are first detached from the enemy they belong
		// to.
		if (pickup.gameObject.layer == LayerMask.NameToLayer("DeadEnemies")) {
			pickup.DetachFromEnemy();
		}
		Crosshair2D.Instance.SetCrosshairType(CrosshairType.Gun, forcePunch: false);
		groundObject = pickup;
		throwawayModel = groundObject;
		// The flag is raised only around Instantiate so the copy's creation does not report
		// missing material definitions, then lowered straight after.
		MonoBehaviourSingleton<MaterialDefinitions>.Instance.IgnoreNoMaterialDefinitionError = true;
		Pickup heldCopy = Object.Instantiate(groundObject);
		MonoBehaviourSingleton<MaterialDefinitions>.Instance.IgnoreNoMaterialDefinitionError = false;
		Renderer[] renderers = heldCopy.GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in renderers) {
			renderer.shadowCastingMode = ShadowCastingMode.Off;
			// Unity returns a copy of sharedMaterials, so the edits take effect only when the
			// array is assigned back below.
			Material[] sharedMaterials = renderer.sharedMaterials;
			for (int j = 0; j < renderer.sharedMaterials.Length; j++) {
				sharedMaterials[j] = MonoBehaviourSingleton<MaterialDefinitions>.Instance.Definitions[3].Material;
			}
			renderer.sharedMaterials = sharedMaterials;
			RendererWrapper wrapper = renderer.GetComponent<RendererWrapper>();
			if (wrapper != null) {
				wrapper.Destroy();
			}
		}
		// The pickup must be a ThrowableItem, because its container position, rotation and throw
		// settings are read without a null check.
		ThrowableItem throwableItem = pickup as ThrowableItem;
		heldCopy.transform.parent = base.transform;
		heldCopy.transform.localPosition = throwableItem.weaponContainerPosition;
		heldCopy.transform.localRotation = Quaternion.Euler(throwableItem.weaponContainerRotationEuler);
		heldCopy.name = "Container";
		Rigidbody body = heldCopy.GetComponent<Rigidbody>();
		if (body != null) {
			body.isKinematic = true;
		}
		// The copy is stripped while its GunPickup still exists; the Destroy calls remove
		// components only at the end of the frame.
		heldCopy.gameObject.GetComponent<GunPickup>().StripToUseAsAWeapon();
		Object.Destroy(heldCopy.gameObject.GetComponent<GunPickup>());
		Object.Destroy(heldCopy.gameObject.GetComponent<Collider>());
		heldCopy.gameObject.layer = LayerMask.NameToLayer("Weapon");
		UseCustomAngularVelocity = throwableItem.UseCustomAngularVelocity;
		CustomAngularVelocity = throwableItem.CustomAngularVelocity;
		UseCustomThrowRotation = throwableItem.UseCustomThrowRotation;
		CustomThrowRotationAxis = throwableItem.CustomThrowRotationAxis;
		heldCopy.gameObject.SetActive(true);
		SetupContainer();
	}

	protected override void LaunchDrawingAnimation(Vector3 finalPosition, Quaternion finalRotation) {
		// A running draw tween is killed so two sequences never drive the transform at once.
		if (weaponDrawSequence != null) {
			weaponDrawSequence.Kill();
		}
		Transform standardCameraTransform = CameraManager.Instance.StandardCameraTransform;
		// The start offset is in camera space: 0.7 to the left, 0.2 below and 0.65 ahead of the
		// camera.
		base.transform.position = standardCameraTransform.position + standardCameraTransform.rotation * new Vector3(-0.7f, -0.2f, 0.65f);
		base.transform.rotation = standardCameraTransform.transform.rotation * Quaternion.Euler(-10f, -30f, -30f);
		weaponDrawSequence = DOTween.Sequence().OnStart(OnWeaponDrawStart).OnUpdate(OnWeaponDrawUpdate);
		weaponDrawSequence.Append(base.transform.DOLocalMove(finalPosition, pickupDuration).SetEase(Ease.OutBack));
		// Join runs the rotation alongside the move, so both finish together after pickupDuration.
		weaponDrawSequence.Join(base.transform.DOLocalRotateQuaternion(finalRotation, pickupDuration).SetEase(Ease.OutBack));
		weaponDrawTimescale = 1f;
		base.gameObject.SetActive(value: false);
	}
}
