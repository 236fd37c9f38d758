/*
 * Drops the last 11 characters of a name. Names shorter than 11 characters throw
 * ArgumentOutOfRangeException.
 */
using UnityEngine;

public class StringTools : MonoBehaviour
{
    public static string PrepareMaterialName(string materialName)
    {
        return materialName.Remove(materialName.Length - 11);
    }
}
