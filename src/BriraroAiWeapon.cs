using System;
using UnityEngine;

/// <summary>
/// A weapon held by an enemy. It attacks at most once per attackDelay and only at targets within
/// attackRange; alertness (0 relaxed, 1 ready to fire) is what the enemy's pose shows. Kinds of
/// weapon add what an attack does; pickupPrefab is what is left in the world when it is dropped.
/// </summary>
public class BriraroAiWeapon : MonoBehaviour
{
    public bool isKnife;

    public Pickup pickupPrefab;

    public Collider GrabCollider;

    public float attackDelay = 1f;

    public float attackRange = 10f;

    /// <summary>
    /// Set by each attack; whoever shows the attack (the animator) clears it.
    /// </summary>
    public bool ShootHappened;

    private float alertness;

    private float lastAttackTime = float.NegativeInfinity;

    public float GetWeaponAlertness()
    {
        return alertness;
    }

    public void ForceMaxWeaponAlertness()
    {
        alertness = 1f;
    }

    public void ForceMinWeaponAlertness()
    {
        alertness = 0f;
    }

    public void SetAttackReady()
    {
        lastAttackTime = float.NegativeInfinity;
    }

    public bool IsAttackReady()
    {
        return Time.time - lastAttackTime >= attackDelay;
    }

    public virtual void Attack(Vector3 target)
    {
        lastAttackTime = Time.time;
        ShootHappened = true;
    }

    private BriraroAiAnimator owner;

    /// <summary>
    /// For hand-held weapons: after an attack, the player within attackRange (along the ground) is hurt once, in the
    /// first frame the owner's animator has its damage window open.
    /// </summary>
    protected void HurtPlayerInDamageWindow(ref bool hitDone, Func<BriraroAiAnimator, bool> damageWindow)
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
        if (!damageWindow(owner))
        {
            return;
        }

        hitDone = true;
        PlayerActionsBase player = MonoBehaviourSingleton<PlayerActionsBase>.Instance;
        if (player == null)
        {
            return;
        }
        Vector3 toPlayer = player.transform.position - owner.transform.position;
        toPlayer.y = 0f;
        if (toPlayer.magnitude <= attackRange)
        {
            player.Kill(transform.position);
        }
    }
}
