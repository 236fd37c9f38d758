// The engine's part of the weapons: the prefabs a level's weapons would be made from (each pickup with the weapon it
// gives and what that weapon fires), built as inactive assets and Instantiate'd by the level, the tests or an enemy.
using UnityEngine;

public static class WeaponPrefabs
{
    /// <summary>The pistol's pickup: 6 rounds, one bullet a shot.</summary>
    public static GameObject Pistol()
    {
        PistolGun gun = GunWeapon<PistolGun>("Pistol", 6);
        gun.attackDelay = 0.4f;
        return GunPickupFor(gun, "PistolPickup");
    }

    /// <summary>The shotgun's pickup: 3 shells, each a centre bullet and 12 pellets.</summary>
    public static GameObject Shotgun()
    {
        ShotGun gun = GunWeapon<ShotGun>("Shotgun", 3);
        gun.attackDelay = 0.8f;
        gun.CapsuleStart = Prefabs.Child(gun.muzzle.parent, "CapsuleStart", new Vector3(0f, 0f, -0.3f)).transform;
        gun.CapsuleEnd = Prefabs.Child(gun.muzzle.parent, "CapsuleEnd", new Vector3(0f, 0f, 0.3f)).transform;
        return GunPickupFor(gun, "ShotgunPickup");
    }

    /// <summary>The machine gun's pickup: 30 rounds fired in bursts.</summary>
    public static GameObject MachineGun()
    {
        MachineGun gun = GunWeapon<MachineGun>("MachineGun", 30);
        gun.attackDelay = 0.04f;
        return GunPickupFor(gun, "MachineGunPickup");
    }

    /// <summary>The uzi's pickup: 30 rounds fired in a series while the trigger is held.</summary>
    public static GameObject Uzi()
    {
        UziGun gun = GunWeapon<UziGun>("Uzi", 30);
        gun.attackDelay = 0.09f;
        return GunPickupFor(gun, "UziPickup");
    }

    /// <summary>The hand grenade's pickup: thrown armed, it explodes after its countdown.</summary>
    public static GameObject Grenade()
    {
        var blastwave = Asset("Blastwave");
        blastwave.AddComponent<MeshRenderer>();

        var grenadeObject = Asset("HandGrenade");
        Prefabs.Child(grenadeObject.transform, "Container", Vector3.zero).AddComponent<MeshRenderer>();
        HandGrenade grenade = grenadeObject.AddComponent<HandGrenade>();
        grenadeObject.AddComponent<Explosive>().blastwavePrefab = blastwave;

        GameObject pickupObject = PickupObject("HandGrenadePickup", new Vector3(0.1f, 0.1f, 0.1f));
        HandGrenadePickup pickup = pickupObject.AddComponent<HandGrenadePickup>();
        pickup.gunPrefab = grenadeObject;
        pickupObject.AddComponent<Explosive>().blastwavePrefab = blastwave;
        grenade.throwawayModel = pickup;
        return pickupObject;
    }

    /// <summary>
    /// The katana's pickup: the blade lies along its forward axis; a thrown blade cuts what its trigger meets and
    /// sticks in walls.
    /// </summary>
    public static GameObject Katana()
    {
        var swingTrail = Asset("KatanaSwingTrail");
        swingTrail.AddComponent<TrailRenderer>();
        swingTrail.AddComponent<TrailController>();

        var katanaObject = Asset("Katana");
        GameObject container = Prefabs.Child(katanaObject.transform, "Container", Vector3.zero);
        container.AddComponent<MeshRenderer>();
        Katana katana = katanaObject.AddComponent<Katana>();
        katana.attackingPlaneRange = 2f;
        katana.SwingTrailPrefab = swingTrail;
        katana.TrailSocket = Prefabs.Child(container.transform, "TrailSocket", new Vector3(0f, 0f, 0.8f)).transform;

        GameObject pickupObject = PickupObject("KatanaPickup", new Vector3(0.05f, 0.1f, 1f));
        pickupObject.layer = LayerMask.NameToLayer("KatanaPickup");
        KatanaPickup pickup = pickupObject.AddComponent<KatanaPickup>();
        pickup.gunPrefab = katanaObject;
        katana.throwawayModel = pickup;

        GameObject blade = Prefabs.Child(pickupObject.transform, "Blade", Vector3.zero);
        blade.layer = LayerMask.NameToLayer("Pickups");
        BoxCollider bladeTrigger = blade.AddComponent<BoxCollider>();
        bladeTrigger.size = new Vector3(0.05f, 0.1f, 1f);
        bladeTrigger.isTrigger = true;
        KatanaThrow katanaThrow = blade.AddComponent<KatanaThrow>();
        katanaThrow.ParentRigidBody = pickupObject.GetComponent<Rigidbody>();
        katanaThrow.KatanaPickup = pickup;
        katanaThrow.Trigger = bladeTrigger;

        KatanaSticker sticker = pickupObject.AddComponent<KatanaSticker>();
        sticker.KatanaPickup = pickup;
        sticker.RaycastStart = Prefabs.Child(pickupObject.transform, "RaycastStart", new Vector3(0f, 0f, -0.1f)).transform;
        sticker.RaycastEnd = Prefabs.Child(pickupObject.transform, "RaycastEnd", new Vector3(0f, 0f, 0.6f)).transform;
        return pickupObject;
    }

    /// <summary>
    /// The shard melee weapon's pickup: its shattered instance holds the chunks used one by one; each hit kills and
    /// breaks off the chunk in use.
    /// </summary>
    public static GameObject ShardMelee(int chunks = 2)
    {
        EnsureMaterialDefinitions();
        var shatterSound = Asset("ShardMeleeShatterSound");
        shatterSound.AddComponent<AudioSource>();

        var weaponObject = Asset("ShardMelee");
        weaponObject.AddComponent<SimpleMeleeWeapon>();

        GameObject pickupObject = PickupObject("ShardMeleePickup", new Vector3(0.1f, 0.1f, 0.6f));
        SimpleMeleeWeaponPickup pickup = pickupObject.AddComponent<SimpleMeleeWeaponPickup>();
        pickup.DefaultMeshRenderer = pickupObject.GetComponentInChildren<MeshRenderer>(true);
        pickup.gunPrefab = weaponObject;
        pickup.ShatterSoundPrefab = shatterSound;
        pickup.attackRange = 2f;
        pickup.attackDuration = 0.2f;
        pickup.attackDelay = 0.5f;
        pickup.weaponContainerPosition = new Vector3(0.25f, -0.2f, 0.4f);

        GameObject shattered = Prefabs.Child(pickupObject.transform, "Shattered", Vector3.zero);
        shattered.AddComponent<FracturedObject>();
        for (int i = 0; i < chunks; i++)
        {
            GameObject chunk = Prefabs.Child(shattered.transform, "Chunk" + i, new Vector3(0f, 0f, 0.3f * i));
            chunk.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.3f);
            chunk.AddComponent<ShardsChunk>();
            GameObject shard = Prefabs.Child(chunk.transform, "Shard", Vector3.zero);
            shard.AddComponent<MeshRenderer>();
            shard.AddComponent<BoxCollider>().size = new Vector3(0.05f, 0.05f, 0.1f);
            shard.AddComponent<Rigidbody>().isKinematic = true;
        }
        pickup.shatteredInstance = shattered;
        return pickupObject;
    }

    /// <summary>A bottle: picked up, an attack throws it; a hit stuns an enemy (isKiller: kills) and breaks it.</summary>
    public static GameObject Bottle(bool isKiller = false)
    {
        EnsureMaterialDefinitions();
        var weaponObject = Asset("BottleHeld");
        weaponObject.AddComponent<ThrowableItemWeapon>();

        GameObject pickupObject = PickupObject("BottlePickup", new Vector3(0.1f, 0.3f, 0.1f));
        ThrowableItem pickup = pickupObject.AddComponent<ThrowableItem>();
        pickup.gunPrefab = weaponObject;
        pickup.isKiller = isKiller;
        pickup.shattersOnEnemyHit = true;
        pickup.weaponContainerPosition = new Vector3(0.25f, -0.2f, 0.4f);
        return pickupObject;
    }

    /// <summary>The force shield's pickup: an attack pushes the bodies around the player away.</summary>
    public static GameObject ForceShield()
    {
        var shieldObject = Asset("ForceShield");
        shieldObject.AddComponent<ForceShieldWeapon>();
        GameObject pickupObject = PickupObject("ForceShieldPickup", new Vector3(0.3f, 0.3f, 0.1f));
        pickupObject.AddComponent<GunPickup>().gunPrefab = shieldObject;
        return pickupObject;
    }

    /// <summary>A fired bullet: a short body on the Bullets layer that flies without gravity and meets what it passes.</summary>
    private static GameObject Bullet(string name)
    {
        GameObject bullet = Asset(name);
        bullet.layer = LayerMask.NameToLayer("Bullets");
        bullet.AddComponent<BoxCollider>().size = new Vector3(0.05f, 0.05f, 0.3f);
        Rigidbody body = bullet.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        bullet.AddComponent<Bullet>();
        return bullet;
    }

    // A held gun: its model and muzzle in the "Container" that the fire animations kick, firing bullets of its own.
    private static T GunWeapon<T>(string name, int ammo) where T : Gun
    {
        GameObject gunObject = Asset(name);
        GameObject container = Prefabs.Child(gunObject.transform, "Container", Vector3.zero);
        container.AddComponent<MeshRenderer>();
        T gun = gunObject.AddComponent<T>();
        gun.ammoMin = ammo;
        gun.ammoMax = ammo;
        gun.bulletPrefab = Bullet(name + "Bullet");
        gun.muzzle = Prefabs.Child(container.transform, "Muzzle", new Vector3(0f, 0f, 0.3f)).transform;
        return gun;
    }

    // The gun's pickup, which is also the model thrown when the gun is given up.
    private static GameObject GunPickupFor(Gun gun, string name)
    {
        GameObject pickupObject = PickupObject(name, new Vector3(0.1f, 0.2f, 0.3f));
        GunPickup pickup = pickupObject.AddComponent<GunPickup>();
        pickup.gunPrefab = gun.gameObject;
        gun.throwawayModel = pickup;
        return pickupObject;
    }

    // A pickup's body on the Pickups layer: its collider and a body held still until it is thrown, then meeting what it
    // passes however fast it flies.
    private static GameObject PickupObject(string name, Vector3 size)
    {
        GameObject pickupObject = Asset(name);
        pickupObject.layer = LayerMask.NameToLayer("Pickups");
        pickupObject.AddComponent<BoxCollider>().size = size;
        Rigidbody body = pickupObject.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        Prefabs.Child(pickupObject.transform, "Model", Vector3.zero).AddComponent<MeshRenderer>();
        return pickupObject;
    }

    // The held copy of a throwable is drawn with the fourth material of the level's material table.
    private static void EnsureMaterialDefinitions()
    {
        if (MaterialDefinitions.Instance != null)
        {
            return;
        }
        var table = new GameObject("MaterialDefinitions");
        table.SetActive(false);
        MaterialDefinitions definitions = table.AddComponent<MaterialDefinitions>();
        for (int i = 0; i < 4; i++)
        {
            definitions.Definitions.Add(new MaterialDefinition { Material = new Material((Shader)null), ID = i });
        }
        table.SetActive(true);
    }

    private static GameObject Asset(string name)
    {
        return Prefabs.Asset("WeaponPrefabs", name);
    }
}
