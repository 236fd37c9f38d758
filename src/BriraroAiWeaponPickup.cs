using UnityEngine;

/// <summary>
/// Marks a pickup that enemies can take and wield; a pickup without it is left to the player.
/// </summary>
public class BriraroAiWeaponPickup : MonoBehaviour
{
}
