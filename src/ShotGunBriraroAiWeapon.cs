using UnityEngine;

/// <summary>
/// An enemy's shotgun: each shot is a centre bullet plus pelletsCount pellets spread within
/// spreadAngle degrees of the aim.
/// </summary>
public class ShotGunBriraroAiWeapon : GunBriraroAiWeapon
{
    [Header("Shotgun")]
    public int pelletsCount = 6;

    public float spreadAngle = 8f;

    protected override void SpawnBullets(Vector3 muzzlePosition, Vector3 target)
    {
        Vector3 aim = target - muzzlePosition;
        SpawnBullet(muzzlePosition, aim);
        for (int i = 0; i < pelletsCount; i++)
        {
            Quaternion spread = Quaternion.AngleAxis(Random.Range(-spreadAngle, spreadAngle), Vector3.up)
                * Quaternion.AngleAxis(Random.Range(-spreadAngle, spreadAngle), Vector3.right);
            SpawnBullet(muzzlePosition, Quaternion.LookRotation(aim) * (spread * Vector3.forward));
        }
    }
}
