/// <summary>
/// Pickup of a melee weapon: held in the hand by its attachment point like a gun, and thrown without
/// a gun's spin.
/// </summary>
public class MeleePickup : GunPickup
{
}
