// The engine's part of prefabs: the inactive holders the host's prefab assets are built under, and their children.
using System.Collections.Generic;
using UnityEngine;

public static class Prefabs
{
    private static readonly Dictionary<string, GameObject> folders = new Dictionary<string, GameObject>();

    /// <summary>
    /// A new asset object under the inactive holder named folder (made again once a scene load has dropped it).
    /// </summary>
    public static GameObject Asset(string folder, string name)
    {
        GameObject holder;
        folders.TryGetValue(folder, out holder);
        if (holder == null)
        {
            holder = new GameObject(folder);
            holder.SetActive(false);
            folders[folder] = holder;
        }
        var asset = new GameObject(name);
        asset.transform.SetParent(holder.transform, false);
        return asset;
    }

    public static GameObject Child(Transform parent, string name, Vector3 localPosition)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent, false);
        child.transform.localPosition = localPosition;
        return child;
    }
}
