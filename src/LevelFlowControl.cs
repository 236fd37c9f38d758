using UnityEngine;

/// <summary>
/// A level's flow: the object LevelSetup looks for in a scene (placing the default one when the
/// scene has none). Skeleton: its members for the level timelines are not written yet.
/// </summary>
public class LevelFlowControl : MonoBehaviour
{
    public static LevelFlowControl Instance;

    /// <summary>
    /// The level's hotswitch overlay on the terminal (TeleportPower puts it here), or null.
    /// </summary>
    [HideInInspector]
    public AppHotswitch OverlayApp;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Pulls the player's view onto the target until ReleaseLookAt.
    /// </summary>
    public void LockPlayerLookAt(Transform target)
    {
        MonoBehaviourSingleton<PlayerActionsBase>.Instance.LockLookAt(target);
    }

    public void BlockPlayerActions(bool block)
    {
        MonoBehaviourSingleton<PlayerActionsBase>.Instance.BlockPlayerActions = block;
    }

    /// <summary>
    /// Blocked looking switches the player's look rigs off, so only scripted looks turn the view.
    /// </summary>
    public void BlockPlayerLooking(bool block)
    {
        if (CameraLook.CameraLookX != null)
        {
            CameraLook.CameraLookX.enabled = !block;
        }
        if (CameraLook.CameraLookY != null)
        {
            CameraLook.CameraLookY.enabled = !block;
        }
    }

    /// <summary>
    /// Blocked walking ignores the movement input; pushes such as MovementOffset still move the player.
    /// </summary>
    public void BlockPlayerWalking(bool block)
    {
        MonoBehaviourSingleton<PlayerControllerBase>.Instance.PlayerControlled = !block;
    }
}
