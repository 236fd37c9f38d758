using UnityEngine;

/// <summary>
/// A chunk of a shard melee weapon (SimpleMeleeWeapon): a group of fracture shards under the
/// weapon's shattered instance. AttackMode says whether using the chunk throws the weapon or hits
/// and then explodes the chunk; DamageMode is what a hit with it does to an enemy body part. While
/// held the chunk is drawn with the weapon's material and shown through its CombinedMesh when it
/// has one; when it explodes its shards fly apart from the hit. On a thrown pickup the chunk
/// collides through its own collider.
/// </summary>
public class ShardsChunk : MonoBehaviour
{
    public enum AttackMode
    {
        Throw,
        Explode
    }

    public enum DamageMode
    {
        Kill,
        Stun,
        Cut,
        Shatter
    }

    [Header("Attack")]
    public AttackMode attackMode = AttackMode.Explode;
    public DamageMode damageMode;

    [Header("Throw")]
    public DamageMode thorwDamageMode;

    [Header("Attack Animation")]
    public Vector3 ContainerDefaultRotationEuler;
    public Vector3 ContainerDefaultPosition;
    public Vector3 ContainerAttackRotationEuler;
    public Vector3 ContainerAttackPosition;

    [Header("Explosion")]
    public float ShardLinearVelocity = 5f;
    public float ShardAngularVelocity = 10f;

    private const float ShardLifetime = 5f;

    [Header("Parts")]
    public GameObject CombinedMesh;

    public Collider collider;

    private void Awake()
    {
        if (collider == null)
        {
            collider = GetComponent<Collider>();
        }
    }

    /// <summary>
    /// Readies the chunk for the held weapon: every shard is drawn with the weapon's material and
    /// held still without colliding. useNow also makes it the chunk in use.
    /// </summary>
    public void SetAsMeleeWeapon(Material weaponMaterial, bool useNow)
    {
        if (weaponMaterial != null)
        {
            foreach (Renderer shardRenderer in GetComponentsInChildren<Renderer>(true))
            {
                Material[] materials = shardRenderer.sharedMaterials;
                for (int i = 0; i < materials.Length; i++)
                {
                    materials[i] = weaponMaterial;
                }
                shardRenderer.sharedMaterials = materials;
            }
        }
        HoldShards();
        if (collider != null)
        {
            collider.enabled = false;
        }

        if (useNow)
        {
            UseChunkAsMeleeWeapon();
        }
    }

    /// <summary>
    /// Shows the chunk as the part of the weapon in use; a chunk with a combined mesh is drawn
    /// through it instead of its separate shards.
    /// </summary>
    public void UseChunkAsMeleeWeapon()
    {
        gameObject.SetActive(true);
        if (CombinedMesh != null)
        {
            CombinedMesh.SetActive(true);
            SetShardRenderersEnabled(false);
        }
    }

    /// <summary>
    /// Breaks the chunk off: its shards take the original material, leave the weapon and fly away
    /// from origin, and are removed after ShardLifetime.
    /// </summary>
    public void Explode(Vector3 origin, Material originalMaterial)
    {
        if (CombinedMesh != null)
        {
            CombinedMesh.SetActive(false);
        }
        if (collider != null)
        {
            collider.enabled = false;
        }

        foreach (Rigidbody shard in GetComponentsInChildren<Rigidbody>(true))
        {
            if (!IsShard(shard))
            {
                continue;
            }

            foreach (Renderer shardRenderer in shard.GetComponentsInChildren<Renderer>(true))
            {
                Material[] materials = shardRenderer.sharedMaterials;
                for (int i = 0; i < materials.Length; i++)
                {
                    materials[i] = originalMaterial;
                }
                shardRenderer.sharedMaterials = materials;
                shardRenderer.enabled = true;
            }
            foreach (Collider shardCollider in shard.GetComponentsInChildren<Collider>(true))
            {
                shardCollider.enabled = true;
            }

            shard.transform.SetParent(Folders.Particles, true);
            shard.gameObject.SetActive(true);
            shard.isKinematic = false;
            shard.useGravity = true;
            Vector3 away = shard.position - origin;
            if (away.sqrMagnitude < 0.0001f)
            {
                away = Random.onUnitSphere;
            }
            shard.velocity = away.normalized * ShardLinearVelocity;
            shard.angularVelocity = Random.insideUnitSphere * ShardAngularVelocity;
            Destroy(shard.gameObject, ShardLifetime);
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Readies a chunk left on a thrown pickup: its shards ride along, still and shown, and the
    /// chunk's own collider is the one that hits.
    /// </summary>
    public void PrepareToThrow()
    {
        gameObject.SetActive(true);
        HoldShards();
        if (CombinedMesh != null)
        {
            CombinedMesh.SetActive(true);
            SetShardRenderersEnabled(false);
        }
        else
        {
            SetShardRenderersEnabled(true);
        }
    }

    /// <summary>
    /// Readies the chunk for its pickup shattering: the shards are shown and collide on their own
    /// and the chunk's collider and combined mesh are put away.
    /// </summary>
    public void PrepareToShatter()
    {
        if (CombinedMesh != null)
        {
            CombinedMesh.SetActive(false);
        }
        if (collider != null)
        {
            collider.enabled = false;
        }
        SetShardRenderersEnabled(true);
        foreach (Collider shardCollider in GetComponentsInChildren<Collider>(true))
        {
            if (shardCollider != collider && IsShard(shardCollider))
            {
                shardCollider.enabled = true;
            }
        }
    }

    private void HoldShards()
    {
        foreach (Rigidbody shard in GetComponentsInChildren<Rigidbody>(true))
        {
            shard.isKinematic = true;
            shard.useGravity = false;
        }
        foreach (Collider shardCollider in GetComponentsInChildren<Collider>(true))
        {
            if (shardCollider != collider)
            {
                shardCollider.enabled = false;
            }
        }
    }

    private void SetShardRenderersEnabled(bool shown)
    {
        foreach (Renderer shardRenderer in GetComponentsInChildren<Renderer>(true))
        {
            if (IsShard(shardRenderer))
            {
                shardRenderer.enabled = shown;
            }
        }
    }

    // Everything under the chunk except the combined mesh is a shard.
    private bool IsShard(Component part)
    {
        if (CombinedMesh == null)
        {
            return true;
        }
        for (Transform t = part.transform; t != null; t = t.parent)
        {
            if (t == CombinedMesh.transform)
            {
                return false;
            }
        }
        return true;
    }
}
