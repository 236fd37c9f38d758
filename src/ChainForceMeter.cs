using UnityEngine;

/// <summary>
/// Measures how taut the chain on a chained player is: Distance is 0 while the player is within
/// SlackLength of the chain's origin and grows to 1 at MaxLength. PlayerController takes that
/// share off every move that pulls away from the chain.
/// </summary>
public class ChainForceMeter : MonoBehaviour
{
    public static float Distance;

    public float SlackLength = 2f;

    public float MaxLength = 4f;

    private void Update()
    {
        PlayerController player = PlayerControllerBase.Instance as PlayerController;
        if (player == null || !player.ChainControlled || player.ChainOrigin == null)
        {
            Distance = 0f;
            return;
        }
        float length = Vector3.Distance(player.transform.position, player.ChainOrigin.position);
        Distance = Mathf.Clamp01((length - SlackLength) / Mathf.Max(MaxLength - SlackLength, 0.001f));
    }

    private void OnDisable()
    {
        Distance = 0f;
    }
}
