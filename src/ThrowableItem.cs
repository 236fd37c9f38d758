using System;
using UnityEngine;

/// <summary>
/// A pickup the player throws rather than fires (ThrowableItemWeapon). It says how the held copy
/// sits in the hand and how it spins when thrown. On a level selector it also carries the level it
/// stands for, and OnDestroy is raised when it is shattered.
/// </summary>
public class ThrowableItem : GunPickup
{
    [Header("Throwable item")]
    public Vector3 weaponContainerPosition;
    public Vector3 weaponContainerRotationEuler;

    public bool UseCustomAngularVelocity;
    public Vector3 CustomAngularVelocity = Vector3.zero;
    public bool UseCustomThrowRotation;
    public Vector3 CustomThrowRotationAxis = Vector3.zero;

    [Header("Level select")]
    public string LevelName;
    public bool triggersChallenges = true;

    public event Action OnDestroy;

    public virtual void Awake()
    {
    }

    protected override void ShatterInternal(Vector3 origin)
    {
        base.ShatterInternal(origin);
        if (OnDestroy != null)
        {
            OnDestroy();
        }
    }
}
