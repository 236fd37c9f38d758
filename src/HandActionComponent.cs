using UnityEngine;

/// <summary>
/// One action a hand can perform; VrHandController switches all of them on or off and resets them
/// when the hand recovers from overuse.
/// </summary>
public abstract class HandActionComponent : MonoBehaviour
{
    public bool isActive = true;

    public abstract void Reset();
}
