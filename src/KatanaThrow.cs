/*
 * Trigger reactions of a thrown katana, skipped when DroppedByEnemy is set. Moving faster than
 * 0.1, it breaks glass and shakes the player's glow, or shatters a gun pickup not in its pickup
 * animation; any bullet contact shatters the katana itself. AttachKatanaToBodyPart pins it to a
 * body part with a FixedJoint.
 */
using UnityEngine;

public class KatanaThrow : MonoBehaviour
{
	public GameObject EnemyImpactParticlesPrefab;

	public Rigidbody ParentRigidBody;

	public KatanaPickup KatanaPickup;

	public Collider Trigger;

	public bool DroppedByEnemy;

	private GameObject _bodyPart;

	private Vector3 _positionOffset;

	private Quaternion _rotationOffset;

	public Vector3 GetVelocity()
	{
		return this.ParentRigidBody.velocity;
	}

	public void AttachKatanaToBodyPart(GameObject bodyPart)
	{
		this.KatanaPickup.DisablePhysics(false, false);
		// Turning the trigger off stops further OnTriggerEnter reactions while attached.
		this.Trigger.enabled = false;
		this.KatanaPickup.MakeInstantlyPickable();
		this.KatanaPickup.BodyPart = bodyPart;
		// A new joint is added on each call; the pickup keeps the latest one in FixedJoint.
		this.KatanaPickup.FixedJoint = this.KatanaPickup.gameObject.AddComponent<FixedJoint>();
		// Auto-configuring the anchor keeps the katana at its current pose relative to the body
		// part.
		this.KatanaPickup.FixedJoint.autoConfigureConnectedAnchor = true;
		this.KatanaPickup.FixedJoint.connectedBody = bodyPart.GetComponent<Rigidbody>();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (this.DroppedByEnemy)
		{
			return;
		}
		if (other.gameObject.layer == LayerMask.NameToLayer("Glass"))
		{
			Vector3 velocity = this.ParentRigidBody.velocity;
			if (velocity.magnitude > 0.1f)
			{
				BreakGlass glass = other.gameObject.GetComponent<BreakGlass>();
				glass.Break();
				glass.InitRadialScattering(this.KatanaPickup.transform.position, this.ParentRigidBody.velocity.normalized * 20f);
				MonoBehaviourSingleton<PlayerActionsBase>.Instance.ShakeGlowReaction(0.1f);
			}
		}
		else if (other.gameObject.layer == LayerMask.NameToLayer("Pickups"))
		{
			Vector3 velocity = this.ParentRigidBody.velocity;
			if (velocity.magnitude > 0.1f)
			{
				GunPickup gunPickup = other.gameObject.GetComponent<GunPickup>();
				if (gunPickup == null)
				{
					// The hit collider may belong to a child of the gun, so the parent chain is
					// searched too.
					gunPickup = other.gameObject.GetComponentInParent<GunPickup>();
				}
				if (gunPickup != null && !gunPickup.IsInPickupAnimation)
				{
					gunPickup.Shatter(false);
				}
			}
		}
		else if (other.gameObject.layer == LayerMask.NameToLayer("Bullets"))
		{
			this.KatanaPickup.Shatter(false);
		}
	}
}
