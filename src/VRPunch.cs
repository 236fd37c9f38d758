using UnityEngine;

/// <summary>
/// The hand's punch; VrHandController disables it while the hand is overused.
/// </summary>
public class VRPunch : MonoBehaviour
{
}
