using System;
using UnityEngine;

/// <summary>
/// The desktop player's hand: holds the one weapon in use under handContainer, gives new
/// weapons, throws the held one, and falls back to the takedown weapon (the bare hand) when the
/// hand is emptied. The crosshair shows the held weapon's kind and whether it is ready.
/// </summary>
public class HandManager : MonoBehaviour
{
    public static HandManager THIS;

    public Weapon weapon;

    public Transform handContainer;

    public GameObject TakedownWeaponPrefab;

    /// <summary>
    /// Extra condition a level can set; while it returns false the player cannot throw.
    /// </summary>
    public Func<bool> AdditionalThrowingCheck;

    private void Awake()
    {
        THIS = this;
    }

    private void Start()
    {
        EnsureHandContainer();
    }

    private void EnsureHandContainer()
    {
        if (handContainer == null)
        {
            handContainer = new GameObject("HandContainer").transform;
            Transform cameraTransform = CameraManager.Instance != null ? CameraManager.Instance.StandardCameraTransform : transform;
            handContainer.SetParent(cameraTransform, false);
        }
    }

    private void Update()
    {
        if (Crosshair2D.Instance != null && weapon != null)
        {
            Crosshair2D.Instance.SetReady(weapon.isWeaponReady());
        }
    }

    private void OnDestroy()
    {
        if (THIS == this)
        {
            THIS = null;
        }
    }

    /// <summary>
    /// Replaces the held weapon with a new one made from weaponPrefab, drawn in from the pickup.
    /// </summary>
    public void GiveWeapon(GameObject weaponPrefab, GunPickup pickup, bool silent = false)
    {
        RemoveWeapon(false, true);
        if (weaponPrefab == null)
        {
            return;
        }
        EnsureHandContainer();
        GameObject weaponObject = Instantiate(weaponPrefab, handContainer);
        weaponObject.transform.localPosition = Vector3.zero;
        weaponObject.transform.localRotation = Quaternion.identity;
        weapon = weaponObject.GetComponent<Weapon>();
        if (weapon != null)
        {
            if (Crosshair2D.Instance != null)
            {
                Crosshair2D.Instance.SetCrosshairType(weapon is Gun ? CrosshairType.Gun : weapon is Katana ? CrosshairType.Katana : CrosshairType.None);
            }
            weapon.Pickup(pickup, silent);
        }
    }

    public void GiveTakeDownWeapon()
    {
        GiveWeapon(TakedownWeaponPrefab, null, true);
    }

    /// <summary>
    /// Empties the hand. destroyWeapon false is for a weapon that already removed its own object,
    /// as a thrown one does.
    /// </summary>
    public void RemoveWeapon(bool giveTakedownWeapon = false, bool destroyWeapon = true)
    {
        if (weapon != null && destroyWeapon)
        {
            weapon.gameObject.SetActive(false);
            Destroy(weapon.gameObject);
        }
        weapon = null;
        if (giveTakedownWeapon)
        {
            GiveTakeDownWeapon();
        }
    }

    /// <summary>
    /// Throws the held weapon if it has something to throw and is ready for it.
    /// </summary>
    public void Throw()
    {
        if (weapon == null || weapon.throwawayModel == null || !weapon.isThrowReady())
        {
            return;
        }
        if (AdditionalThrowingCheck != null && !AdditionalThrowingCheck())
        {
            return;
        }
        weapon.Throw();
    }

    public void TurnWeaponVisibility(bool visible)
    {
        if (handContainer == null)
        {
            return;
        }
        Renderer[] renderers = handContainer.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = visible;
        }
    }
}
