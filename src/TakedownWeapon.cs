using UnityEngine;

/// <summary>
/// The bare hand, held while the player has no weapon. An attack at a weapon lying within
/// pickupRange along the crosshair picks it up; an attack at an enemy within attackingPlaneRange
/// takes it down (a stun, or a kill once the enemy's stun hitpoints are spent), pushing it by
/// force. The crosshair shows a hand while either is within reach.
/// </summary>
public class TakedownWeapon : MeleeWeapon
{
    public float pickupRange = 4f;

    protected override void Update()
    {
        base.Update();
        if (Crosshair2D.Instance == null || CameraManager.Instance == null || PlayerActionsBase.Instance == null)
        {
            return;
        }
        bool inReach = isWeaponReady()
            && FindTarget(CameraManager.Instance.GetCrosshairRay(), PlayerActionsBase.Instance.attackMask) != null;
        Crosshair2D.Instance.SetCrosshairType(inReach ? CrosshairType.Hand : CrosshairType.None, false);
    }

    public override void Attack(Ray ray, LayerMask mask)
    {
        if (!isWeaponReady())
        {
            return;
        }
        Component target = FindTarget(ray, mask);
        base.Attack(ray, mask);
        GunPickup pickup = target as GunPickup;
        if (pickup != null)
        {
            pickup.Pickup();
            return;
        }
        BriraroAiBodyPart part = target as BriraroAiBodyPart;
        if (part != null)
        {
            part.TakeDownAttackReaction(GetPushDirection());
        }
    }

    /// <summary>
    /// The first thing along the ray: a weapon that can be picked up within pickupRange, or a
    /// living enemy's body part within attackingPlaneRange; null for anything else.
    /// </summary>
    private Component FindTarget(Ray ray, LayerMask mask)
    {
        RaycastHit hit;
        if (!Physics.Raycast(ray, out hit, Mathf.Max(pickupRange, attackingPlaneRange), mask) || hit.collider == null)
        {
            return null;
        }
        GunPickup pickup = hit.collider.GetComponentInParent<GunPickup>();
        if (pickup != null)
        {
            return hit.distance <= pickupRange && !pickup.IsPickedUp && !pickup.used && pickup.gunPrefab != null ? pickup : null;
        }
        BriraroAiBodyPart part = hit.collider.GetComponent<BriraroAiBodyPart>();
        if (part == null || hit.distance > attackingPlaneRange)
        {
            return null;
        }
        BriraroAiController enemy = part.GetComponentInParent<BriraroAiController>();
        if (enemy != null && enemy.IsDead)
        {
            return null;
        }
        return part;
    }
}
