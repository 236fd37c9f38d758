using UnityEngine;

/// <summary>
/// Spawns one-shot particle effects.
/// </summary>
public static class StaticParticles
{
    public static GameObject InstantiateParticles(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null, float lifetime = 0f)
    {
        if (prefab == null)
        {
            return null;
        }

        GameObject particles = Object.Instantiate(prefab, position, rotation);
        if (parent != null)
        {
            particles.transform.SetParent(parent, true);
        }
        if (lifetime > 0f)
        {
            Object.Destroy(particles, lifetime);
        }
        return particles;
    }
}
