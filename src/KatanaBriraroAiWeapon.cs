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
        if (!owner.MeleeWeaponDamage)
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
