using UnityEngine;

/// <summary>
/// What the rest of the game may ask of the player, whatever drives it (PlayerActions on the
/// desktop, the VR player in VR): its life state, the flags levels and powers set, and the
/// actions each player kind carries out its own way.
/// </summary>
public abstract class PlayerActionsBase : MonoBehaviourSingleton<PlayerActionsBase>
{
    public PlayerState state;

    public bool BlockPlayerActions;

    /// <summary>
    /// False while a scripted scene must not be cut short by a restart.
    /// </summary>
    public bool allowPlayerRestart = true;

    public bool CanPlayerAttack = true;

    /// <summary>
    /// Set in the segway scene, where the player object is only a shell and does nothing.
    /// </summary>
    public bool WydmuszkaMode;

    /// <summary>
    /// God mode: nothing kills the player.
    /// </summary>
    public bool LaughsInTheFaceOfDeath;

    /// <summary>
    /// Only hard kills get through.
    /// </summary>
    public bool Immortality;

    public bool ULTRA;

    public bool WinOnDeath;

    public bool KillsByJumping;

    public bool DropHostAfterHotswitch;

    /// <summary>
    /// Index of the death camera effect to play; -1 picks one at random.
    /// </summary>
    public int ForceDeathInterpolator = -1;

    public float ForcedLookSpeed = 1f;

    public LayerMask attackMask;

    public bool lastFrameAttackWasPressed;

    public CustomCollider customCollider;

    public abstract void Kill(Vector3 killerObjectPosition, bool switchToBlack = false, bool hardKill = false, bool forced = false);

    public abstract void StopDeathCameraAnimation();

    public abstract void OnCameraDeathComplete();

    public abstract void OnCameraDeathCompleteEndless();

    public abstract void LockLookAt(Transform t);

    public abstract void LockLookAtPosition(Vector3? position = null);

    public abstract void ReleaseLookAt();

    public abstract void ShakeGlowReaction();

    public abstract void ShakeGlowReaction(float power);

    public abstract void ShakeGlowReaction(float shake, float glow);

    public abstract bool IsReallyDead();

    public abstract bool CanPerformActions();

    public abstract bool HasPlayerMoved();

    public abstract void GodMode(bool active);

    public abstract void GodMode(bool active, bool silent = true);

    public abstract void DrunkMode(bool active);

    /// <summary>
    /// Dying counts as dead here, unlike IsReallyDead.
    /// </summary>
    public bool IsDead()
    {
        return state == PlayerState.Dead || state == PlayerState.Dying || state == PlayerState.FadeOut;
    }
}
