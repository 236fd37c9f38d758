using UnityEngine;

/// <summary>
/// The hotswitch part of the crosshair; Crosshair2D shows and hides it together with the crosshair.
/// </summary>
public class HotswitchCrosshair : MonoBehaviour
{
    public static HotswitchCrosshair Instance;

    private void Awake()
    {
        Instance = this;
    }
}
