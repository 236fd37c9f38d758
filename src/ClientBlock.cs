using UnityEngine;

/// <summary>
/// A block of the church's client; EffectRunning tells that the disappearing effect has started.
/// </summary>
public class ClientBlock : MonoBehaviour
{
    public static bool EffectRunning;
}
