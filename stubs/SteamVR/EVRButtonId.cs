// Stand-in for the SteamVR plug-in (Valve.VR.EVRButtonId, from OpenVR): the button ids a haptic pulse names.
namespace Valve.VR
{
    public enum EVRButtonId
    {
        k_EButton_Axis0 = 32
    }
}
