using UnityEngine;

/// <summary>
/// An enemy's fists (or knife, when isKnife). A punch hurts the player once, during the punch
/// animation's damage window (the animator's MeleeDamage), if the player is within attackRange of
/// the enemy then.
/// </summary>
public class MeleeBriraroAiWeapon : BriraroAiWeapon
{
    private BriraroAiAnimator owner;

    private bool hitDone = true;

    public override void Attack(Vector3 target)
    {
        base.Attack(target);
        hitDone = false;
    }

    private void Update()
    {
        if (hitDone)
        {
            return;
        }
        if (owner == null)
        {
            owner = GetComponentInParent<BriraroAiAnimator>();
            if (owner == null)
            {
                return;
            }
        }
        if (!owner.MeleeDamage)
        {
            return;
        }

        hitDone = true;
        PlayerActionsBase player = MonoBehaviourSingleton<PlayerActionsBase>.Instance;
        if (player != null && Vector3.Distance(owner.transform.position, player.transform.position) <= attackRange)
        {
            player.Kill(transform.position);
        }
    }
}
