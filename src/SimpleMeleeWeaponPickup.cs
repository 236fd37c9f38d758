/*
 * Ground pickup for the melee weapon, holding the inspector settings that SimpleMeleeWeapon copies
 * on pickup and the list of ShardsChunk parts under its shattered copy. Awake collects those
 * chunks and picks the player and enemy weapon prefabs, Start sets physics values, and
 * EnableColliders chooses between the object's own colliders and the chunks' colliders. The held
 * weapon switches a dropped pickup to chunk colliders once some chunks have been spent.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleMeleeWeaponPickup : ThrowableItem
{
    [Header("Simple Melee Weapon")]
    public bool UseChunksColliders = false;

    public bool IsDamaged { get; set; }
    public MeshRenderer DefaultMeshRenderer;

    [Header("Default Attack Parameters")]
    public ShardsChunk.AttackMode attackMode;
    public ShardsChunk.DamageMode damageMode;

    [Header("Default Throw Parameters")]
    public ShardsChunk.DamageMode thorwDamageMode;

    [Header("Default Attack Animation")]
    public Vector3 ContainerDefaultRotationEuler;
    public Vector3 ContainerDefaultPosition;
    public Vector3 ContainerAttackRotationEuler;
    public Vector3 ContainerAttackPosition;
    public float attackRange = 1f;
    public float attackDuration = 1f;
    public float attackDelay = 1f;
    public Vector2 AttackTimeShiftDurationAmount = Vector2.one;
    public Vector3 PushDirection = Vector3.forward;

    [Header("Default Explosion Parameters")]
    public float ShardLinearVelocity = 5f;
    public float ShardAngularVelocity = 10f;

    public List<GameObject> Hands = new List<GameObject>();
    public List<ShardsChunk> ShardsChunks = new List<ShardsChunk>();

    public override void Awake()
    {
        base.Awake();

        // A prefab set in the inspector wins; otherwise the default melee weapon is loaded from
        // Resources.
        if (!gunPrefab)
        {
            gunPrefab = Resources.Load("Prefabs/Weapons/SimpleMeleeWeapon") as GameObject;
        }

        // The shattered copy is active only while the chunks are gathered, then hidden again.
        shatteredInstance.SetActive(true);
        base.gameObject.GetComponentsInChildren(true, ShardsChunks);
        shatteredInstance.SetActive(false);

        // Only pickups that also carry BriraroAiWeaponPickup can be taken by enemies, and they get
        // the enemy weapon prefab.
        var briraroAiWeaponPickup = GetComponent<BriraroAiWeaponPickup>();
        if (briraroAiWeaponPickup != null)
        {
            unpickableByEnemy = false;
            if (!enemyGunPrefab)
            {
                enemyGunPrefab = Resources.Load("Prefabs/Weapons/MeleeWeaponBriraroAiWeapon") as GameObject;
            }
        }
        else
        {
            unpickableByEnemy = true;
        }
    }

    public override void Start()
    {
        base.Start();
        // An existing Rigidbody is tuned directly; without one, similar values go into
        // rigidBodyDefinition instead.
        var rigidBody = gameObject.GetComponent<Rigidbody>();
        if (rigidBody != null)
        {
            rigidBody.mass = 2f;
            rigidBody.drag = 0.3f;
            rigidBody.angularDrag = 0.005f;
            rigidBody.interpolation = RigidbodyInterpolation.Interpolate;
        }
        else
        {
            rigidBodyDefinition = new GunPickup.RigidBodyDefinition()
            {
                Mass = 1.5f,
                Drag = 0.3f,
                AngularDrag = 0.05f
            };
        }
    }

    public override bool Pickup()
    {
        // The definition is switched to non-kinematic and gravity-free before the base pickup
        // runs.
        rigidBodyDefinition.IsKinematic = false;
        rigidBodyDefinition.UseGravity = false;
        return base.Pickup();
    }

    protected override void ShatterInternal(Vector3 origin)
    {
        // Every chunk is prepared before the base shatter runs at origin.
        for (int i = 0; i < ShardsChunks.Count; i++)
        {
            var chunk = ShardsChunks[i];
            chunk.PrepareToShatter();
        }

        base.ShatterInternal(origin);
    }

    public override void EnableColliders()
    {
        Collider[] colliders = gameObject.GetComponents<Collider>();
        // The two collider sets are always made exclusive: one side enabled, the other disabled.
        if (UseChunksColliders)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                var col = colliders[i];
                col.enabled = false;
            }

            for (int i = 0; i < ShardsChunks.Count; i++)
            {
                var chunk = ShardsChunks[i];
                chunk.collider.enabled = true;
            }
        }
        else
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                var col = colliders[i];
                col.enabled = true;
            }

            for (int i = 0; i < ShardsChunks.Count; i++)
            {
                var chunk = ShardsChunks[i];
                chunk.collider.enabled = false;
            }
        }
    }

    /// <summary>
    /// Tries the object's own renderer, then the first child renderer, then DefaultMeshRenderer, so
    /// it returns null only when all three are missing.
    /// </summary>
    public MeshRenderer GetMeshRenderer()
    {
        MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
        if (meshRenderer == null)
        {
            meshRenderer = gameObject.GetComponentInChildren<MeshRenderer>();
            if (meshRenderer == null)
            {
                meshRenderer = DefaultMeshRenderer;
            }
        }
        return meshRenderer;
    }
}
