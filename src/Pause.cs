using InControl;
using UnityEngine;

/// <summary>
/// Pausing the game: the pause key (Start) stops the world while the player is alive, the level
/// allows the menu (MenuAllowed) and no terminal view is taking the keys; pressing it again lets
/// the world run on. While PAUSED the player does nothing. ExitToMenu leaves the level for the
/// menu.
/// </summary>
public class Pause : MonoBehaviourSingleton<Pause>
{
    public static bool PAUSED;

    public bool MenuAllowed = true;

    private float timeScaleBeforePause = -1f;

    public static bool PauseKeyPressed()
    {
        return InputManager.ActiveDevice.GetControl(InputControlType.Start).WasPressed;
    }

    public override void Init()
    {
        PAUSED = false;
    }

    public override void OnDestroy()
    {
        if (Instance == this && PAUSED)
        {
            SetPaused(false);
        }
        base.OnDestroy();
    }

    private void Update()
    {
        if (!PauseKeyPressed())
        {
            return;
        }
        if (PAUSED)
        {
            SetPaused(false);
        }
        else if (MenuAllowed && PlayerActionsBase.Instance != null && PlayerActionsBase.Instance.CanPerformActions()
            && (SHGUI.Instance == null || SHGUI.Instance.GetInteractableView() == null))
        {
            SetPaused(true);
        }
    }

    public void ExitToMenu()
    {
        if (PAUSED)
        {
            SetPaused(false);
        }
        if (TextManager.THIS != null)
        {
            TextManager.THIS.Clear();
        }
        SHGUI.Instance.LaunchLevelAppTunnels("SHMenu");
    }

    private void SetPaused(bool paused)
    {
        PAUSED = paused;
        if (paused)
        {
            timeScaleBeforePause = TimeControl.forcedTimeScale;
            TimeControl.forcedTimeScale = 0f;
        }
        else
        {
            TimeControl.forcedTimeScale = timeScaleBeforePause;
        }
    }
}
