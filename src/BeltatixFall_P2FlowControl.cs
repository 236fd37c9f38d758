/*
 * Plays the fall sequence, which waits for the player to hotswitch before sending enemies in.
 * Subtitles and TeleportPower are off through the fade-in. Then the timescale range is squeezed to
 * 0 to 0.01, a hotswitch notification is scheduled, and three camera interpolators play until
 * TeleportPower reports a hotswitch. After that the interpolators reverse and the original
 * timescale limits return. Two waves then spawn with an EnemyCountBelow(2) gate between them,
 * before KillemAllEnding.
 */
using UnityEngine;
using Assets.Scripts.Utilities;
using Utilities.CameraEffects;

public class BeltatixFall_P2FlowControl : LevelTimeline
{
    public GameObject Znikajka;
    public GameObject Trigger;
    
    public GameObject EnemyWave;
    
    public GameObject LastEnemyWave;

    public Transform PlayerDelayedLookat;
    private void Start()
    {
        this.Init();
        
        this.WaitForLevelLoad();
        
        ExecuteFunction(delegate
        {
            var tm = TextManager.THIS;
            tm.UpdateSubUpTitlesVisibility = false;
            tm.HideStaticSubUptitles();
            TeleportPower.Instance.enabled = false;
        });

        Timeshift(.3f, 1);
        WaitRealtime(.3f);

        this.StandardFadeIn(1.0f);

        // Read as Start runs, outside every delegate. They therefore hold the TimeControl limits
        // from before the squeeze and are written back once the hotswitch happens.
        float initMinTimescale = MonoBehaviourSingleton<TimeControl>.Instance.minTimescale;
        float initMaxTimescale = MonoBehaviourSingleton<TimeControl>.Instance.maxTimescale;
        // Shared by two delegates: the first stores the DelayedInvokeMarshal handle and the later
        // one cancels it, for the case where the player hotswitches before the 1.5 delay passes.
        int displayHotswitchTutorialHandle = -1;

        ExecuteFunction(delegate
        {
            this.flow.SetMaxTimescale(0.01f);
            this.flow.SetMinTimescale(0.0f);

            displayHotswitchTutorialHandle =
                MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(() =>
                {
                    TeleportPower.Instance.ForceDisplayHotswitchNotification = true;
                }, 1.5f);

            TextManager.THIS.UpdateSubUpTitlesVisibility = true;
            TextManager.THIS.UnhideStaticSubUptitles();
            TeleportPower.Instance.enabled = true;
        });

        Interpolator("ShowUptitle");
        Interpolator("ShowSubtitle");
        Interpolator("BeltatixFallIn");
        Deactivate(Znikajka);
        DisplayText("BeltatixFall_P2FlowControl.01.DV_LEAVE_THIS_BODY".T(), 1f);
        ExecuteFunction(delegate
        {
            Crosshair2D.Instance.SetEnabled(true);
        });
        
        NewPhase()
            .Name("waitUntilHotswitch")
            .EndCondition(() => TeleportPower.Instance.IsHotswitching);

        ExecuteFunction(delegate
        {
            MonoBehaviourSingleton<CameraEffectsManager>.Instance["ShowUptitle"].Play(PlayMode.Reversed);
            MonoBehaviourSingleton<CameraEffectsManager>.Instance["ShowSubtitle"].Play(PlayMode.Reversed);
            MonoBehaviourSingleton<CameraEffectsManager>.Instance["BeltatixFallIn"].Play(PlayMode.Reversed);
        });
        ExecuteFunction(delegate
        {
            MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Cancel(displayHotswitchTutorialHandle);
            // Cleared as well, since the queued call may already have set the flag before the
            // cancel.
            TeleportPower.Instance.ForceDisplayHotswitchNotification = false;

            this.flow.SetMaxTimescale(initMaxTimescale);
            MonoBehaviourSingleton<TimeControl>.Instance.minTimescale = initMinTimescale;
        });

        SpawnEnemy(EnemyWave);

        this.EnemyCountBelow(2);

        SpawnEnemy(LastEnemyWave);

        WaitRealtime(0.5f);

        this.DisplayText("BeltatixFall_P2FlowControl.02.ROOM_SERVICE".T(), 0.5f);

        this.EnemyCountBelow(1);

        WaitRealtime(1);

        KillemAllEnding();
    }
}
