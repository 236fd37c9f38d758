using UnityEngine;

/// <summary>
/// A hand-held melee weapon. Its hits reach attackingPlaneRange ahead over a plane
/// attackingPlaneWidth wide, turned by attackingPlaneAngle; an attack opens a re-attack window of
/// attackDelay during which further hits do not start a new swing. Hit enemies are pushed along the
/// view by force.
/// </summary>
public class MeleeWeapon : Weapon
{
    [Header("Melee")]
    public float force = 1f;

    public float attackingPlaneRange = 1.5f;

    public float attackingPlaneWidth = 1f;

    public float attackingPlaneAngle;

    public TrailController trail;

    protected float reAttackTimer;

    protected override void Update()
    {
        base.Update();
        if (reAttackTimer > 0f)
        {
            reAttackTimer = Mathf.Max(0f, reAttackTimer - Time.deltaTime);
        }
    }

    public override void Attack(Ray ray, LayerMask mask)
    {
        if (reAttackTimer <= 0f)
        {
            reAttackTimer = attackDelay;
        }
        base.Attack(ray, mask);
    }

    public virtual Vector3 GetPushDirection()
    {
        return CameraManager.Instance.StandardCameraTransform.forward * force;
    }
}
