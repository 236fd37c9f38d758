using UnityEngine;

/// <summary>
/// What a VR hand holds, seen the same way whatever kind of pickup it is: a gun or melee weapon
/// pickup, a simple pickup, or the grab point of an enemy's weapon, which turns into the pickup the
/// enemy drops once it is taken.
/// </summary>
public class PickupProxy
{
    private VREnemyWeaponGrabProxy enemyWeapon;

    public PickupProxy(GunPickup pickup)
    {
        GunPickupObject = pickup;
        PickupObject = pickup;
    }

    public PickupProxy(MeleePickup pickup)
    {
        MeleePickupObject = pickup;
        PickupObject = pickup;
    }

    public PickupProxy(SimplePickup pickup)
    {
        SimplePickupObject = pickup;
        PickupObject = pickup;
    }

    public PickupProxy(VREnemyWeaponGrabProxy pickup)
    {
        enemyWeapon = pickup;
        PickupObject = pickup;
    }

    public Pickup PickupObject { get; private set; }

    public GunPickup GunPickupObject { get; private set; }

    public MeleePickup MeleePickupObject { get; private set; }

    public SimplePickup SimplePickupObject { get; private set; }

    public GameObject GameObject
    {
        get { return PickupObject != null ? PickupObject.gameObject : null; }
    }

    public Rigidbody Rigidbody
    {
        get { return PickupObject != null ? PickupObject.GetComponent<Rigidbody>() : null; }
    }

    public bool IsAlive
    {
        get { return PickupObject != null && PickupObject.gameObject.activeInHierarchy; }
    }

    public bool IsPickedUp
    {
        get { return PickupObject == null || PickupObject.IsPickedUp; }
    }

    public bool Undroppable
    {
        get { return PickupObject != null && PickupObject.Undroppable; }
    }

    public bool IsGunPickup
    {
        get { return GunPickupObject != null; }
    }

    public bool IsEnemyWeapon
    {
        get { return enemyWeapon != null; }
    }

    public bool IsPhysicPickupObject
    {
        get { return SimplePickupObject != null && SimplePickupObject.PhysicPickup; }
    }

    public Gun Gun
    {
        get { return WeaponPickup != null ? WeaponPickup.Gun : null; }
    }

    public MeleeWeapon MeleeWeapon
    {
        get { return WeaponPickup != null ? WeaponPickup.Melee : null; }
    }

    private GunPickup WeaponPickup
    {
        get { return GunPickupObject != null ? GunPickupObject : MeleePickupObject; }
    }

    public Pickup GetPickup()
    {
        return PickupObject;
    }

    public void AvailablePickupEffect()
    {
        if (PickupObject != null)
        {
            PickupObject.AvailablePickupEffectFadeIn();
        }
    }

    /// <summary>
    /// With no controller only an enemy's weapon is taken from the enemy; with the grabbing hand's
    /// controller the pickup is marked as held.
    /// </summary>
    public void Pickup(TouchController controller)
    {
        if (enemyWeapon != null)
        {
            GunPickup dropped = enemyWeapon.TakeFromEnemy();
            enemyWeapon = null;
            GunPickupObject = dropped;
            PickupObject = dropped;
        }

        if (controller == null)
        {
            return;
        }

        if (WeaponPickup != null)
        {
            if (WeaponPickup.Pickup() && Gun != null)
            {
                Gun.OnWeaponPickup();
            }
        }
        else if (SimplePickupObject != null)
        {
            SimplePickupObject.Pickup(controller);
        }
        else if (PickupObject != null)
        {
            PickupObject.IsPickedUp = true;
        }
    }

    public void Attack()
    {
        Gun gun = Gun;
        if (gun == null)
        {
            return;
        }
        Transform muzzle = gun.muzzle != null ? gun.muzzle : gun.transform;
        gun.Attack(new Ray(muzzle.position, muzzle.forward), ~0);
    }

    public void TriggerRealased()
    {
        if (Gun != null)
        {
            Gun.TriggerRealased();
        }
    }

    /// <summary>
    /// Lets go of the pickup where it is (undroppable or not): it is no longer held and falls under the pickups.
    /// </summary>
    public void Drop()
    {
        if (PickupObject == null)
        {
            return;
        }
        PickupObject.IsPickedUp = false;
        Weapon weapon = Gun != null ? (Weapon)Gun : MeleeWeapon;
        if (weapon != null)
        {
            weapon.WeaponDroped();
        }
        PickupObject.transform.SetParent(Folders.Pickups, true);
        if (Rigidbody != null)
        {
            Rigidbody.isKinematic = false;
        }
    }

    /// <summary>
    /// A weapon pickup shatters (silent: without its sound); other pickups don't shatter.
    /// </summary>
    public void Shatter(bool silent)
    {
        if (WeaponPickup != null)
        {
            WeaponPickup.Shatter(silent);
        }
    }

    public void Throw()
    {
        if (WeaponPickup != null)
        {
            WeaponPickup.IsPickedUp = false;
            WeaponPickup.SetJustThrownByPlayer(true);
            Weapon weapon = Gun != null ? (Weapon)Gun : MeleeWeapon;
            if (weapon != null)
            {
                weapon.WeaponDroped();
            }
        }
        else if (SimplePickupObject != null)
        {
            SimplePickupObject.Throw();
        }
        else if (PickupObject != null)
        {
            PickupObject.IsPickedUp = false;
        }
    }
}
