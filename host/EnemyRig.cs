// The engine's part of the enemies: the enemy prefab a level's spawners and scenes would hold (mind, body with its cuttable
// parts, animator with its IK and weapon sockets), and the enemy weapons, built as inactive assets and Instantiate'd.
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.AI;

public static class EnemyRig
{
    // The parts of a standing enemy: name, part, centre above the feet, box size. The boxes keep apart at every yaw, so
    // the living body's kinematic parts never touch each other.
    private static readonly (string name, BodyMeshCutter.BodyPart part, Vector3 center, Vector3 size)[] Parts =
    {
        ("Head", BodyMeshCutter.BodyPart.Head, new Vector3(0f, 1.65f, 0f), new Vector3(0.24f, 0.24f, 0.24f)),
        ("Torso", BodyMeshCutter.BodyPart.Torso, new Vector3(0f, 1.3f, 0f), new Vector3(0.36f, 0.4f, 0.24f)),
        ("Hips", BodyMeshCutter.BodyPart.Hips, new Vector3(0f, 0.95f, 0f), new Vector3(0.36f, 0.15f, 0.24f)),
        ("LeftUpperArm", BodyMeshCutter.BodyPart.LeftUpperArm, new Vector3(-0.45f, 1.3f, 0f), new Vector3(0.1f, 0.3f, 0.1f)),
        ("LeftForearm", BodyMeshCutter.BodyPart.LeftForearm, new Vector3(-0.45f, 0.95f, 0f), new Vector3(0.1f, 0.3f, 0.1f)),
        ("RightUpperArm", BodyMeshCutter.BodyPart.RightUpperArm, new Vector3(0.45f, 1.3f, 0f), new Vector3(0.1f, 0.3f, 0.1f)),
        ("RightForearm", BodyMeshCutter.BodyPart.RightForearm, new Vector3(0.45f, 0.95f, 0f), new Vector3(0.1f, 0.3f, 0.1f)),
        ("LeftThigh", BodyMeshCutter.BodyPart.LeftThigh, new Vector3(-0.15f, 0.6f, 0f), new Vector3(0.12f, 0.4f, 0.12f)),
        ("LeftShin", BodyMeshCutter.BodyPart.LeftShin, new Vector3(-0.15f, 0.2f, 0f), new Vector3(0.12f, 0.36f, 0.12f)),
        ("RightThigh", BodyMeshCutter.BodyPart.RightThigh, new Vector3(0.15f, 0.6f, 0f), new Vector3(0.12f, 0.4f, 0.12f)),
        ("RightShin", BodyMeshCutter.BodyPart.RightShin, new Vector3(0.15f, 0.2f, 0f), new Vector3(0.12f, 0.36f, 0.12f)),
    };


    /// <summary>
    /// Builds a standing enemy with its feet at position, facing +z, and switches it on. weaponPrefab is what it holds from
    /// the start: an enemy weapon (e.g. EnemyRig.Pistol()) or a player's pickup prefab (e.g. WeaponPrefabs.Pistol()),
    /// whose enemy gun is made when it has none. The level's BriraroAiManager is made when the scene holds none.
    /// </summary>
    public static BriraroAiController Build(Vector3 position, GameObject weaponPrefab = null)
    {
        if (BriraroAiManager.CURRENT == null)
            new GameObject("AI").AddComponent<BriraroAiManager>();
        GameObject enemy = Object.Instantiate(Prefab(weaponPrefab), position, Quaternion.identity);
        enemy.name = "Enemy";
        enemy.SetActive(true);
        return enemy.GetComponent<BriraroAiController>();
    }

    /// <summary>
    /// The inactive asset enemy (for spawners and Build): the BriraroAiController root with its NavMeshAgent, and the
    /// "Body" child (BriraroAiBody, BodyMeshCutter, the hotswitch's material switch, Animator, BriraroAiAnimator) holding
    /// the body parts on the "Enemies" layer (box collider, kinematic Rigidbody, BriraroAiBodyPart, BodyPartMeshCutter,
    /// a material switch effect joined to the part before it), the look-at, the grab and IK
    /// helpers and one weapon socket per gun type, and the attack clips' damage windows (EnemyAttackClips). Its fists and
    /// pistol are the prefabs it takes when told to.
    /// </summary>
    public static GameObject Prefab(GameObject weaponPrefab = null)
    {
        GameObject enemy = Asset("Enemy");
        enemy.layer = LayerMask.NameToLayer("Enemies");
        enemy.AddComponent<NavMeshAgent>().speed = 1.5f;
        BriraroAiController controller = enemy.AddComponent<BriraroAiController>();
        controller.MeleeWeaponPrefab = Fists();
        controller.PistolWeaponPrefab = Pistol();

        GameObject body = Prefabs.Child(enemy.transform, "Body", Vector3.zero);
        BriraroAiBody aiBody = body.AddComponent<BriraroAiBody>();
        aiBody.controller = controller;
        aiBody.stunImpactParticles = Asset("StunImpactParticles");
        BodyMeshCutter cutter = body.AddComponent<BodyMeshCutter>();
        MaterialSwitchEffectManager switchManager = body.AddComponent<MaterialSwitchEffectManager>();
        cutter.Particles = Asset("BodyPartParticles");
        GameObject shard = Asset("BodyShard");
        shard.layer = LayerMask.NameToLayer("Debris");
        shard.AddComponent<BoxCollider>().size = Vector3.one * 0.05f;
        shard.AddComponent<Rigidbody>();

        foreach (var p in Parts)
        {
            GameObject part = Prefabs.Child(body.transform, p.name, p.center);
            part.layer = enemy.layer;
            part.AddComponent<BoxCollider>().size = p.size;
            part.AddComponent<MeshRenderer>();
            MaterialSwitchEffect switchEffect = part.AddComponent<MaterialSwitchEffect>();
            switchEffect.Manager = switchManager;
            switchEffect.Renderer = part.AddComponent<RendererWrapper>();
            if (switchManager.MaterialSwitchEffects.Count > 0)
            {
                MaterialSwitchEffect previous = switchManager.MaterialSwitchEffects[switchManager.MaterialSwitchEffects.Count - 1];
                previous.ConnectedEffects.Add(switchEffect);
                switchEffect.ConnectedEffects.Add(previous);
            }
            switchManager.MaterialSwitchEffects.Add(switchEffect);
            Rigidbody partBody = part.AddComponent<Rigidbody>();
            partBody.isKinematic = true;
            BodyPartMeshCutter partCutter = part.AddComponent<BodyPartMeshCutter>();
            partCutter.PartId = p.part;
            partCutter.RigidBodies.Add(partBody);
            partCutter.ShardPrefab = shard;
            BriraroAiBodyPart bodyPart = part.AddComponent<BriraroAiBodyPart>();
            bodyPart.BodyPartMeshCutter = partCutter;
            bodyPart.isHead = p.part == BodyMeshCutter.BodyPart.Head;
            cutter.bodyPartMeshCutters.Add(partCutter);
        }
        aiBody.head = body.transform.Find("Head");

        body.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
        body.AddComponent<EnemyAttackClips>();
        FullBodyBipedIK fullBody = body.AddComponent<FullBodyBipedIK>();
        fullBody.solver.rightHandEffector.bone = body.transform.Find("RightForearm");
        fullBody.solver.leftHandEffector.bone = body.transform.Find("LeftForearm");

        BriraroAiAnimator animator = body.AddComponent<BriraroAiAnimator>();
        animator.mind = controller;
        animator.animator = body.GetComponent<Animator>();
        animator.IKSolverX = fullBody;
        animator.IKGrounder = body.AddComponent<GrounderFBBIK>();
        animator.Head = aiBody.head;
        animator.Spine = Prefabs.Child(body.transform, "Spine", new Vector3(0f, 1.1f, 0f)).transform;
        animator.RightHand = body.transform.Find("RightForearm");
        animator.LookAt = Prefabs.Child(body.transform, "LookAt", new Vector3(0f, 1.65f, 2f)).transform;
        animator.LookAtIK = Prefabs.Child(body.transform, "LookAtIK", Vector3.zero).AddComponent<BriraroAiLookAtController>();
        animator.RightHandGrabOld = Prefabs.Child(body.transform, "RightHandGrabOld", new Vector3(0.45f, 0.8f, 0f)).transform;
        animator.MeleeWeaponSocket = Prefabs.Child(body.transform, "MeleeWeaponSocket", new Vector3(0.45f, 0.75f, 0.1f)).transform;
        animator.meleeWeaponIK = Prefabs.Child(body.transform, "MeleeWeaponIK", Vector3.zero).AddComponent<LimbIK>();
        foreach (WeaponType type in new[] { WeaponType.Pistol, WeaponType.Uzi, WeaponType.Machinegun, WeaponType.Shotgun })
        {
            GameObject socketObject = Prefabs.Child(body.transform, type + "Socket", new Vector3(0.45f, 1.35f, 0.4f));
            WeaponSocket socket = socketObject.AddComponent<WeaponSocket>();
            socket.WeaponType = type;
            socket.AimIK = Prefabs.Child(socketObject.transform, "AimIK", Vector3.zero).AddComponent<AimIK>();
            socket.LeftHandIK = Prefabs.Child(socketObject.transform, "LeftHandIK", Vector3.zero).AddComponent<LimbIK>();
            animator.WeaponSockets.Add(socket);
        }

        GameObject held = EnemyWeapon(weaponPrefab);
        if (held != null)
        {
            GameObject weaponObject = Object.Instantiate(held, body.transform);
            weaponObject.SetActive(true);
            controller.weapon = weaponObject.GetComponent<BriraroAiWeapon>();
        }
        return enemy;
    }

    /// <summary>
    /// The enemy pistol: a GunBriraroAiWeapon firing enemy bullets from its "BulletSpawnPoint"; dropped, it leaves the
    /// player's pistol pickup (WeaponPrefabs.Pistol()), which an enemy can pick up again as this gun.
    /// </summary>
    public static GameObject Pistol()
    {
        GameObject pickup = WeaponPrefabs.Pistol();
        return GunFor(pickup);
    }

    /// <summary>The enemy's bare fists: a MeleeBriraroAiWeapon that punches within reach.</summary>
    public static GameObject Fists()
    {
        GameObject fists = Asset("EnemyFists");
        MeleeBriraroAiWeapon weapon = fists.AddComponent<MeleeBriraroAiWeapon>();
        weapon.attackRange = 1.2f;
        weapon.attackDelay = 1f;
        return fists;
    }

    private static GameObject EnemyWeapon(GameObject weaponPrefab)
    {
        if (weaponPrefab == null || weaponPrefab.GetComponent<BriraroAiWeapon>() != null)
            return weaponPrefab;
        GunPickup pickup = weaponPrefab.GetComponent<GunPickup>();
        if (pickup == null)
            return null;
        return pickup.enemyGunPrefab != null ? pickup.enemyGunPrefab : GunFor(weaponPrefab);
    }

    // The enemy gun for a player's gun pickup; the pickup is what the gun leaves when dropped.
    private static GameObject GunFor(GameObject pickupPrefab)
    {
        GunPickup pickup = pickupPrefab.GetComponent<GunPickup>();
        GameObject gunObject = Asset("Enemy" + pickupPrefab.name.Replace("Pickup", ""));
        Prefabs.Child(gunObject.transform, "Model", Vector3.zero).AddComponent<MeshRenderer>();
        GunBriraroAiWeapon gun = gunObject.AddComponent<GunBriraroAiWeapon>();
        gun.bulletSpawnPoint = Prefabs.Child(gunObject.transform, "BulletSpawnPoint", new Vector3(0f, 0f, 0.3f)).transform;
        Prefabs.Child(gunObject.transform, "LeftHandHandle", new Vector3(0f, -0.05f, 0.1f));
        gun.bulletPrefab = Bullet();
        gun.pickupPrefab = pickup;
        gun.attackDelay = 1.5f;
        gun.attackRange = 12f;
        pickup.enemyGunPrefab = gunObject;
        return gunObject;
    }

    private static GameObject Bullet()
    {
        GameObject bullet = Asset("EnemyBullet");
        bullet.layer = LayerMask.NameToLayer("Bullets");
        bullet.AddComponent<BoxCollider>().size = new Vector3(0.05f, 0.05f, 0.3f);
        Rigidbody body = bullet.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        bullet.AddComponent<Bullet>().enemyImpactParticlesPrefab = Asset("EnemyImpactParticles");
        return bullet;
    }

    private static GameObject Asset(string name)
    {
        return Prefabs.Asset("EnemyPrefabs", name);
    }
}

/// <summary>
/// The enemy's attack clips' animation events: when the animator is told to "Shoot" with fists (IsMelee) or a melee weapon,
/// the clip opens the damage window (MeleeDamageStart / MeleeWeaponDamageStart) after windowStart and closes it after
/// windowEnd seconds of game time, as the clips' events do.
/// </summary>
public class EnemyAttackClips : MonoBehaviour
{
    public float windowStart = 0.25f;
    public float windowEnd = 0.45f;

    private float played = -1f;
    private bool melee;

    private void Update()
    {
        BriraroAiAnimator enemy = GetComponent<BriraroAiAnimator>();
        Animator animator = GetComponent<Animator>();
        if (enemy == null || animator == null)
            return;
        if (animator.GetBool("Shoot"))
        {
            animator.SetBool("Shoot", false);
            melee = animator.GetBool("IsMelee");
            played = 0f;
        }
        if (played < 0f)
            return;
        float before = played;
        played += Time.deltaTime;
        if (before < windowStart && played >= windowStart)
        {
            if (melee)
                enemy.MeleeDamageStart();
            else
                enemy.MeleeWeaponDamageStart();
        }
        if (played >= windowEnd)
        {
            played = -1f;
            if (melee)
                enemy.MeleeDamageEnd();
            else
                enemy.MeleeWeaponDamageEnd();
        }
    }
}
