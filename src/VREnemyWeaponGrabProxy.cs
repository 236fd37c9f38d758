using UnityEngine;

/// <summary>
/// Grab point on the weapon an enemy holds. Taking the weapon disarms and stuns the enemy and hands
/// over the pickup the enemy dropped.
/// </summary>
public class VREnemyWeaponGrabProxy : Pickup
{
    public GunPickup TakeFromEnemy()
    {
        BriraroAiController enemy = GetComponentInParent<BriraroAiController>();
        if (enemy == null)
        {
            BriraroAiBody body = GetComponentInParent<BriraroAiBody>();
            if (body != null)
            {
                enemy = body.controller;
            }
        }
        if (enemy == null)
        {
            return null;
        }

        enemy.RemoveWeapon(false);
        enemy.Stun(Vector3.zero);
        enemy.UpdateBodyFocus();
        var dropped = enemy.GetLastDroppedWeapon();
        GunPickup weapon = dropped != null ? dropped.GetComponent<GunPickup>() : null;
        if (weapon != null)
        {
            weapon.GrabbedFromAliveEnemy = true;
        }
        return weapon;
    }
}
