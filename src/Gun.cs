using DG.Tweening;
using UnityEngine;

/// <summary>
/// A firearm. Each pull of the trigger (an attack, then held until TriggerRealased) fires one shot
/// while there is ammo and spends one round, then kicks the gun (so the shot leaves before the kick
/// moves the muzzle); the first pull on an empty gun only clicks, later ones give the gun up
/// (ThrowNoAmmo). The plain gun fires one bullet from its muzzle at what the attack ray points at;
/// derived guns fire their own way through Fire.
/// </summary>
public class Gun : Weapon
{
    private const float MuzzleFlashLifetime = 0.5f;

    [Header("Gun")]
    public GameObject bulletPrefab;

    public GameObject muzzleFlashPrefab;

    public Transform muzzle;

    public float bulletSpeed = 10f;

    public int ammoMin = 6;

    public int ammoMax = 6;

    public int ammoCount;

    protected int startingAmmo;

    private static int shotCounter;

    private bool triggerHeld;

    private bool containerRestPoseKnown;

    private Vector3 containerRestPosition;

    private Quaternion containerRestRotation;

    protected override void Start()
    {
        base.Start();
        ammoCount = Random.Range(ammoMin, ammoMax);
        if (VRModifiers.Instance.NoAmmo)
        {
            ammoCount = 0;
        }
        else if (VRModifiers.Instance.OneShoot)
        {
            ammoCount = 1;
        }
        startingAmmo = ammoCount;
    }

    public override void Attack(Ray ray, LayerMask mask)
    {
        if (triggerHeld || state == WeaponState.Thrown || !isWeaponReady())
        {
            return;
        }
        if (AdditionalShootingCheck != null && !AdditionalShootingCheck())
        {
            return;
        }
        triggerHeld = true;

        if (ammoCount > 0)
        {
            Fire(ray, mask, this);
            ammoCount--;
            base.Attack(ray, mask);
        }
        else if (ammoCount == 0)
        {
            ammoCount--;
            FireNoAmmo();
        }
        else
        {
            ThrowNoAmmo();
        }
    }

    /// <summary>
    /// An emptied gun that is fired again is given up: it is thrown.
    /// </summary>
    public override void ThrowNoAmmo()
    {
        Throw();
    }

    protected virtual void Fire(Ray ray, LayerMask mask, Gun weapon = null)
    {
        if (BriraroAiManager.CURRENT != null)
        {
            BriraroAiManager.CURRENT.AlertInRadius(transform.position, 10f, 0f, 0f);
        }
        Vector3 direction = (GetTargetPoint(ray, mask) - GetVirtualMuzzlePosition()).normalized;
        SpawnPooledBullet(direction, bulletPrefab, true, weapon != null ? weapon : this, shotCounter++);
        SpawnMuzzleFlash();
        MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(SFXAttack, null, 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerGunshots);
        Recoil();
    }

    protected void FireNoAmmo()
    {
        lastAttackTime = Time.time;
        LaunchNoAmmoAnimation();
        MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(SFXNoAmmo, transform.position, 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxEnvironment);
    }

    /// <summary>
    /// Launches a bullet from the muzzle with direction times bulletSpeed as its velocity. Bullets
    /// come from the pool; a projectile gets an object of its own.
    /// </summary>
    protected GameObject SpawnPooledBullet(Vector3 direction, GameObject prefab, bool isProjectile, Gun weapon, int shotId)
    {
        if (prefab == null)
        {
            return null;
        }

        bool pooled = !isProjectile && PoolerScript.Instance != null;
        GameObject bullet = pooled ? PoolerScript.Instance.GetObject(prefab) : Instantiate(prefab);
        bullet.transform.position = GetVirtualMuzzlePosition();
        bullet.transform.rotation = Quaternion.LookRotation(direction);
        if (!pooled)
        {
            bullet.transform.SetParent(Folders.Bullets, true);
        }

        Bullet bulletLogic = bullet.GetComponent<Bullet>();
        if (bulletLogic != null)
        {
            bulletLogic.Launch(direction * bulletSpeed, weapon, shotId, pooled);
        }
        return bullet;
    }

    protected Vector3 GetVirtualMuzzlePosition()
    {
        return muzzle != null ? muzzle.position : transform.position;
    }

    protected void SpawnMuzzleFlash()
    {
        Transform flashPoint = muzzle != null ? muzzle : transform;
        GameObject flash = StaticParticles.InstantiateParticles(muzzleFlashPrefab, flashPoint.position, flashPoint.rotation, flashPoint);
        if (flash != null)
        {
            Destroy(flash, MuzzleFlashLifetime);
        }
    }

    /// <summary>
    /// Kicks the Container back and up by strength and springs it back to its rest pose in
    /// durationScale times the attack delay.
    /// </summary>
    protected void GenericFireAnimation(float strength, float durationScale)
    {
        if (Container == null)
        {
            return;
        }
        if (!containerRestPoseKnown)
        {
            containerRestPoseKnown = true;
            containerRestPosition = Container.localPosition;
            containerRestRotation = Container.localRotation;
        }

        ClearAnimationTweens();
        Container.localPosition = containerRestPosition + new Vector3(0f, 0.02f, -0.08f) * strength;
        Container.localRotation = containerRestRotation * Quaternion.Euler(-20f * strength, 0f, 0f);
        float duration = attackDelay * durationScale;
        Sequence sequence = DOTween.Sequence();
        sequence.Append(Container.DOLocalMove(containerRestPosition, duration).SetEase(Ease.OutBack));
        sequence.Join(Container.DOLocalRotateQuaternion(containerRestRotation, duration).SetEase(Ease.OutBack));
        animationTweens.Add(sequence);
    }

    /// <summary>
    /// The short kick of a rapid-fire gun, over a quarter of the generic one's time.
    /// </summary>
    protected void MachineGunFireAnimation(float strength, float durationScale)
    {
        GenericFireAnimation(strength * 0.5f, durationScale * 0.25f);
    }

    protected override void LaunchAttackAnimation()
    {
        GenericFireAnimation(1f, 1f);
    }

    protected virtual void LaunchNoAmmoAnimation()
    {
        GenericFireAnimation(0.1f, 0.5f);
    }

    /// <summary>
    /// Called every frame a VR hand holds the gun, with how far its trigger is pulled (0 to 1);
    /// a trigger pulled past the input system's press threshold keeps the weapon updating.
    /// </summary>
    public void UseTrigger(float triggerValue)
    {
        if (triggerValue >= VrInputSystem.TriggersPrecisionTreshold)
        {
            KeepUpdating();
        }
    }

    public virtual void OnWeaponPickup()
    {
        PickupRealTime = Time.realtimeSinceStartup;
        state = WeaponState.Ready;
    }

    public override void TriggerRealased()
    {
        triggerHeld = false;
        base.TriggerRealased();
    }

    public override void WeaponDroped()
    {
        TriggerRealased();
        base.WeaponDroped();
    }
}
