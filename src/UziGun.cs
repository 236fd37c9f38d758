/*
 * Fires automatic bursts while the trigger is held. Fire records the press and the layer mask.
 * Update then starts a ShootSeries coroutine whenever none is running, and each coroutine fires up
 * to bulletsInSeries shots spaced by attackDelay. Each shot alerts nearby AI, spreads wider the
 * later it comes in the series, spends one round and applies recoil. TriggerRealased clears the
 * pressed state so no new series start.
 */
using System.Collections;
using UnityEngine;

public class UziGun : Gun
{
	public float seriesLength = 5f;

	public float maxBulletSpread = 0.3f;

	public int bulletsInSeries = 5;

	public float timeShift = 0.15f;

	private float lastSeriesStart = -1000f;

	private int currentBulletInSerie;

	private bool triggerIsPressed;

	private bool attacking;

	private LayerMask mask;

	private bool shotWaveStarted;

	private int lastSeriesId = 1000;

	private static int counter;

	public bool TriggerPressed => triggerIsPressed;

	public int LastShotId => lastSeriesId;

	protected override void Start() {
		lastAttackTime = -19999f;
		ammoCount = Random.Range(ammoMin, ammoMax);
		// NoAmmo leaves the gun empty and OneShoot loads exactly one series; startingAmmo is taken
		// after these so the spread scaling sees the final count.
		if (VRModifiers.Instance.NoAmmo) {
			ammoCount = 0;
		} else if (VRModifiers.Instance.OneShoot) {
			ammoCount = bulletsInSeries;
		}
		startingAmmo = ammoCount;
	}

	protected override void Update() {
		base.Update();
		if (triggerIsPressed) {
			if (!shotWaveStarted) {
				// The id rises once per trigger press, not per series, so every bullet fired
				// during one hold carries the same lastSeriesId.
				lastSeriesId++;
				shotWaveStarted = true;
			}
			if (!attacking) {
				attacking = true;
				StartCoroutine(ShootSeries());
			}
		}
	}

	private IEnumerator ShootSeries() {
		TimeControl.GetNewSimplifiedTimeShifter(attackTimeShiftDurationAmount.x, attackTimeShiftDurationAmount.y);
		currentBulletInSerie = 0;
		// The loop ends only when the count reaches bulletsInSeries or ammo runs out; shots are
		// spaced by attackDelay, with one frame yielded per check.
		while (currentBulletInSerie < bulletsInSeries) {
			if (Time.time - lastAttackTime > attackDelay) {
				if (ammoCount != 0) {
					ShootUziBullets();
					lastAttackTime = Time.time;
				} else {
					lastSeriesStart -= 10000f;
					break;
				}
			}
			yield return null;
		}
		if (bulletsInSeries == currentBulletInSerie) {
			currentBulletInSerie = 0;
		}
		yield return new WaitForSeconds(0.05f);
		// Clearing attacking after the short pause lets Update start the next series while the
		// trigger is still held.
		attacking = false;
	}

	public override void TriggerRealased() {
		shotWaveStarted = false;
		triggerIsPressed = false;
		base.TriggerRealased();
	}

	protected override void Fire(Ray ray, LayerMask mask, Gun weapon = null) {
		if (ammoCount > 0) {
			currentBulletInSerie = 0;
			lastSeriesStart = Time.time;
		}
		else {
			ThrowNoAmmo();
		}
		triggerIsPressed = true;
		this.mask = mask;
		ammoCount++;
	}

	private void ShootUziBullets() {
		currentBulletInSerie++;
		BriraroAiManager.CURRENT.AlertInRadius(base.transform.position, 10f, 0f, 0f);
		LaunchAttackAnimation();
		// The spread radius grows with the bullet's index, for example the third bullet with
		// maxBulletSpread 0.3 and startingAmmo 30 gets 2 × 0.3 / 30 = 0.02.
		Vector2 spread = Random.insideUnitCircle * ((float)(currentBulletInSerie - 1) * maxBulletSpread / (float)startingAmmo);
		Vector3 direction = new Vector3(muzzle.forward.x + spread.x, muzzle.forward.y + spread.y, muzzle.forward.z);
		Ray ray = new Ray(muzzle.position, direction);
		SpawnPooledBullet(ray.direction, bulletPrefab, isProjectile: false, this, lastSeriesId);
		// counter is static, so the every-fourth-shot muzzle flash cadence is shared by all Uzi
		// instances.
		counter %= 4;
		if (counter == 0) {
			SpawnMuzzleFlash();
		}
		counter++;
		MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(SFXAttack, null, 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerGunshots, 1);
		ammoCount--;
		Recoil();
	}
}
