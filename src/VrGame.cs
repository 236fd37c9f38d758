/// <summary>
/// The VR device the game runs on, chosen at startup.
/// </summary>
public static class VrGame
{
    public static VrDevice VrSetup;
}
