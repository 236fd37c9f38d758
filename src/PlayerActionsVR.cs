using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The VR player's actions (the PlayerActionsBase of a VR player): its life state and the flags levels set. The head
/// is the player's own, so no look is locked, shaken or made drunk; a killed player loads the VR level again (in a
/// challenge, after the challenge's Fail and LevelRestart), unless the level is won on death. While WaitingForHeadshot
/// the scene waits for the player's own shot, and nothing kills. The player has moved when the tracked head has.
/// </summary>
public class PlayerActionsVR : PlayerActionsBase
{
    public bool WaitingForHeadshot;

    private Vector3 lastHeadPosition;
    private bool headMoved;

    public override void Kill(Vector3 killerObjectPosition, bool switchToBlack = false, bool hardKill = false, bool forced = false)
    {
        if (LaughsInTheFaceOfDeath || (Immortality && !hardKill) || ULTRA || WaitingForHeadshot || !CanPerformActions())
        {
            return;
        }
        state = PlayerState.Dying;
        OnCameraDeathComplete();
    }

    public override void StopDeathCameraAnimation()
    {
    }

    public override void OnCameraDeathComplete()
    {
        state = PlayerState.Dead;
        if (WinOnDeath)
        {
            TimeControl.forcedTimeScale = 0f;
        }
        else
        {
            if (ChallengeManager.InChallenge)
            {
                ChallengeManager.Instance.GetCurrent().Fail();
                ChallengeManager.Instance.GetCurrent().LevelRestart();
            }
            MonoBehaviourSingleton<LevelSetupVR>.Instance.LoadLevelInternal(SceneManager.GetActiveScene().name);
        }
    }

    public override void OnCameraDeathCompleteEndless()
    {
        state = PlayerState.Dead;
    }

    public override void LockLookAt(Transform t)
    {
    }

    public override void LockLookAtPosition(Vector3? position = null)
    {
    }

    public override void ReleaseLookAt()
    {
    }

    public override void ShakeGlowReaction()
    {
    }

    public override void ShakeGlowReaction(float power)
    {
    }

    public override void ShakeGlowReaction(float shake, float glow)
    {
    }

    public override bool IsReallyDead()
    {
        return state == PlayerState.Dead || state == PlayerState.FadeOut;
    }

    public override bool CanPerformActions()
    {
        return !IsDead() && state != PlayerState.LevelWin;
    }

    public override bool HasPlayerMoved()
    {
        return headMoved;
    }

    public override void GodMode(bool active)
    {
        GodMode(active, true);
    }

    public override void GodMode(bool active, bool silent = true)
    {
        LaughsInTheFaceOfDeath = active;
    }

    public override void DrunkMode(bool active)
    {
    }

    private void LateUpdate()
    {
        if (VrTrackingSystem.Avatar == null || VrTrackingSystem.Avatar.Head == null)
        {
            return;
        }
        Vector3 head = VrTrackingSystem.Avatar.Head.position;
        headMoved = head != lastHeadPosition;
        lastHeadPosition = head;
    }
}
