using UnityEngine;

/// <summary>
/// A level loaded into the main VR scene. Pause is set while the level is paused; enemies then
/// hold still.
/// </summary>
public class OmniVRSubScene : MonoBehaviour
{
    public static bool Pause;
}
