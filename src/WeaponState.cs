public enum WeaponState
{
    None,
    Drawing,
    Ready,
    Thrown
}
