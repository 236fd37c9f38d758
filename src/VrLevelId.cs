/// <summary>
/// The VR levels as achievements list them.
/// </summary>
public enum VrLevelId
{
    CageFight,
    Graveyard,
    Helipad
}
