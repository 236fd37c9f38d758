using UnityEngine;

/// <summary>
/// Scene containers that spawned objects are parented under. Each one is the root object of that
/// name, found in the scene or created on first use, and found again after a scene change.
/// </summary>
public static class Folders
{
    private static Transform pickups;
    private static Transform ai;
    private static Transform bullets;
    private static Transform particles;

    public static Transform Pickups
    {
        get { return GetFolder(ref pickups, "Pickups"); }
    }

    public static Transform AI
    {
        get { return GetFolder(ref ai, "AI"); }
    }

    public static Transform Bullets
    {
        get { return GetFolder(ref bullets, "Bullets"); }
    }

    public static Transform Particles
    {
        get { return GetFolder(ref particles, "Particles"); }
    }

    private static Transform GetFolder(ref Transform folder, string name)
    {
        if (folder == null)
        {
            GameObject folderObject = GameObject.Find(name);
            if (folderObject == null)
            {
                folderObject = new GameObject(name);
            }
            folder = folderObject.transform;
        }
        return folder;
    }
}
