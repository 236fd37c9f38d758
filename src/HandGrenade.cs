/*
 * A one-shot throwable gun: firing throws the weapon itself, and the fuse state moves between its
 * held and thrown forms through their Explosive components. Start copies the countdown from the
 * throwaway model, Pickup copies state and timer from the picked-up object, and each throw copies
 * the timer onto the spawned pickup. The pickup is armed only when the throw came through Fire.
 */
using Assets.Scripts.Utilities;
using UnityEngine;

public class HandGrenade : Gun
{
	private bool throwArmed;

	protected override void Start()
	{
		this.ammoCount = 1;
		base.gameObject.GetComponent<Explosive>().countdown = this.throwawayModel.GetComponent<Explosive>().countdown;
	}

	/// <summary>
	/// The empty override keeps the base Gun per-frame logic from running for this weapon.
	/// </summary>
	protected override void Update()
	{
		
	}

	protected override void Fire(Ray ray, LayerMask mask, Gun weapon = null)
	{
		this.ThrowArmed();
		MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(this.SFXAttack, new Vector3?(GameObject.FindWithTag("Player").transform.position), 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxEnvironment, 128, false, false, true, true);
	}

	public void ThrowArmed()
	{
		this.throwArmed = true;
		this.Throw();
	}

	protected override void SpawnThrowawayAdditional(Pickup thrownGun)
	{
		Explosive thrownExplosive = thrownGun.GetComponent<Explosive>();
		thrownExplosive.timer = base.gameObject.GetComponent<Explosive>().timer;
		// Only ThrowArmed sets this flag. A throw that bypasses it still carries the timer, but
		// the grenade lands unarmed.
		if (this.throwArmed)
		{
			thrownExplosive.Arm();
		}
	}

	public override void Pickup(GunPickup pickup, bool silent = false)
	{
		if (pickup != null)
		{
			base.GetComponent<Explosive>().state = pickup.GetComponent<Explosive>().state;
			base.GetComponent<Explosive>().timer = pickup.GetComponent<Explosive>().timer;
		}
		base.Pickup(pickup, silent);
	}
}
