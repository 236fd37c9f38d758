// Stand-in for the SteamVR plug-in (SteamVR_TrackedController): no controller is attached, so nothing is pressed, no click event fires and the device index is invalid.
using UnityEngine;

public class SteamVR_TrackedController : MonoBehaviour
{
    public uint controllerIndex = uint.MaxValue;
    public bool triggerPressed;
    public bool steamPressed;
    public bool menuPressed;
    public bool padPressed;
    public bool gripped;

    public event ClickedEventHandler MenuButtonClicked;
}
