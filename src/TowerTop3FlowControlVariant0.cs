/*
 * Sets up the tower top level where the player is meant to hotswitch into TowerServer without
 * killing enemies. Its queued functions install the server's callbacks and make it enterable.
 * After the player reaches the CanHotswitch trigger, it spawns an enemy, starts the spawner and
 * readies hotswitching. When the server is entered, the callback kills all enemies, stops the
 * spawner, switches to LevelFlowControlLevel1 and sets the play count to 0. The timeline itself
 * only waits for TowerServer.Entered and then holds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Utilities.CameraEffects;
using Assets.Scripts.Utilities;

public class TowerTop3FlowControlVariant0 : LevelTimeline
{
    public GameObject TeleportTarget0;

    public GameObject LookAtLevel0;

    public HotswitchableObject TowerServer;

    public Transform GoToPoint;

    public GameObject Spawner;

    public GameObject EnemyMan;

    public GameObject CanHotswitch;

    void Start()
    {
        Init();
        WaitForLevelLoad();
        TeleportPlayer( TeleportTarget0 );
        MakePlayerLookAt( LookAtLevel0 );
        StandardFadeIn(1f);

        ExecuteFunction(()=>
            {
                CommentaryManager.Instance.enabled = false;
                BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant0.01.DON_T_KILL_THEM");
                // The callbacks are installed inside a queued step, so they exist only once the
                // timeline reaches it after the level load.
                TowerServer.OnEnteringStarted = ()=>
                {
                    TeleportPower.Instance.OverlayApp.DrawProgressbar = false;
                    // Entering clears the kill text, the crosshair and text display, so the switch
                    // plays without overlays.
                    BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant0.03.");
                    Crosshair2D.Instance.SetEnabled(false);
                    TextManager.THIS.AllowTextDisplay = false;
                };
                TowerServer.OnEnter = ()=>
                    {
                        HandManager.THIS.Throw();
                        BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant0.03.");
                        BriraroAiManager.CURRENT.KillAllEnemies();
                        Spawner.SetActive(false);
                        // The flow control is switched and the play count is set to 0 here, so the
                        // next flow control starts as a first play.
                        LevelSetup.Instance.SwitchToFlowControl("LevelFlowControlLevel1");
                        LevelSetup.CurrentLevelPlayCount = 0;
                    };
            }
        );

        ExecuteFunction(()=>
            {
                TowerServer.Enterable = true;
            }
        );

        ExecuteFunction(()=>
            {
            }
        );

        WaitUntilPlayerEntersTrigger(CanHotswitch);
        DisplayText(LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant0.01.TAKE_IT_OVER"));
        SpawnEnemy(EnemyMan);

        Activate(Spawner);

        ExecuteFunction(()=>{flow.SetHotswitchReady(true, 1f);
            BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant0.02.DON_T_KILL_THEM");
            // The constant tower-top notification turns on 1.2 s after hotswitching is readied.
            MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(()=>{TeleportPower.Instance.DisplayTowerTopConstantNotification = true;},1.2f, true);
            });

        // The phase ends once TowerServer.Entered is true.
        NewPhase().EndCondition(()=>{bool trueServer = true; return TowerServer.Entered == trueServer;});
        ExecuteFunction(()=>{
        });
        // This long wait keeps this timeline from going any further after the server is entered.
        Wait(1000f);
    }
}
