/// <summary>
/// A rocket launcher's bullet; a body part hit by it treats the hit as an explosion and may shatter
/// every part of the body.
/// </summary>
public class Rocket : Bullet
{
}
