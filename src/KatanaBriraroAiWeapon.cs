using UnityEngine;

/// <summary>
/// An enemy's katana, held at LeftHandGrip by the left hand unless IsOneHanded. A swing hurts the
/// player once, during the swing animation's damage window (the animator's MeleeWeaponDamage), if
/// the player is within attackRange of the enemy then.
/// </summary>
public class KatanaBriraroAiWeapon : BriraroAiWeapon
{
    [Header("Katana")]
    public Transform LeftHandGrip;

    public bool IsOneHanded;

    private bool hitDone = true;

    public override void Attack(Vector3 target)
    {
        base.Attack(target);
        hitDone = false;
    }

    private void Update()
    {
        HurtPlayerInDamageWindow(ref hitDone, owner => owner.MeleeWeaponDamage);
    }
}
