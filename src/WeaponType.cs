/// <summary>
/// The kind of gun an enemy holds, which picks its weapon socket and gunfight pose. None is any
/// weapon that is not a gun (fists, katana, melee weapon) and has no socket.
/// </summary>
public enum WeaponType
{
    None,
    Pistol,
    Uzi,
    Machinegun,
    Shotgun
}
