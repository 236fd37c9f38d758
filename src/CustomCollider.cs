using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Swept hit test for fast bodies (enemy bullets) against the player's collider: each registered
/// body is checked along the path it moved since the last physics step, so it cannot pass
/// through the player between two steps. A body that hits is reported once through OnCollision
/// and forgotten.
/// </summary>
public class CustomCollider : MonoBehaviour
{
    public event Action<GameObject> OnCollision;

    private readonly Dictionary<GameObject, Vector3> registeredBodies = new Dictionary<GameObject, Vector3>();
    private Collider ownCollider;

    private void Awake()
    {
        ownCollider = GetComponent<Collider>();
        if (ownCollider == null)
        {
            ownCollider = GetComponentInChildren<Collider>();
        }
    }

    public void RegisterBody(GameObject body)
    {
        if (body != null)
        {
            registeredBodies[body] = body.transform.position;
        }
    }

    private void FixedUpdate()
    {
        if (ownCollider == null || registeredBodies.Count == 0)
        {
            return;
        }
        Bounds ownBounds = ownCollider.bounds;
        List<GameObject> bodies = new List<GameObject>(registeredBodies.Keys);
        for (int i = 0; i < bodies.Count; i++)
        {
            GameObject body = bodies[i];
            if (body == null || !body.activeInHierarchy)
            {
                registeredBodies.Remove(body);
                continue;
            }
            Vector3 from = registeredBodies[body];
            Vector3 to = body.transform.position;
            registeredBodies[body] = to;
            if (PathTouches(ownBounds, body, from, to))
            {
                registeredBodies.Remove(body);
                if (OnCollision != null)
                {
                    OnCollision(body);
                }
            }
        }
    }

    private static bool PathTouches(Bounds bounds, GameObject body, Vector3 from, Vector3 to)
    {
        Collider bodyCollider = body.GetComponentInChildren<Collider>();
        if (bodyCollider != null)
        {
            Vector3 extents = bodyCollider.bounds.extents;
            bounds.Expand(2f * Mathf.Max(extents.x, Mathf.Max(extents.y, extents.z)));
        }
        if (bounds.Contains(to))
        {
            return true;
        }
        Vector3 path = to - from;
        float length = path.magnitude;
        if (length <= 0f)
        {
            return false;
        }
        float distance;
        return bounds.IntersectRay(new Ray(from, path / length), out distance) && distance <= length;
    }
}
