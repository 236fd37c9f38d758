using UnityEngine;

/// <summary>
/// What lies under the player's crosshair: the object hit (null when nothing is), and the enemy
/// or the hotswitchable object it belongs to, if any.
/// </summary>
public class PlayerLookData
{
    public GameObject Target;

    public BriraroAiController Enemy;

    public HotswitchableObject Hotswitchable;
}
