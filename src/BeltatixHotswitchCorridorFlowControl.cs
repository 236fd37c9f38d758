/*
 * Fades in after Timeshift(0.6, 1), shows the given text and calls SetHotswitchReady(true, 1).
 * After EnemyCountBelow(1) and a 2.5 realtime wait, it loads the next level instead of using
 * KillemAllEnding.
 */
using UnityEngine;
using Utilities.CameraEffects;

public class BeltatixHotswitchCorridorFlowControl : LevelTimeline
{
    public GameObject AutoHotswitchCamera;
    public GameObject AutoHotswitchEnemyTarget;
    public GameObject LookAtMonitor;
    public GameObject TeleportToStart;

    private void Start()
    {
        this.Init();

        this.WaitForLevelLoad();

        this.Timeshift(0.6f, 1);

        this.StandardFadeIn(1.0f);

        DisplayText("hotswitch|now", 0.4f);
        ExecuteFunction(delegate
        {
            flow.SetHotswitchReady(true, 1);
        });
        EnemyCountBelow(1);
        DisplayText("you|show|some|potential", 0.4f);
        WaitRealtime(2.5f);
        ImplementedAction(flow.LoadNextLevel);
    }
}
