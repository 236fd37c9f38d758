/*
 * Makes an enemy's gun behave as a shotgun. Wielding swaps the wielder's animator controller
 * before the base setup runs, and dropping the gun yields the shotgun pickup prefab. Each shot
 * spawns PelletCount bullets scattered around the aim vector, then plays one shot sound and spawns
 * one muzzle flash.
 */
using UnityEngine;

public class EnemyShotgun : EnemyGunBase
{
	public int PelletCount = 10;

	public override float MaxAimAdjustmentDegrees => 60f;

	public override float AimAdjustmentSpeed => 18000f;

	public override void Wield(GameObject wielder)
	{
		wielder.GetComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animations/Enemy/ShotgunEnemyController");
		base.Wield(wielder);
	}

	public override Object GetDroppablePrefab()
	{
		return Resources.Load("Prefabs/Weapons/ShotGunPickup");
	}

	protected override void Fire(Vector3 shotVector)
	{
		// This spawn rotation is the muzzle rotation tilted by -90 degrees about x. Each pellet's
		// forward is then overwritten with its own direction.
		Quaternion rotation = Quaternion.Euler(MuzzleRotation.eulerAngles.x - 90f, MuzzleRotation.eulerAngles.y, MuzzleRotation.eulerAngles.z);
		for (int i = 0; i < PelletCount; i++)
		{
			// The random offset has a length of up to 1/7 and is added to shotVector without
			// renormalizing. A longer shotVector therefore narrows the spread and also scales the
			// velocity set below.
			Vector3 pelletDirection = shotVector + Random.insideUnitSphere / 7f;
			GameObject bullet = Object.Instantiate(BulletPrefab, MuzzlePosition, rotation);
			bullet.transform.forward = pelletDirection;
			bullet.name = "EnemyBullet - Shotgun";
			bullet.tag = "EnemyBullet";
			bullet.transform.SetParent(Folders.Bullets);
			// The impulse is applied and then the velocity is overwritten, so the final velocity
			// is exactly pelletDirection * BulletSpeed whatever the mass.
			bullet.GetComponent<Rigidbody>().AddForce(pelletDirection * BulletSpeed, ForceMode.Impulse);
			bullet.GetComponent<Rigidbody>().velocity = pelletDirection * BulletSpeed;
			bullet.GetComponent<Bullet>().SetParentWeaponId(base.gameObject);
		}
		MonoBehaviourSingleton<AudioManager>.Instance.PlaySound(GunShotSound, base.transform.position, 0f, 128, false);
		GameObject muzzleFlash = Object.Instantiate(MuzzleFlashPrefab, MuzzlePosition, MuzzleRotation);
		muzzleFlash.transform.parent = BulletFolder;
	}
}
