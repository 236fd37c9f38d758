using System;
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Utilities;

/// <summary>
/// Katana pickup: plays bounce sounds until it settles, can be slowed once, and shatters the body
/// part it is joined to when picked up.
/// </summary>
public class KatanaPickup : GunPickup
{
	public GameObject BodyPart;
	public FixedJoint FixedJoint;
	private Rigidbody rigidbody;
	private GameObject katanaBounceLast;
	private bool onTheGround;
	private bool slowedDown;
	private List<GameObject> katanaBounceClips = new List<GameObject>();

	private void Awake()
	{
	}

	public override void Start()
	{
		base.Start();
		this.katanaBounceClips.Add(AudioManager.AudioClipsGameObjects["Sounds/katana_bounce_1"]);
		this.katanaBounceClips.Add(AudioManager.AudioClipsGameObjects["Sounds/katana_bounce_2"]);
		this.katanaBounceClips.Add(AudioManager.AudioClipsGameObjects["Sounds/katana_bounce_3"]);
		this.katanaBounceLast = AudioManager.AudioClipsGameObjects["Sounds/katana_bounce_last"];
	}

	/// <summary>
	/// Applies at most once per pickup instance: linear speed drops to a tenth, spin to half.
	/// </summary>
	public void SlowDown()
	{
		if (!this.slowedDown)
		{
			if (this.rigidbody == null)
			{
				this.rigidbody = base.gameObject.GetComponent<Rigidbody>();
			}

			if (this.rigidbody != null)
			{
				this.rigidbody.velocity *= 0.1f;
				this.rigidbody.angularVelocity *= 0.5f;
			}

			this.slowedDown = true;
		}
	}

	private void OnCollisionEnter(Collision col)
	{
		// Any bullet hit shatters the pickup; an environment hit in the same collision still plays
		// a bounce sound.
		if (col.gameObject.layer == LayerMask.NameToLayer("Bullets"))
		{
			this.Shatter(false);
		}

		if (col.gameObject.layer == LayerMask.NameToLayer("Environment"))
		{
			if (this.rigidbody == null)
			{
				this.rigidbody = base.gameObject.GetComponent<Rigidbody>();
			}

			// Under 0.8 units per second counts as landed; after that no more bounce sounds play
			// until it is picked up again.
			if (this.rigidbody.velocity.magnitude < 0.8f && !this.onTheGround)
			{
				// contacts[0] assumes the collision reports at least one contact point.
				MonoBehaviourSingleton<AudioManager>.Instance.PlaySound(this.katanaBounceLast, col.contacts[0].point, 0f, 128, false);
				this.onTheGround = true;
			}
			else if (!this.onTheGround)
			{
				MonoBehaviourSingleton<AudioManager>.Instance.PlaySound(this.katanaBounceClips[UnityEngine.Random.Range(0, this.katanaBounceClips.Count)], col.contacts[0].point, 0f, 128, false);
			}
		}
	}

	protected override int GetPickupLayer()
	{
		return LayerMask.NameToLayer("KatanaPickup");
	}

	public void DisablePhysics(bool isKinematic = true, bool disableInterpolation = true)
	{
		Rigidbody component = base.gameObject.GetComponent<Rigidbody>();
		component.velocity = Vector3.zero;
		component.angularVelocity = Vector3.zero;
		component.isKinematic = isKinematic;
		if (disableInterpolation)
		{
			component.interpolation = RigidbodyInterpolation.None;
		}
	}

	public override bool Pickup()
	{
		// The body part shatters 0.3 s later and the joint holding it is removed only when pickup
		// succeeded; the ground flag resets either way.
		bool flag = base.Pickup();
		if (flag)
		{
			MonoBehaviourSingleton<Assets.Scripts.Utilities.DelayedInvokeMarshal>.Instance.Enqueue(new Action(this.ShatterBodyPart), 0.3f, true);
			if (this.FixedJoint != null)
			{
				UnityEngine.Object.Destroy(this.FixedJoint);
				this.FixedJoint = null;
			}
		}
		onTheGround = false;
		return flag;
	}

	public override void OnEnemyPickup()
	{
		MonoBehaviourSingleton<Assets.Scripts.Utilities.DelayedInvokeMarshal>.Instance.Enqueue(new Action(this.ShatterBodyPart), 0.3f, true);
		if (this.FixedJoint != null)
		{
			UnityEngine.Object.Destroy(this.FixedJoint);
			this.FixedJoint = null;
		}
	}

	public void ShatterBodyPart()
	{
		if (this.BodyPart != null)
		{
			BriraroAiBodyPart component = this.BodyPart.GetComponent<BriraroAiBodyPart>();
			if (component != null)
			{
				Rigidbody component2 = this.BodyPart.GetComponent<Rigidbody>();
				List<GameObject> list = new List<GameObject>();
				if (component.BodyPartMeshCutter.IsArmored)
				{
					list = component.BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.BreakArmor, false, true, 0f);
				}

				List<GameObject> list2 = component.BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, false, true, 0f);
				// Armour pieces, if any, are shattered too and get the same velocity as the body
				// part so all fragments keep its motion.
				list2.AddRange(list);
				for (int i = 0; i < list2.Count; i++)
				{
					GameObject gameObject = list2[i];
					Rigidbody component3 = gameObject.GetComponent<Rigidbody>();
					component3.velocity = component2.velocity;
					component3.angularVelocity = component2.angularVelocity;
				}
			}
		}
	}

	public override void DetachFromEnemy()
	{
		base.DetachFromEnemy();
		base.gameObject.SetLayerRecursively(LayerMask.NameToLayer("KatanaPickup"));
		KatanaThrow componentInChildren = base.GetComponentInChildren<KatanaThrow>();
		// The whole hierarchy moves to the katana pickup layer, then the KatanaThrow child alone
		// is put on the general pickups layer.
		componentInChildren.gameObject.layer = LayerMask.NameToLayer("Pickups");
	}
}
