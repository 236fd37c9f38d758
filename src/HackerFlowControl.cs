using UnityEngine;

/// <summary>
/// The hacker room's part of a flow control, beside its timeline: while the player watches through the security
/// camera the room's monitors show its feed, then go back to their own picture; when the player is to disconnect
/// their own body the disconnecting sound plays and the disconnect message comes back on the overlay while the loop
/// is on; hitting the body shakes the player as a hit does.
/// </summary>
public class HackerFlowControl : MonoBehaviour
{
    private const string SecurityCameraFeed = "CameraFeed";
    private const string DisconnectMessage = "LevelTest77_HackerRoomFlowControlVariantH4x0rR00m.03.DISCONNECT";
    private const float DisconnectMessageTime = 1f;
    private const float DisconnectMessagePause = 1f;

    private bool loopDisconnectMessages;
    private float nextDisconnectMessageTime;

    public void OnSecurityCameraStart()
    {
        foreach (MonitorScreenDistributorSwitcher monitor in Monitors())
        {
            monitor.SwitchDistributor(SecurityCameraFeed);
        }
    }

    public void OnSecurityCameraEnd()
    {
        foreach (MonitorScreenDistributorSwitcher monitor in Monitors())
        {
            monitor.SwitchDistributor(monitor.tempStartDistributorName);
        }
    }

    public void OnDisconnectYourself()
    {
        GetComponent<LevelFlowControl>().PlayDisconnectingSound(1);
    }

    public void LoopDisconnectMessages(bool loop)
    {
        loopDisconnectMessages = loop;
        nextDisconnectMessageTime = Time.unscaledTime + DisconnectMessagePause;
    }

    public void OnHittingYourself()
    {
        MonoBehaviourSingleton<PlayerActionsBase>.Instance.ShakeGlowReaction();
    }

    private void Update()
    {
        if (!loopDisconnectMessages || TextManager.THIS == null || !TextManager.THIS.IsClean() || Time.unscaledTime < nextDisconnectMessageTime)
        {
            return;
        }
        TextManager.DisplayQuick(DisconnectMessage.T(), DisconnectMessageTime);
        nextDisconnectMessageTime = Time.unscaledTime + DisconnectMessageTime + DisconnectMessagePause;
    }

    private static MonitorScreenDistributorSwitcher[] Monitors()
    {
        if (MonitorScreenDistributorCollector.Instance == null)
        {
            return new MonitorScreenDistributorSwitcher[0];
        }
        return FindObjectsOfType<MonitorScreenDistributorSwitcher>();
    }
}
