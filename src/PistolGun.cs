using System;
using UnityEngine;

/// <summary>
/// The pistol: a plain Gun, one bullet per shot. Each shot notes whether it was fired at the VR player's own head
/// (calling OnPlayerNotAimingAtHead when not); with InfiniteAmmo a shot spends no round.
/// </summary>
public class PistolGun : Gun
{
    public bool InfiniteAmmo;

    public Action OnPlayerNotAimingAtHead;

    public bool HasBeenShot { get; private set; }

    public bool IsAimingAtPlayer { get; private set; }

    protected override void Fire(Ray ray, LayerMask mask, Gun weapon = null)
    {
        base.Fire(ray, mask, weapon);
        if (InfiniteAmmo)
        {
            ammoCount++;
        }
        HasBeenShot = true;
        IsAimingAtPlayer = IsAimedAtPlayersHead(ray);
        if (!IsAimingAtPlayer && OnPlayerNotAimingAtHead != null)
        {
            OnPlayerNotAimingAtHead();
        }
    }

    private static bool IsAimedAtPlayersHead(Ray ray)
    {
        if (VrTrackingSystem.Avatar == null || VrTrackingSystem.Avatar.Head == null)
        {
            return false;
        }
        Collider head = VrTrackingSystem.Avatar.Head.GetComponent<Collider>();
        float distance;
        return head != null && head.bounds.IntersectRay(ray, out distance);
    }
}
