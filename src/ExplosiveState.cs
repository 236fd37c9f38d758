/// <summary>
/// An Explosive's stage. None (the default) is a charge lying idle until it is armed.
/// </summary>
public enum ExplosiveState
{
    None,
    Armed,
    Exploding,
    Ended
}
