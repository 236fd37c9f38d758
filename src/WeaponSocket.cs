using System;
using RootMotion.FinalIK;
using UnityEngine;

/// <summary>
/// The place on an enemy's body where a gun of one WeaponType is held. While a gun is attached the
/// socket points AimIK at the enemy's aim target and keeps LeftHandIK on the gun's left-hand
/// handle, both at IKWeight times the solvers' own weights. After the gun is dropped the IK fades
/// out over IKFadeOutTime and OnDeactiveIK is raised once.
/// </summary>
public class WeaponSocket : MonoBehaviour
{
    public WeaponType WeaponType;

    public IK AimIK;

    public IK LeftHandIK;

    public float IKFadeOutTime = 0.25f;

    [HideInInspector]
    public float IKWeight;

    public Action OnDeactiveIK;

    private BriraroAiAnimator owner;

    private BriraroAiWeapon weapon;

    private Transform leftHandHandle;

    private Vector3 leftHandPosition;

    private float attachedWeight;

    public static WeaponType CheckWeaponType(BriraroAiWeapon weapon)
    {
        if (weapon is ShotGunBriraroAiWeapon)
        {
            return WeaponType.Shotgun;
        }
        GunBriraroAiWeapon gun = weapon as GunBriraroAiWeapon;
        return gun != null ? gun.weaponType : WeaponType.None;
    }

    private void Awake()
    {
        owner = GetComponentInParent<BriraroAiAnimator>();
    }

    /// <summary>
    /// The gun keeps its world pose as it goes under the socket; the animator then eases it into
    /// place.
    /// </summary>
    public void AttachWeapon(BriraroAiWeapon wpn, Transform leftHandMarker)
    {
        weapon = wpn;
        leftHandHandle = leftHandMarker;
        attachedWeight = 1f;
        OnDeactiveIK = null;
        enabled = true;
        if (wpn != null)
        {
            wpn.transform.SetParent(transform, true);
        }
    }

    public void OnDropWeapon(Pickup droppedWeapon)
    {
        weapon = null;
        leftHandHandle = null;
    }

    public void OnKill()
    {
        weapon = null;
        leftHandHandle = null;
        attachedWeight = 0f;
        IKWeight = 0f;
        OnDeactiveIK = null;
        if (AimIK != null)
        {
            AimIK.GetIKSolver().SetIKPositionWeight(0f);
            AimIK.enabled = false;
        }
        if (LeftHandIK != null)
        {
            LeftHandIK.GetIKSolver().SetIKPositionWeight(0f);
            LeftHandIK.enabled = false;
        }
        enabled = false;
    }

    public void UpdateIK()
    {
        if (weapon == null)
        {
            attachedWeight = IKFadeOutTime > 0f ? Mathf.Max(0f, attachedWeight - Time.deltaTime / IKFadeOutTime) : 0f;
            if (attachedWeight <= 0f && OnDeactiveIK != null)
            {
                Action deactivated = OnDeactiveIK;
                OnDeactiveIK = null;
                deactivated();
            }
        }

        if (leftHandHandle != null)
        {
            leftHandPosition = leftHandHandle.position;
        }

        float weight = enabled ? IKWeight * attachedWeight : 0f;
        if (AimIK != null && owner != null && owner.mind != null && owner.mind.animationAimTarget != null)
        {
            Solve(AimIK.GetIKSolver(), owner.mind.animationAimTarget.position, weight);
        }
        if (LeftHandIK != null)
        {
            Solve(LeftHandIK.GetIKSolver(), leftHandPosition, weight);
        }
    }

    private static void Solve(IKSolver solver, Vector3 position, float weight)
    {
        float ownWeight = solver.IKPositionWeight;
        solver.IKPosition = position;
        solver.IKPositionWeight = ownWeight * weight;
        solver.DoUpdate = true;
        solver.Update();
        solver.DoUpdate = false;
        solver.IKPositionWeight = ownWeight;
    }
}
