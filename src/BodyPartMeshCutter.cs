using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cuttable part of an enemy body. RemoveBodyPart takes it off the body (shattered into
/// shards, cut off whole, or only its armour broken off) and returns the loose pieces, which are
/// pushed apart by the body's explosion force unless told otherwise.
/// </summary>
public class BodyPartMeshCutter : MonoBehaviour
{
    public enum CutMode
    {
        None,
        Shatter,
        Cut,
        BreakArmor
    }

    public BodyMeshCutter.BodyPart PartId;

    public List<Rigidbody> RigidBodies = new List<Rigidbody>();

    public GameObject Armor;

    public GameObject ShardPrefab;

    public int ShardCount = 6;

    private BodyMeshCutter parent;

    private bool cutOff;

    public BodyMeshCutter Parent
    {
        get
        {
            if (parent == null)
            {
                parent = GetComponentInParent<BodyMeshCutter>();
            }
            return parent;
        }
    }

    public bool IsArmored
    {
        get { return Armor != null && Armor.activeSelf; }
    }

    public bool IsCutOff()
    {
        return cutOff;
    }

    public void SetHDRAnimPhase()
    {
        foreach (Renderer partRenderer in GetComponentsInChildren<Renderer>())
        {
            partRenderer.material.SetFloat("_HDRPhase", 1f);
        }
    }

    public List<GameObject> RemoveBodyPart(CutMode mode, bool applyExplosionForce = true, bool spawnParticles = false, float piecesLifetime = 0f)
    {
        List<GameObject> pieces = new List<GameObject>();
        switch (mode)
        {
            case CutMode.BreakArmor:
                if (IsArmored)
                {
                    Armor.transform.SetParent(null, true);
                    pieces.Add(MakeLoose(Armor));
                    Armor = null;
                }
                break;
            case CutMode.Shatter:
                if (!cutOff)
                {
                    cutOff = true;
                    pieces.AddRange(SpawnShards());
                    HidePart();
                }
                break;
            case CutMode.Cut:
                if (!cutOff)
                {
                    cutOff = true;
                    transform.SetParent(null, true);
                    pieces.Add(MakeLoose(gameObject));
                }
                break;
        }

        Vector3 origin = Parent != null ? Parent.transform.position : transform.position;
        float explosionForce = Parent != null ? Parent.ExplosionForce : 0f;
        for (int i = 0; i < pieces.Count; i++)
        {
            if (applyExplosionForce)
            {
                Vector3 away = pieces[i].transform.position - origin;
                if (away.sqrMagnitude < 0.0001f)
                {
                    away = Random.onUnitSphere;
                }
                pieces[i].GetComponent<Rigidbody>().AddForce(away.normalized * explosionForce, ForceMode.Impulse);
            }
            if (piecesLifetime > 0f)
            {
                Destroy(pieces[i], piecesLifetime);
            }
        }

        if (spawnParticles && pieces.Count > 0 && Parent != null)
        {
            StaticParticles.InstantiateParticles(Parent.Particles, transform.position, transform.rotation);
        }
        return pieces;
    }

    private List<GameObject> SpawnShards()
    {
        List<GameObject> shards = new List<GameObject>();
        if (ShardPrefab == null)
        {
            return shards;
        }

        Collider partCollider = GetComponent<Collider>();
        Bounds bounds = partCollider != null ? partCollider.bounds : new Bounds(transform.position, Vector3.one * 0.2f);
        Rigidbody partBody = GetComponent<Rigidbody>();
        for (int i = 0; i < ShardCount; i++)
        {
            Vector3 position = bounds.min + Vector3.Scale(bounds.extents * 2f, new Vector3(Random.value, Random.value, Random.value));
            GameObject shard = MakeLoose(Instantiate(ShardPrefab, position, Random.rotation));
            if (partBody != null)
            {
                shard.GetComponent<Rigidbody>().velocity = partBody.velocity;
            }
            shards.Add(shard);
        }
        return shards;
    }

    private void HidePart()
    {
        foreach (Renderer partRenderer in GetComponents<Renderer>())
        {
            partRenderer.enabled = false;
        }
        foreach (Collider partCollider in GetComponents<Collider>())
        {
            partCollider.enabled = false;
        }
    }

    private static GameObject MakeLoose(GameObject piece)
    {
        Rigidbody body = piece.GetComponent<Rigidbody>();
        if (body == null)
        {
            body = piece.AddComponent<Rigidbody>();
        }
        body.isKinematic = false;
        body.useGravity = true;
        return piece;
    }
}
