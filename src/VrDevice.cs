public enum VrDevice
{
    OculusRift,
    HtcVive
}
