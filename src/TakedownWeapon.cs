using UnityEngine;

/// <summary>
/// The bare hand, held while the player has no weapon. An attack reaches attackingPlaneRange
/// along the crosshair and takes down the enemy it hits (a stun, or a kill once the enemy's stun
/// hitpoints are spent), pushing it by force. The crosshair shows a hand while an enemy is within
/// reach.
/// </summary>
public class TakedownWeapon : MeleeWeapon
{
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
        BriraroAiBodyPart target = FindTarget(ray, mask);
        base.Attack(ray, mask);
        if (target != null)
        {
            target.TakeDownAttackReaction(GetPushDirection());
        }
    }

    private BriraroAiBodyPart FindTarget(Ray ray, LayerMask mask)
    {
        RaycastHit hit;
        if (!Physics.Raycast(ray, out hit, attackingPlaneRange, mask) || hit.collider == null)
        {
            return null;
        }
        BriraroAiBodyPart part = hit.collider.GetComponent<BriraroAiBodyPart>();
        if (part == null)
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
