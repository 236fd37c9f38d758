using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A breakable glass pane. Break hides the pane and fills its area with shards; one of the
/// scattering calls then sets the shards flying.
/// </summary>
public class BreakGlass : MonoBehaviour
{
    public GameObject ShardPrefab;

    public int ShardCount = 12;

    public float ScatterSpeed = 2f;

    private readonly List<Rigidbody> shards = new List<Rigidbody>();

    private bool broken;

    public void Break()
    {
        if (broken)
        {
            return;
        }
        broken = true;

        Bounds bounds = GetPaneBounds();
        foreach (Renderer paneRenderer in GetComponents<Renderer>())
        {
            paneRenderer.enabled = false;
        }
        foreach (Collider paneCollider in GetComponents<Collider>())
        {
            paneCollider.enabled = false;
        }

        if (ShardPrefab == null)
        {
            return;
        }

        for (int i = 0; i < ShardCount; i++)
        {
            Vector3 position = bounds.min + Vector3.Scale(bounds.extents * 2f, new Vector3(Random.value, Random.value, Random.value));
            GameObject shard = Instantiate(ShardPrefab, position, transform.rotation);
            Rigidbody body = shard.GetComponent<Rigidbody>();
            if (body == null)
            {
                body = shard.AddComponent<Rigidbody>();
            }
            shards.Add(body);
        }
    }

    public void InitRadialScattering(Vector3 point, Vector3 velocity)
    {
        for (int i = 0; i < shards.Count; i++)
        {
            Vector3 away = (shards[i].position - point).normalized;
            shards[i].velocity = velocity + away * ScatterSpeed;
        }
    }

    public void InitPlanarScattering(Vector3 point, Vector3 planeAxisA, Vector3 planeAxisB, Vector3 sideVelocity)
    {
        Vector3 axisA = planeAxisA.normalized;
        Vector3 axisB = planeAxisB.normalized;
        for (int i = 0; i < shards.Count; i++)
        {
            Vector3 offset = shards[i].position - point;
            Vector3 inPlane = (axisA * Vector3.Dot(offset, axisA) + axisB * Vector3.Dot(offset, axisB)).normalized;
            shards[i].velocity = inPlane * ScatterSpeed + sideVelocity;
        }
    }

    public Vector3 GetSmallestDimensionNormal()
    {
        Vector3 size = GetLocalSize();
        if (size.x <= size.y && size.x <= size.z)
        {
            return transform.right;
        }
        if (size.y <= size.z)
        {
            return transform.up;
        }
        return transform.forward;
    }

    private Vector3 GetLocalSize()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        Vector3 size = box != null ? box.size : Vector3.one;
        Vector3 scale = transform.lossyScale;
        return new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z));
    }

    private Bounds GetPaneBounds()
    {
        Collider paneCollider = GetComponent<Collider>();
        if (paneCollider != null)
        {
            return paneCollider.bounds;
        }
        return new Bounds(transform.position, GetLocalSize());
    }
}
