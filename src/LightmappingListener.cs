/*
 * Runs in edit mode too, and declares a static Instance slot and two private lightmapping flags.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LightmappingListener : MonoBehaviour
{
    public static LightmappingListener Instance;

    bool lightmappingStarted;
    bool lightmappingEnded;

}
