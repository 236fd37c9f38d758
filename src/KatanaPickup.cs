/*
 * A katana lying in the world as a pickup. It plays bounce sounds on environment hits until it
 * comes to rest, shatters when a bullet-layer object hits it, and can be held to an enemy body
 * part by a FixedJoint. When the player or an enemy picks it up, the joint is removed. A delayed
 * call 0.3 seconds later shatters the attached body part, and the fragments inherit that part's
 * motion. It lives on the KatanaPickup layer.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Utilities;

public class KatanaPickup : GunPickup
{
	/// <summary>
	/// This is the body part shattered after pickup. When it is null, nothing is shattered.
	/// </summary>
	public GameObject BodyPart;
	public FixedJoint FixedJoint;
	private Rigidbody rigidbody;
	private GameObject katanaBounceLast;
	/// <summary>
	/// Set on the first slow environment hit to silence further bounces. Pickup clears it.
	/// </summary>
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

	public void SlowDown()
	{
		// This runs once per pickup instance. For example, a velocity of 20 drops to 2, and
		// angular velocity halves.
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

			// Below 0.8 units per second, the first such hit plays the final bounce clip and marks
			// the katana as resting. Faster hits play a random bounce, and once resting, no sound
			// plays.
			if (this.rigidbody.velocity.magnitude < 0.8f && !this.onTheGround)
			{
				// Uses the first contact point as the sound position.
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
		Rigidbody body = base.gameObject.GetComponent<Rigidbody>();
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
		body.isKinematic = isKinematic;
		if (disableInterpolation)
		{
			body.interpolation = RigidbodyInterpolation.None;
		}
	}

	public override bool Pickup()
	{
		// A successful pickup schedules the body-part shatter and drops the joint. onTheGround is
		// cleared either way, so a later landing bounces audibly again.
		bool pickedUp = base.Pickup();
		if (pickedUp)
		{
			MonoBehaviourSingleton<Assets.Scripts.Utilities.DelayedInvokeMarshal>.Instance.Enqueue(new Action(this.ShatterBodyPart), 0.3f, true);
			if (this.FixedJoint != null)
			{
				UnityEngine.Object.Destroy(this.FixedJoint);
				this.FixedJoint = null;
			}
		}
		onTheGround = false;
		return pickedUp;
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
			BriraroAiBodyPart aiBodyPart = this.BodyPart.GetComponent<BriraroAiBodyPart>();
			if (aiBodyPart != null)
			{
				Rigidbody bodyPartRigidbody = this.BodyPart.GetComponent<Rigidbody>();
				List<GameObject> armorFragments = new List<GameObject>();
				// An armored part first breaks its armor, then shatters. Fragments from both cuts
				// get the part's velocity.
				if (aiBodyPart.BodyPartMeshCutter.IsArmored)
				{
					armorFragments = aiBodyPart.BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.BreakArmor, false, true, 0f);
				}

				List<GameObject> fragments = aiBodyPart.BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, false, true, 0f);
				fragments.AddRange(armorFragments);
				for (int i = 0; i < fragments.Count; i++)
				{
					GameObject fragment = fragments[i];
					Rigidbody fragmentBody = fragment.GetComponent<Rigidbody>();
					// Requires Rigidbody components on the body part and on every fragment.
					fragmentBody.velocity = bodyPartRigidbody.velocity;
					fragmentBody.angularVelocity = bodyPartRigidbody.angularVelocity;
				}
			}
		}
	}

	public override void DetachFromEnemy()
	{
		base.DetachFromEnemy();
		// The recursive layer set runs first, and then the KatanaThrow child is moved to Pickups.
		// Reversing the order would overwrite the child's layer.
		base.gameObject.SetLayerRecursively(LayerMask.NameToLayer("KatanaPickup"));
		KatanaThrow katanaThrow = base.GetComponentInChildren<KatanaThrow>();
		katanaThrow.gameObject.layer = LayerMask.NameToLayer("Pickups");
	}
}
