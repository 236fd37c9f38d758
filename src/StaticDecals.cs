using UnityEngine;

/// <summary>
/// Leaves marks (decals) of a surface material on level surfaces: a decal lies at the point, faces
/// out of the surface, is projected along the given direction and has the given size and opacity.
/// </summary>
public static class StaticDecals
{
    public static void SpawnRemoteDecal(string materialName, Vector3 point, Vector3 normal, Vector3 direction, Vector3 size, float opacity)
    {
        var decal = new GameObject("Decal " + materialName);
        decal.transform.position = point;
        decal.transform.rotation = Quaternion.LookRotation(-direction.normalized, normal);
        decal.transform.localScale = size;
        decal.transform.SetParent(Folders.Particles, true);
        MeshRenderer decalRenderer = decal.AddComponent<MeshRenderer>();
        Color color = decalRenderer.material.color;
        color.a = opacity;
        decalRenderer.material.color = color;
    }
}
