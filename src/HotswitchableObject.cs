using System;
using UnityEngine;

/// <summary>
/// An object the player can hotswitch into, like a server: while Enterable, aiming the hotswitch
/// at it moves the player to TargetPosition (its own transform when not set). EnteringStarted and
/// OnEnteringStarted mark the start of the move, Entered and OnEnter its end.
/// </summary>
public class HotswitchableObject : MonoBehaviour
{
    public Transform TargetPosition;

    public bool Enterable;

    [HideInInspector]
    public bool EnteringStarted;

    [HideInInspector]
    public bool Entered;

    public Action OnEnteringStarted;

    public Action OnEnter;

    private void Awake()
    {
        if (TargetPosition == null)
        {
            TargetPosition = transform;
        }
    }
}
