/// <summary>
/// The VR player's body; its collider is kept out of collisions with items the player throws.
/// </summary>
public class PlayerVR : MonoBehaviourSingleton<PlayerVR>
{
    public bool HasShotAtLeastOnce;
}
