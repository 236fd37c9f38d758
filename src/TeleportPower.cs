using System.Collections.Generic;
using InControl;
using UnityEngine;

/// <summary>
/// The hotswitch power. While it is ready, the enemy under the crosshair glows, and pressing
/// Action3 moves the player into that enemy (or into an enterable HotswitchableObject) through
/// PlayerActions.Possess. A use empties the charge: time counts back up to cooldownTime in game
/// time, so the power only recharges while the world moves. OverlayApp, the hotswitch overlay on
/// the terminal, shows the charge, and a glitch flash tells the player when the power is ready.
/// </summary>
public class TeleportPower : MonoBehaviourSingleton<TeleportPower>
{
    public float cooldownTime = 3f;

    /// <summary>
    /// The charge, from 0 right after a use up to cooldownTime, when the power is ready.
    /// </summary>
    public float time;

    public float Range = 100f;

    /// <summary>
    /// Flash when the power becomes ready again.
    /// </summary>
    public bool DisplayNextReadyNotification = true;

    /// <summary>
    /// Flash again every NotificationInterval seconds while the power is ready (the tower levels,
    /// where hotswitching out is the way on).
    /// </summary>
    public bool DisplayTowerTopConstantNotification;

    public bool ForceDisplayHotswitchNotification;

    public float NotificationInterval = 3f;

    [HideInInspector]
    public bool IsHotswitching;

    [HideInInspector]
    public bool HotswitchUsed;

    [HideInInspector]
    public AppHotswitch OverlayApp;

    [HideInInspector]
    public AudioSource hotswitchUsedStart;

    private bool wasReady;
    private float nextConstantNotificationTime;
    private readonly List<BriraroAiBody> highlightedBodies = new List<BriraroAiBody>();

    public override void Init()
    {
        time = cooldownTime;
        wasReady = true;
        RecreateScrambleApp();
        if (OverlayApp != null)
        {
            OverlayApp.Scramble.Fill = 0f;
        }
    }

    /// <summary>
    /// Puts a fresh hotswitch overlay on the terminal in place of the old one; it fades its
    /// scramble out and shows the charge bar.
    /// </summary>
    public void RecreateScrambleApp()
    {
        if (SHGUI.Instance == null)
        {
            return;
        }
        if (OverlayApp != null)
        {
            OverlayApp.KillInstant();
        }
        OverlayApp = new AppHotswitch();
        OverlayApp.interactable = false;
        OverlayApp.DrawProgressbar = true;
        SHGUI.Instance.AddViewOnTop(OverlayApp);
        if (LevelFlowControl.Instance != null)
        {
            LevelFlowControl.Instance.OverlayApp = OverlayApp;
        }
    }

    /// <summary>
    /// The overlay leaves the terminal with the power (the level's end), so the next scene's views come on screen.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        if (OverlayApp != null)
        {
            OverlayApp.KillInstant();
        }
    }

    public void SetReady()
    {
        time = cooldownTime;
    }

    /// <summary>
    /// Hotswitches into the target now, whether the power is charged or not.
    /// </summary>
    public void ForceHotswitch(GameObject target, Vector3? lookAtAfterHotswitch = null)
    {
        Hotswitch(target, lookAtAfterHotswitch);
    }

    private bool IsReady()
    {
        return time >= cooldownTime;
    }

    private void Update()
    {
        if (!IsHotswitching && time < cooldownTime)
        {
            time = Mathf.Min(time + Time.deltaTime, cooldownTime);
        }

        bool ready = IsReady();
        if (ready && !wasReady && DisplayNextReadyNotification)
        {
            Notify();
        }
        wasReady = ready;

        if (ready && (DisplayTowerTopConstantNotification || ForceDisplayHotswitchNotification)
            && Time.unscaledTime >= nextConstantNotificationTime)
        {
            Notify();
            nextConstantNotificationTime = Time.unscaledTime + NotificationInterval;
        }

        PlayerLookData look = UpdateObjectInFrontOfPlayer();
        bool canHotswitch = ready && CanHotswitch();
        UpdateHighlights(canHotswitch && look != null ? look.Enemy : null);

        if (canHotswitch && look != null && InputManager.ActiveDevice.Action3.WasPressed)
        {
            if (look.Enemy != null)
            {
                Hotswitch(look.Enemy.gameObject, null);
            }
            else if (look.Hotswitchable != null)
            {
                Hotswitch(look.Hotswitchable.gameObject, null);
            }
        }
    }

    private bool CanHotswitch()
    {
        PlayerActionsBase actions = PlayerActionsBase.Instance;
        return actions != null && actions.CanPerformActions() && !actions.BlockPlayerActions
            && !IsHotswitching && !Pause.PAUSED;
    }

    private void Hotswitch(GameObject target, Vector3? lookAtAfterHotswitch)
    {
        if (target == null)
        {
            return;
        }
        HotswitchUsed = true;
        time = 0f;
        bool intoEnemy = target.GetComponent<BriraroAiController>() != null;
        hotswitchUsedStart = AudioManager.Instance.PlayClip(AudioManager.AudioClips["HOTSWITCH_USED_START"],
            null, 1f, AudioManager.Instance.mixerInterfaceSFX, 128, true, false, false, !intoEnemy);
        PlayerActions.Possess(target, false, lookAtAfterHotswitch);
    }

    private void Notify()
    {
        if (OverlayApp != null)
        {
            OverlayApp.CacheteInOut();
        }
    }

    /// <summary>
    /// Looks along the crosshair through the player's LookLayers and records what is hit in
    /// PlayerActions.ObjectInFrontOfPlayer.
    /// </summary>
    private PlayerLookData UpdateObjectInFrontOfPlayer()
    {
        PlayerActions actions = PlayerActionsBase.Instance as PlayerActions;
        if (actions == null || CameraManager.Instance == null)
        {
            return null;
        }
        if (actions.ObjectInFrontOfPlayer == null)
        {
            actions.ObjectInFrontOfPlayer = new PlayerLookData();
        }
        PlayerLookData look = actions.ObjectInFrontOfPlayer;
        look.Target = null;
        look.Enemy = null;
        look.Hotswitchable = null;

        RaycastHit hit;
        if (Physics.Raycast(CameraManager.Instance.GetCrosshairRay(), out hit, Range, actions.LookLayers) && hit.collider != null)
        {
            look.Target = hit.collider.gameObject;
            BriraroAiController enemy = hit.collider.GetComponentInParent<BriraroAiController>();
            if (enemy != null && !enemy.IsDead && !enemy.DeathInevitable)
            {
                look.Enemy = enemy;
            }
            HotswitchableObject hotswitchable = hit.collider.GetComponentInParent<HotswitchableObject>();
            if (hotswitchable != null && hotswitchable.Enterable && !hotswitchable.EnteringStarted)
            {
                look.Hotswitchable = hotswitchable;
            }
        }
        return look;
    }

    private void UpdateHighlights(BriraroAiController target)
    {
        BriraroAiBody targetBody = target != null ? target.enemyBody : null;
        if (targetBody != null)
        {
            targetBody.AvailableHotswitchEffectFadeIn();
            if (!highlightedBodies.Contains(targetBody))
            {
                highlightedBodies.Add(targetBody);
            }
        }
        for (int i = highlightedBodies.Count - 1; i >= 0; i--)
        {
            BriraroAiBody body = highlightedBodies[i];
            if (body == null)
            {
                highlightedBodies.RemoveAt(i);
                continue;
            }
            if (body == targetBody)
            {
                continue;
            }
            body.AvailableHotswitchEffectFadeOut();
            if (!body.IsHotswitchOn)
            {
                highlightedBodies.RemoveAt(i);
            }
        }
    }
}
