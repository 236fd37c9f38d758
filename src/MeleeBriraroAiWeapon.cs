using UnityEngine;

/// <summary>
/// An enemy's fists (or knife, when isKnife). A punch hurts the player once, during the punch
/// animation's damage window (the animator's MeleeDamage), if the player is within attackRange of
/// the enemy then.
/// </summary>
public class MeleeBriraroAiWeapon : BriraroAiWeapon
{
    private bool hitDone = true;

    public override void Attack(Vector3 target)
    {
        base.Attack(target);
        hitDone = false;
    }

    private void Update()
    {
        HurtPlayerInDamageWindow(ref hitDone, owner => owner.MeleeDamage);
    }
}
