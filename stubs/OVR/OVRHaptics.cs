// Stand-in for the Oculus SDK (OVRHaptics): no Touch controllers are attached, so there is no queued haptics to send.
public static class OVRHaptics
{
    public static void Process()
    {
    }
}
