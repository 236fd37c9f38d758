using UnityEngine;

/// <summary>
/// An enemy's gun. An attack is aimed at once, but the bullet leaves only in
/// UpdateDeferredBulletSpawn, which the enemy's animator calls once the pose and IK of the frame
/// are final, so the bullet starts at the muzzle where it is drawn. Bullets are enemy bullets: the
/// player's collider is told about each one so it cannot pass through the player.
/// </summary>
public class GunBriraroAiWeapon : BriraroAiWeapon
{
    [Header("Gun")]
    public WeaponType weaponType = WeaponType.Pistol;

    public Transform bulletSpawnPoint;

    public GameObject bulletPrefab;

    public float bulletSpeed = 10f;

    private bool bulletSpawnPending;

    private Vector3 pendingTarget;

    public override void Attack(Vector3 target)
    {
        base.Attack(target);
        pendingTarget = target;
        bulletSpawnPending = true;
    }

    public void UpdateDeferredBulletSpawn()
    {
        if (!bulletSpawnPending)
        {
            return;
        }
        bulletSpawnPending = false;
        SpawnBullets(GetMuzzlePosition(), pendingTarget);
    }

    protected virtual void SpawnBullets(Vector3 muzzlePosition, Vector3 target)
    {
        SpawnBullet(muzzlePosition, target - muzzlePosition);
    }

    protected Vector3 GetMuzzlePosition()
    {
        return bulletSpawnPoint != null ? bulletSpawnPoint.position : transform.position;
    }

    protected void SpawnBullet(Vector3 position, Vector3 direction)
    {
        if (bulletPrefab == null || direction.sqrMagnitude <= 0f)
        {
            return;
        }
        direction.Normalize();

        GameObject bullet = Instantiate(bulletPrefab, position, Quaternion.LookRotation(direction));
        bullet.transform.SetParent(Folders.Bullets, true);
        bullet.tag = "EnemyBullet";

        Bullet bulletLogic = bullet.GetComponent<Bullet>();
        if (bulletLogic != null)
        {
            bulletLogic.Launch(direction * bulletSpeed, null, 0, false);
        }
        else
        {
            Rigidbody bulletBody = bullet.GetComponent<Rigidbody>();
            if (bulletBody == null)
            {
                bulletBody = bullet.AddComponent<Rigidbody>();
            }
            bulletBody.isKinematic = false;
            bulletBody.useGravity = false;
            bulletBody.velocity = direction * bulletSpeed;
        }

        PlayerActionsBase player = MonoBehaviourSingleton<PlayerActionsBase>.Instance;
        if (player != null && player.customCollider != null)
        {
            player.customCollider.RegisterBody(bullet);
        }
    }
}
