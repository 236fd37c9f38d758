using UnityEngine;

/// <summary>
/// A gun of the newer enemy kind: what it fires (BulletPrefab at BulletSpeed from its "Muzzle" child, or from
/// itself), its shot sound and muzzle flash, how far and how fast its wielder may turn the aim, and the pickup it
/// leaves when dropped. Wield puts it in the wielder's hands.
/// </summary>
public abstract class EnemyGunBase : MonoBehaviour
{
    public GameObject BulletPrefab;

    public float BulletSpeed = 10f;

    public GameObject GunShotSound;

    public GameObject MuzzleFlashPrefab;

    public Transform Muzzle;

    public virtual float MaxAimAdjustmentDegrees
    {
        get { return 30f; }
    }

    public virtual float AimAdjustmentSpeed
    {
        get { return 90f; }
    }

    public Vector3 MuzzlePosition
    {
        get { return Muzzle != null ? Muzzle.position : transform.position; }
    }

    public Quaternion MuzzleRotation
    {
        get { return Muzzle != null ? Muzzle.rotation : transform.rotation; }
    }

    public Transform BulletFolder
    {
        get { return Folders.Bullets; }
    }

    public virtual void Wield(GameObject wielder)
    {
        transform.SetParent(wielder.transform, true);
    }

    public abstract Object GetDroppablePrefab();

    protected abstract void Fire(Vector3 shotVector);
}
