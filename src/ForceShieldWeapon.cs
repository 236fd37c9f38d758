/*
 * A weapon whose attack, when ready, records the time, speeds up the draw, starts a time shift and
 * plays a sound. For 0.2 seconds after the attack, each Update pushes every rigidbody within 5
 * units outward.
 */
using UnityEngine;

public class ForceShieldWeapon : Weapon
{
	float ForceAddingDuration = 0.2f;

    protected override void Awake()
    {
        base.Awake();
    }

	public override void Attack(Ray ray, LayerMask mask)
	{
		if (isWeaponReady())
		{
			this.lastAttackTime = Time.time;

			SpeedupWeaponDraw();

			TimeControl.GetNewSimplifiedTimeShifter(this.attackTimeShiftDurationAmount.x, this.attackTimeShiftDurationAmount.y);

			MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(SFXAttack, GameObject.FindWithTag("Player").transform.position, 1, MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxEnvironment);
		}
	}

	protected override void Update()
    {
		if (Time.time - lastAttackTime < ForceAddingDuration)
		{
			ForceHit();
		}

		base.Update();
    }

	private void ForceHit()
	{
		Collider[] cols = Physics.OverlapSphere(transform.position, 5);
		for (int i = 0; i < cols.Length; i++)
		{
			if (cols[i].GetComponent<Rigidbody>() != null)
			{
				// A 0.05 impulse is applied on each frame of the window, so the total push depends
				// on frame rate: at 60 fps, that is about 12 impulses.
				cols[i].GetComponent<Rigidbody>().AddExplosionForce(0.05f, transform.position, 15f, 0f, ForceMode.Impulse);
			}
		}
	}
}
