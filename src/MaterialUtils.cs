using UnityEngine;

public static class MaterialUtils
{
    /// <summary>
    /// Copies every shared material so that changes affect only this renderer. The caller owns the
    /// copies and must destroy them.
    /// </summary>
    public static void ForceInstantiateMaterials(Renderer rend)
    {
        //start by forcing materials to be instanced
        Material[] mats = rend.sharedMaterials;
        for (int i = 0; i < mats.Length; i++) 
            mats[i] = new Material(mats[i]);
        rend.materials = mats;
    }
}
