/// <summary>
/// The terminal's interface sounds.
/// </summary>
public enum SHGUIsound
{
    incomingmessage,
    noescape,
    piOSLaunch,
    redtick
}
