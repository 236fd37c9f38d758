using UnityEngine;

/// <summary>
/// The player's movement as the rest of the game sees it, whatever moves the player: whether the
/// player steers, grounding, gravity, drunk sway, an external push (MovementOffset, applied once)
/// and the last frame's move.
/// </summary>
public abstract class PlayerControllerBase : MonoBehaviourSingleton<PlayerControllerBase>
{
    public bool PlayerControlled = true;

    public bool IsGrounded;

    public float gravityModifier = 1f;

    public bool DrunkMode;

    public Vector3 MovementOffset = Vector3.zero;

    public Vector3 LastFrameMovement = Vector3.zero;

    public abstract Vector3 GetEstimatedVelocity();

    /// <summary>
    /// Ends a slow-motion jump at once.
    /// </summary>
    public abstract void BreakSlomoJump();

    /// <summary>
    /// Halts the player and ignores movement input until Unstop.
    /// </summary>
    public abstract void Stop();

    public abstract void Unstop();
}
