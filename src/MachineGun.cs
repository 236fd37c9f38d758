/*
 * An automatic gun that fires bursts. Attack calls Fire, which opens a window of seriesLength
 * seconds. While that window is open and ammo remains, Update fires one pooled bullet every
 * attackDelay and holds the attack time shifter at SeriesTimeModifier. With an empty magazine, the
 * first trigger plays the no-ammo fire and drops the count to -1, and later triggers throw the
 * gun. The attacking flag blocks new Attacks while a burst runs.
 */
using DG.Tweening;
using UnityEngine;

public class MachineGun : Gun
{

	private bool attacking;

	private LayerMask mask;

	public float seriesLength = 0.2f;

	/// <summary>
	/// Starts far in the past, so no burst window is open at spawn.
	/// </summary>
	private float lastSeriesStart = -1000f;

	/// <summary>
	/// Static and shared by every machine gun. It is passed with each bullet, and Fire resets it to
	/// 0 once it exceeds 9.
	/// </summary>
	private static int ShotId;

	public float SeriesTimeModifier = 0.2f;
	
	public override void ReportKill(int shotId = -1)
	{
	}


	protected override void Update()
	{
		base.Update();
		if (Time.time - this.lastSeriesStart < this.seriesLength)
		{
			this.attackTimeShifter.CurrentTimeModifier = this.SeriesTimeModifier;
			if (Time.time - this.lastAttackTime > this.attackDelay)
			{
				if (this.ammoCount > 0)
				{
					this.ShootBulletsLol();
					this.lastAttackTime = Time.time;
				}
				else
				{
					// Pushing the start far back closes the window on the next frame, which ends
					// the burst.
					this.lastSeriesStart -= 10000f;
				}
			}

			this.attacking = true;
		}
		else
		{
			this.attacking = false;
			// Outside a burst, the slowdown is removed.
			this.attackTimeShifter.CurrentTimeModifier = 0f;
		}
	}

	protected override void Fire(Ray ray, LayerMask mask, Gun weapon = null)
	{
		if (ShotId > 9)
		{
			ShotId = 0;
		}
		
		// While drawing, Fire only stores the mask for later shots.
		if (this.state != WeaponState.Drawing)
		{
			if (ammoCount > 0)
			{
				this.lastSeriesStart = Time.time;
				// Backdating the last shot makes the first Update inside the window fire
				// immediately.
				this.lastAttackTime = Time.time - 1000f;
			} else if (ammoCount == 0)
			{
				// Dropping from 0 to -1 sends the next trigger into the throw branch instead.
				ammoCount--;
				this.lastSeriesStart -= 10000f;
				attackTimeShifter.CurrentTimeModifier = 0;
				this.attacking = false;
				this.FireNoAmmo();
			}
			else
			{
				attackTimeShifter.CurrentTimeModifier = 0;
				ThrowNoAmmo();
			}
		}

		this.mask = mask;
	}

	public override void Attack(Ray ray, LayerMask mask)
	{
		// An active burst blocks a new Attack, so a held trigger does not restart the window.
		if (this.state == WeaponState.Thrown || this.attacking)
		{
			return;
		}

		this.lastAttackTime = Time.time;
		this.requiresReclick = false;
		this.SpeedupWeaponDraw();
		TimeControl.GetNewSimplifiedTimeShifter(this.attackTimeShiftDurationAmount.x,
			this.attackTimeShiftDurationAmount.y);
		// When the NoShooting modifier is on, Attack throws the gun instead of firing.
		if (!MonoBehaviourSingleton<GameplayModifiers>.Instance.NoShooting)
		{
			this.Fire(ray, mask, this);
			AnalProbe.ActionListBuilder.Append("3");
		}
		else
		{
			this.Throw();
		}
	}

	private void ShootBulletsLol()
	{
		BriraroAiManager.CURRENT.AlertInRadius(base.transform.position, 10f, 0f, 0f);
		this.LaunchAttackAnimation();
		Ray crosshairRay = CameraManager.Instance.GetCrosshairRay();
		// Aims from the virtual muzzle toward the point under the crosshair, rather than along the
		// camera's forward axis.
		Vector3 forward =
			(base.GetTargetPoint(crosshairRay, this.mask) - base.GetVirtualMuzzlePosition()).normalized;
		Vector3 direction = forward;
		base.SpawnPooledBullet(direction, this.bulletPrefab, false, this, ShotId);
		this.SpawnMuzzleFlash();
		MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(this.SFXAttack, default(Vector3?), 1f,
			MonoBehaviourSingleton<AudioManager>.Instance.mixerGunshots, 1, false, false, true, true);
		this.ammoCount--;
		this.Recoil();
	}
	
	protected override void SpawnThrowawayAdditional(Pickup thrownGun)
	{
		// Clears the burst slowdown so it does not outlast the thrown gun.
		attackTimeShifter.CurrentTimeModifier = 0;
		base.SpawnThrowawayAdditional(thrownGun);
	}

	protected override void SpeedupWeaponDraw()
	{
		this.weaponDrawTimescale = 9f;
	}

	protected override void LaunchAttackAnimation()
	{
		this.MachineGunFireAnimation(1f, 1f);
	}


	protected override void LaunchNoAmmoAnimation()
	{
		this.GenericFireAnimation(0.1f, 0.5f);
	}

	protected override void LaunchDrawingAnimation(Vector3 finalPosition, Quaternion finalRotation)
	{
		if (this.weaponDrawSequence != null)
		{
			this.weaponDrawSequence.Kill(false);
		}

		Transform standardCameraTransform = CameraManager.Instance.StandardCameraTransform;
		// The draw starts from a fixed camera-space offset (0.35 left, 0.2 down, 0.65 ahead) and
		// eases to the final pose with OutBack.
		base.transform.position =
			standardCameraTransform.position + standardCameraTransform.rotation * new Vector3(-0.35f, -0.2f, 0.65f);
		base.transform.rotation =
			standardCameraTransform.transform.rotation * Quaternion.Euler(10f, -30f, -30f);
		this.weaponDrawSequence = DOTween.Sequence();
		this.weaponDrawSequence.OnStart(new TweenCallback(this.OnWeaponDrawStart));
		this.weaponDrawSequence.OnUpdate(new TweenCallback(this.OnWeaponDrawUpdate));
		this.weaponDrawSequence
			.Append(base.transform.DOLocalMove(finalPosition, this.pickupDuration, false).SetEase(Ease.OutBack));
		this.weaponDrawSequence.Join(base.transform.DOLocalRotateQuaternion(finalRotation, this.pickupDuration)
			.SetEase(Ease.OutBack));
		this.weaponDrawTimescale = 1f;
		base.gameObject.SetActive(false);
	}
}
