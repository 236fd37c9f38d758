// Stand-in for the Oculus SDK (OVRInput): no headset or Touch controllers are attached, so every axis reads zero and vibration does nothing.
public static class OVRInput
{
    public enum Controller
    {
        None,
        LTouch,
        RTouch,
        All
    }

    public enum Axis1D
    {
        PrimaryIndexTrigger,
        PrimaryHandTrigger,
        SecondaryIndexTrigger
    }

    public enum Button
    {
        PrimaryIndexTrigger,
        PrimaryHandTrigger,
        SecondaryIndexTrigger,
        SecondaryHandTrigger
    }

    public static float Get(Axis1D virtualMask, Controller controllerMask)
    {
        return 0f;
    }

    public static void SetControllerVibration(float frequency, float amplitude, Controller controllerMask)
    {
    }

    public static void Update()
    {
    }

    public static void FixedUpdate()
    {
    }
}
