/// <summary>
/// A shard melee weapon (SimpleMeleeWeapon) in an enemy's hands. It is swung like a katana; its
/// pickup is the SimpleMeleeWeaponPickup it was taken from.
/// </summary>
public class MeleeWeaponBriraroAiWeapon : KatanaBriraroAiWeapon
{
}
