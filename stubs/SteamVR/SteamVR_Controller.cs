// Stand-in for the SteamVR plug-in (SteamVR_Controller): no controller is attached, so a haptic pulse does nothing.
public class SteamVR_Controller
{
    public class Device
    {
        public void TriggerHapticPulse(ushort durationMicroSec, Valve.VR.EVRButtonId buttonId)
        {
        }
    }

    public static Device Input(int deviceIndex)
    {
        return new Device();
    }
}
