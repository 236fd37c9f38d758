using UnityEngine;

/// <summary>
/// The player's hand that the ultra power (GlitchUltraPower) belongs to.
/// </summary>
public class PlayerHand : MonoBehaviour
{
}
