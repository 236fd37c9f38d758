/// <summary>
/// The pistol: a plain Gun, one bullet per shot.
/// </summary>
public class PistolGun : Gun
{
}
