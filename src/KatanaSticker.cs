/*
 * Makes a thrown katana stick into surfaces and wobble. Until nailed, each frame it checks the
 * katana's rigidbody; above the magnitude threshold it casts a ray along the blade from
 * RaycastStart to RaycastEnd against four layers. Hitting glass breaks it and lets the katana fly
 * on; any other hit nails it: physics off, pivot and normal stored, sound, particles and an AI
 * alert, plus a swing angle. Once nailed, the katana swings back and forth around the pivot,
 * halving angle and speed after each half swing, for totalLoops forward swings.
 */
using System;
using UnityEngine;

public class KatanaSticker : MonoBehaviour
{
	public Transform RaycastStart;

	public Transform RaycastEnd;

	public GameObject WallImpactParticles;

	public Vector3 ParticlesSpawnPointOffset;

	public KatanaPickup KatanaPickup;

	public float rotationSpeed = 500f;

	public int totalLoops = 5;

	public float magnitude = 2f;

	private Vector3 pivot;
	private Vector3 surfaceNormal;
	private Vector3 surfaceTangent;

	private float angle;
	private float currentAngle;
	private Vector3 axis;

	private bool backwards;
	private bool nailed;
	private int loops;

	private void Update()
	{
		if (!this.nailed)
		{
			Rigidbody body = this.KatanaPickup.GetComponent<Rigidbody>();
			if (body != null)
			{
				Vector3 velocity = body.velocity;
				if (velocity.magnitude > this.magnitude)
				{
					int layerMask = 0;
					layerMask = 0;
					// Each named layer adds its bit, so the ray only hits Environment, Smashers,
					// Props or Glass.
					layerMask |= 1 << LayerMask.NameToLayer("Environment");
					layerMask |= 1 << LayerMask.NameToLayer("Smashers");
					layerMask |= 1 << LayerMask.NameToLayer("Props");
					layerMask |= 1 << LayerMask.NameToLayer("Glass");
					RaycastHit raycastHit;
					Vector3 blade = RaycastEnd.position - RaycastStart.position;
					// The ray length equals the blade length, so only surfaces within the blade's
					// span count.
					if (Physics.Raycast(this.RaycastStart.position, blade.normalized, out raycastHit, blade.magnitude, layerMask))
					{
						BreakGlass breakGlass = raycastHit.collider.gameObject.GetComponent<BreakGlass>();
						if (breakGlass != null)
						{
							breakGlass.Break();
							// The scatter direction is the reversed velocity.
							breakGlass.InitRadialScattering(raycastHit.point, body.velocity * -1f);
						}
						else
						{
							this.KatanaPickup.DisablePhysics(true, true);
							this.KatanaPickup.MakeInstantlyPickable();
							this.nailed = true;
							this.pivot = raycastHit.point;
							this.surfaceNormal = raycastHit.normal;
							// When the normal is exactly up, right is used instead, since crossing
							// up with up would give a zero vector.
							this.surfaceTangent = Vector3.Cross((!this.surfaceNormal.Equals(Vector3.up)) ? this.surfaceNormal : Vector3.right, Vector3.up);
							MonoBehaviourSingleton<AudioManager>.Instance.PlaySound(AudioManager.AudioClipsGameObjects["Sounds/katana_wall_hit"], this.pivot, 0f, 128, false);
							Vector3 bladeDirection = (this.pivot - this.KatanaPickup.transform.position).normalized;
							Vector3 inwardNormal = -this.surfaceNormal;
							// Angle in degrees between the katana-to-pivot direction and the
							// inward normal; e.g. 30 degrees off the normal gives 30, scaled by
							// 1.5 to a first swing of 45.
							this.angle = 57.29578f * (float)Math.Acos((double)Vector3.Dot(bladeDirection, inwardNormal));
							// The swing axis is perpendicular to both directions, so rotating
							// about it moves the blade toward the inward normal.
							this.axis = Vector3.Cross(bladeDirection, inwardNormal);
							this.currentAngle = 0f;
							this.angle *= 1.5f;
							StaticParticles.InstantiateParticles(this.WallImpactParticles, this.pivot + this.ParticlesSpawnPointOffset, Quaternion.FromToRotation(Vector3.up, inwardNormal), null, 0);
							BriraroAiManager.CURRENT.AlertInRadius(base.transform.position, 5f, 0.2f, 5f);
						}
					}
				}
			}
		}
		else if (this.nailed && this.totalLoops > this.loops)
		{
			float swingStep = 0f;
			if (!this.backwards)
			{
				if (this.currentAngle < this.angle)
				{
					// Steps are not clamped, so the last step of a half swing can overshoot its
					// target by up to one frame's step.
					swingStep = this.rotationSpeed * Time.deltaTime;
					this.currentAngle += swingStep;
					if (this.currentAngle >= this.angle)
					{
						this.backwards = true;
						this.angle *= 0.5f;
						this.rotationSpeed *= 0.5f;
						this.currentAngle = 0f;
						// Only forward swings count: with 45 degrees at 500 and totalLoops 5,
						// swings go 45, 22.5 back, 11.25 and so on, stopping after the fifth
						// forward swing.
						this.loops++;
					}
				}
			}
			else if (this.currentAngle < this.angle)
			{
				swingStep = this.rotationSpeed * Time.deltaTime;
				this.currentAngle += swingStep;
				// Backward half swings rotate the other way around the same axis.
				swingStep = -swingStep;
				if (this.currentAngle >= this.angle)
				{
					this.backwards = false;
					this.angle *= 0.5f;
					this.rotationSpeed *= 0.5f;
					this.currentAngle = 0f;
				}
			}
			this.KatanaPickup.transform.RotateAround(this.pivot, axis, swingStep);
		}
	}
}
