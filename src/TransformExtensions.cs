using UnityEngine;

public static class TransformExtensions
{
    /// <summary>
    /// Puts the transform at its parent's origin with no rotation and unit scale.
    /// </summary>
    public static void ResetLocalTransform(this Transform transform)
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Finds a descendant by name at any depth, active or not, searching depth first in child
    /// order; null when there is none.
    /// </summary>
    public static Transform FindChildRecursive(this Transform transform, string name)
    {
        foreach (Transform child in transform)
        {
            if (child.name == name)
            {
                return child;
            }
            Transform found = child.FindChildRecursive(name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
