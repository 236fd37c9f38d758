/*
 * Four MonoBehaviour classes each script one round of the same server-clearing sequence. Each
 * round's Start queues steps on its LevelTimeline, and the rounds differ mainly in the round
 * number shown, the captions, the range of servers the loop covers, and how the round ends. In
 * every round the player's actions are blocked and the scene fades in. A blocker is then removed
 * so the player drops, and for each server the timeline waits until at least one destructible
 * block is gone before running an APPClearServer app. The static
 * piCyberSpaceDestructibleBlock.CubeCount is the shared state that ends those waits.
 * piCyberSpaceEraser.Instance is switched off for the intro and back on once the player lands.
 */
using Utilities;
using Utilities.CameraEffects;
using UnityEngine;
using InControl;
using DG.Tweening;
using NodeCanvas;
/// <summary>
/// First round: its loop covers server indices 0 to 3 and it ends in the tunnels app.
/// </summary>
public class piCyberSpace1_FFlowControlVariant_0 : LevelTimeline  {   
    public GameObject ServerContent;
    /// <summary>
    /// Deactivated after the intro so the player falls; the timeline then holds until the player
    /// controller reports grounded.
    /// </summary>
    public GameObject FallingBlocker;
    /// <summary>
    /// Camera target: the view is forced onto it during the intro and locked onto it again, with
    /// forced look speed 10, after the last server of the round.
    /// </summary>
    public GameObject LookAt;
    /// <summary>
    /// Deactivated after the last server, right after the gravity modifier is set to -3.5 and a
    /// static punch plays.
    /// </summary>
    public GameObject SecondFloor;
    
	/// <summary>
	/// Start runs once and only builds the round as an ordered list of steps; the lambdas passed to
	/// ExecuteFunction run when the timeline reaches them, which is why a WaitRealtime here does
	/// not stall Start itself.
	/// </summary>
	private void Start () {
        Init();
        WaitForLevelLoad();
        BlockPlayerActions(true);
        
        // Disabling the eraser stops its Update, so no block can be hovered or destroyed while the
        // view is forced onto LookAt and the player is still falling.
        ExecuteFunction(() => piCyberSpaceEraser.Instance.enabled = false);
        ExecuteFunction(() => 
        {
            flow.SetMaximumVerticalAngleOfPlayersHead(90);
        });
        MakePlayerLookAt(LookAt);

        ExecuteFunction(cyberflow.AsciiFilter);
        ExecuteFunction(() => 
        {
            // Gravity modifier 2 applies to the drop after FallingBlocker is removed and stays in
            // force through the whole server loop.
            PlayerControllerBase.Instance.gravityModifier = 2;
        });
        FadeInWithoutHotswitch();

        BlockPlayerActions(true);

        var animationGUI = new SHGUIanimationtimeline() {KillOnFinish = true};
        animationGUI.NewPhase().EndAfter(0.75f);
        
        BlockPlayerActions(true);
        ExecuteFunction(() => Crosshair2D.Instance.SetEnabled(false));

        // The short real-time wait after removing the blocker gives the player a moment to leave
        // the ground before the grounded check below is first tested.
        Deactivate(FallingBlocker);
        WaitRealtime(0.1f);
        // Returns Running on every tick until the player is grounded, so the timeline holds here
        // until the player has landed.
        ImplementedAction(() => PlayerControllerBase.Instance.IsGrounded ? Status.Success : Status.Running);
        Punch();
        // Landing hands control back: the eraser is re-enabled, looking is unblocked and the
        // forced look at LookAt is released, while walking is re-blocked a few steps later.
        ExecuteFunction(() => {
            CameraEffectsManager.Instance["StaticPunch"].Play();
            piCyberSpaceEraser.Instance.enabled = true;
            BlockPlayerLooking(false);
            LevelFlowControl.Instance.ReleasePlayerLookAt();
            
            SetLocalAmbient.Instance.LocalFogPower = 1.4f;
        });

        WaitRealtime(0.2f);
        DisplayFigletTextAndDontWait("CLEAR|THE|SERVER", 0.4f, 0.3f, true);
        ExecuteFunction(() => Crosshair2D.Instance.SetEnabled(false));
        BlockPlayerWalking(true);

        // Total number of servers across all four rounds. It only decides the flag passed to
        // RunSHApp, which is true for i == 11. In this round i runs from 0 to 3, so the flag is
        // always false.
        int requiredServersFinished = 12;
        
        // Shared by the OnStart and EndCondition lambdas of every phase; each OnStart overwrites
        // it when its phase begins, so the end condition compares against the count taken at that
        // moment.
        int initialCubeCount = piCyberSpaceDestructibleBlock.CubeCount;
        for (int i = 0; i < 4; i++)
        {
            // A fresh copy per iteration: a C# for loop shares one i across all iterations, so
            // lambdas that captured i directly would all see its final value (4) when the timeline
            // runs them later.
            int index = i;
            
            
            // Each phase waits for the player to destroy at least one block. For example, if
            // CubeCount is 40 when the phase starts, the phase ends when a destroyed block brings
            // it down to 39.
            NewPhase()
                .OnStart(
                    () =>
                    {
                        // Only index 0 gets the first-time hint, with last argument 1; every later
                        // server gets the "more space" hint, with 4.
                        if (index > 0)
                        {
                                TutorialManager.CURRENT.RequestTutorialMessage("LEFT CLICK to clear more space", "clearServer_" + index, 0, 4);   
                        }
                        else
                        {
                            TutorialManager.CURRENT.RequestTutorialMessage("LEFT CLICK to clear the server content", "clearServer_" + index, 0, 1);    
                        }
                        initialCubeCount = piCyberSpaceDestructibleBlock.CubeCount;
                    }
                )
                .EndCondition(() => piCyberSpaceDestructibleBlock.CubeCount < initialCubeCount)
                .OnEnd(
                    () =>
                    {
                        // Marks this server's hint key as known and clears the hint and on-screen
                        // text before the clear-server app runs.
                        TutorialManager.CURRENT.SetPlayerKnowledge("clearServer_" + index, true);    
                        TutorialManager.CURRENT.ResetTutorialMessage();
                        TextManager.THIS.Clear();
                    }
                );

            Punch();
            RunSHApp(
                new APPClearServer(i, requiredServersFinished),
                i == requiredServersFinished - 1);
            // After each app the crosshair is hidden again and any look lock is released,
            // including the one a block sets on itself in StartDestruction.
            ExecuteFunction(() =>
            {
                Crosshair2D.Instance.SetEnabled(false);
                LevelFlowControl.Instance.ReleasePlayerLookAt();
            });
            Punch();
            // Walking is re-blocked at the end of every iteration, so each phase starts with the
            // player unable to walk.
            BlockPlayerWalking(true);
        }
        // The eraser is kept enabled while the view is pulled back to LookAt at forced look speed
        // 10.
        ExecuteFunction(() => 
        {
            piCyberSpaceEraser.Instance.enabled = true;
            PlayerActionsBase.Instance.ForcedLookSpeed = 10;
            flow.LockPlayerLookAt(LookAt.transform, true, 0.3f);
        });
        ExecuteFunction(() => { 
            PlayerControllerBase.Instance.gravityModifier = -3.5f;
            CameraEffectsManager.Instance["StaticPunch"].Play();
        });
        Deactivate(SecondFloor);
        WaitRealtime(1.5f);
        DisplayFigletTextAndDontWait("THEY|ARE|HACKING|YOU|OUT", 0.25f, 0.05f, true);
        ExecuteFunction(() => Crosshair2D.Instance.SetEnabled(false));
        WaitRealtime(1.5f);
        var tunnelsApp = new AppTunnelsServer()
            {
                TunnelFileName = "TunnelsServerV4_0",
                TunnelsLength = 3.5f,
                overrideFadeInSpeed = float.MaxValue
            };
        // The tunnels app's timeline is initialised before the app is passed to RunSHApp.
        tunnelsApp.InitTimeline(false);
        RunSHApp(tunnelsApp, true);
        // A wait of 9999999 seconds, about 115 days of real time, keeps this timeline from running
        // past its last step.
        WaitRealtime(9999999f);
	}

    /// <summary>
    /// Queues the RedTextPunch camera effect as a timeline step; used after landing and before and
    /// after each server app.
    /// </summary>
    void Punch()
    {
        ExecuteFunction(() => CameraEffectsManager.Instance["RedTextPunch"].Play());
    }
}
/// <summary>
/// Second round: its loop covers indices 3 to 6, so index 3 is also the last index of round one,
/// and RunSHApp's flag (i == 11) is always false here.
/// </summary>
public class piCyberSpace1_FFlowControlVariant_1 : LevelTimeline  {   
    public GameObject ServerContent;
    public GameObject FallingBlocker;
    public GameObject LookAt;
    public GameObject SecondFloor;
    
	private void Start () {
        Init();
        WaitForLevelLoad();
        BlockPlayerActions(true);
        
        ExecuteFunction(() => piCyberSpaceEraser.Instance.enabled = false);
        ExecuteFunction(() => 
        {
            flow.SetMaximumVerticalAngleOfPlayersHead(90);
        });
        MakePlayerLookAt(LookAt);

        ExecuteFunction(cyberflow.AsciiFilter);
        ExecuteFunction(() => 
        {
            PlayerControllerBase.Instance.gravityModifier = 2;
        });
        FadeInWithoutHotswitch();

        BlockPlayerActions(true);

        var animationGUI = new SHGUIanimationtimeline() {KillOnFinish = true};
        animationGUI.NewPhase().EndAfter(0.75f);
        // The round number is shown on a separate GUI timeline that is killed when it finishes,
        // after a phase that ends after 0.75 seconds.
        animationGUI.DisplayFigletText("2", 0.3f, 0.25f);
        
        BlockPlayerActions(true);
        ExecuteFunction(() => Crosshair2D.Instance.SetEnabled(false));

        Deactivate(FallingBlocker);
        WaitRealtime(0.1f);
        ImplementedAction(() => PlayerControllerBase.Instance.IsGrounded ? Status.Success : Status.Running);
        Punch();
        ExecuteFunction(() => {
            CameraEffectsManager.Instance["StaticPunch"].Play();
            piCyberSpaceEraser.Instance.enabled = true;
            BlockPlayerLooking(false);
            LevelFlowControl.Instance.ReleasePlayerLookAt();
            
            SetLocalAmbient.Instance.LocalFogPower = 1.4f;
        });

        WaitRealtime(0.2f);
        DisplayFigletTextAndDontWait("DO|IT|AGAIN", 0.4f, 0.3f, true);
        ExecuteFunction(() => Crosshair2D.Instance.SetEnabled(false));
        BlockPlayerWalking(true);

        int requiredServersFinished = 12;
        
        int initialCubeCount = piCyberSpaceDestructibleBlock.CubeCount;
        for (int i = 3; i < 7; i++)
        {
            int index = i;
            
            
            NewPhase()
                .OnStart(
                    () =>
                    {
                        // index is at least 3 in this round, so the else branch never runs and
                        // every server gets the "more space" hint.
                        if (index > 0)
                        {
                                TutorialManager.CURRENT.RequestTutorialMessage("LEFT CLICK to clear more space", "clearServer_" + index, 0, 4);   
                        }
                        else
                        {
                            TutorialManager.CURRENT.RequestTutorialMessage("LEFT CLICK to clear the server content", "clearServer_" + index, 0, 1);    
                        }
                        // Resampled at the start of every phase, so each server needs one more
                        // block destroyed than were gone when its phase began.
                        initialCubeCount = piCyberSpaceDestructibleBlock.CubeCount;
                    }
                )
                .EndCondition(() => piCyberSpaceDestructibleBlock.CubeCount < initialCubeCount)
                .OnEnd(
                    () =>
                    {
                        TutorialManager.CURRENT.SetPlayerKnowledge("clearServer_" + index, true);    
                        TutorialManager.CURRENT.ResetTutorialMessage();
                        TextManager.THIS.Clear();
                    }
                );

            // Punch is not declared in this class; here it resolves to a member visible from this
            // class.
            Punch();
            RunSHApp(
                new APPClearServer(i, requiredServersFinished),
                i == requiredServersFinished - 1);
            ExecuteFunction(() =>
            {
                Crosshair2D.Instance.SetEnabled(false);
                LevelFlowControl.Instance.ReleasePlayerLookAt();
            });
            Punch();
            BlockPlayerWalking(true);
        }
        ExecuteFunction(() => 
        {
            piCyberSpaceEraser.Instance.enabled = true;
            PlayerActionsBase.Instance.ForcedLookSpeed = 10;
            // The same look lock used at the end of round one, with LookAt's transform and 0.3.
            flow.LockPlayerLookAt(LookAt.transform, true, 0.3f);
        });
        ExecuteFunction(() => { 
            PlayerControllerBase.Instance.gravityModifier = -3.5f;
            CameraEffectsManager.Instance["StaticPunch"].Play();
        });
        Deactivate(SecondFloor);
        WaitRealtime(1.5f);
        DisplayFigletTextAndDontWait("THEY|WON'T|GIVE|UP|EASILY", 0.25f, 0.05f, true);
        ExecuteFunction(() => Crosshair2D.Instance.SetEnabled(false));
        WaitRealtime(1.5f);
        
        var tunnelsApp = new AppTunnelsServer()
            {
                TunnelFileName = "TunnelsServerV4_0",
                TunnelsLength = 3.5f,
                overrideFadeInSpeed = float.MaxValue
            };
        tunnelsApp.InitTimeline(false);
        RunSHApp(tunnelsApp, true);
        // Holds this round's timeline at its end, as in round one.
        WaitRealtime(9999999f);
	}
}
/// <summary>
/// Third round: its loop covers indices 6 to 9, it shows "3", and it ends in the same tunnels app
/// as rounds one and two.
/// </summary>
public class piCyberSpace1_FFlowControlVariant_2 : LevelTimeline  {   
    public GameObject ServerContent;
    public GameObject FallingBlocker;
    public GameObject LookAt;
    public GameObject SecondFloor;
    
	private void Start () {
        Init();
        WaitForLevelLoad();
        BlockPlayerActions(true);
        
        ExecuteFunction(() => piCyberSpaceEraser.Instance.enabled = false);
        ExecuteFunction(() => 
        {
            flow.SetMaximumVerticalAngleOfPlayersHead(90);
        });
        MakePlayerLookAt(LookAt);

        ExecuteFunction(cyberflow.AsciiFilter);
        ExecuteFunction(() => 
        {
            PlayerControllerBase.Instance.gravityModifier = 2;
        });
        FadeInWithoutHotswitch();

        BlockPlayerActions(true);

        var animationGUI = new SHGUIanimationtimeline() {KillOnFinish = true};
        animationGUI.NewPhase().EndAfter(0.75f);
        animationGUI.DisplayFigletText("3", 0.3f, 0.25f);
        
        BlockPlayerActions(true);
        ExecuteFunction(() => Crosshair2D.Instance.SetEnabled(false));

        Deactivate(FallingBlocker);
        WaitRealtime(0.1f);
        ImplementedAction(() => PlayerControllerBase.Instance.IsGrounded ? Status.Success : Status.Running);
        Punch();
        ExecuteFunction(() => {
            CameraEffectsManager.Instance["StaticPunch"].Play();
            piCyberSpaceEraser.Instance.enabled = true;
            BlockPlayerLooking(false);
            LevelFlowControl.Instance.ReleasePlayerLookAt();
            
            SetLocalAmbient.Instance.LocalFogPower = 1.4f;
        });

        WaitRealtime(0.2f);
        DisplayFigletTextAndDontWait("CONTINUE", 0.4f, 0.3f, true);
        ExecuteFunction(() => Crosshair2D.Instance.SetEnabled(false));
        BlockPlayerWalking(true);

        int requiredServersFinished = 12;
        
        int initialCubeCount = piCyberSpaceDestructibleBlock.CubeCount;
        // The flag passed to RunSHApp stays false here too, because i peaks at 9 and the flag
        // needs 11.
        for (int i = 6; i < 10; i++)
        {
            int index = i;
            
            
            NewPhase()
                .OnStart(
                    () =>
                    {
                        // index is at least 6, so only the "more space" hint is ever requested in
                        // this round.
                        if (index > 0)
                        {
                                TutorialManager.CURRENT.RequestTutorialMessage("LEFT CLICK to clear more space", "clearServer_" + index, 0, 4);   
                        }
                        else
                        {
                            TutorialManager.CURRENT.RequestTutorialMessage("LEFT CLICK to clear the server content", "clearServer_" + index, 0, 1);    
                        }
                        initialCubeCount = piCyberSpaceDestructibleBlock.CubeCount;
                    }
                )
                .EndCondition(() => piCyberSpaceDestructibleBlock.CubeCount < initialCubeCount)
                .OnEnd(
                    () =>
                    {
                        TutorialManager.CURRENT.SetPlayerKnowledge("clearServer_" + index, true);    
                        TutorialManager.CURRENT.ResetTutorialMessage();
                        TextManager.THIS.Clear();
                    }
                );

            Punch();
            RunSHApp(
                new APPClearServer(i, requiredServersFinished),
                i == requiredServersFinished - 1);
            ExecuteFunction(() =>
            {
                Crosshair2D.Instance.SetEnabled(false);
                LevelFlowControl.Instance.ReleasePlayerLookAt();
            });
            Punch();
            BlockPlayerWalking(true);
        }
        ExecuteFunction(() => 
        {
            piCyberSpaceEraser.Instance.enabled = true;
            PlayerActionsBase.Instance.ForcedLookSpeed = 10;
            flow.LockPlayerLookAt(LookAt.transform, true, 0.3f);
        });
        ExecuteFunction(() => { 
            PlayerControllerBase.Instance.gravityModifier = -3.5f;
            CameraEffectsManager.Instance["StaticPunch"].Play();
        });
        // As in the earlier rounds, SecondFloor is removed only after the gravity change and the
        // look lock.
        Deactivate(SecondFloor);
        WaitRealtime(1.5f);
        DisplayFigletTextAndDontWait("ALMOST|MADE|IT", 0.25f, 0.05f, true);
        ExecuteFunction(() => Crosshair2D.Instance.SetEnabled(false));
        WaitRealtime(1.5f);
        var tunnelsApp = new AppTunnelsServer()
            {
                TunnelFileName = "TunnelsServerV4_0",
                TunnelsLength = 3.5f,
                overrideFadeInSpeed = float.MaxValue
            };
        tunnelsApp.InitTimeline(false);
        RunSHApp(tunnelsApp, true);
        WaitRealtime(9999999f);
	}

    /// <summary>
    /// Same helper as in round one: queues a RedTextPunch step.
    /// </summary>
    void Punch()
    {
        ExecuteFunction(() => CameraEffectsManager.Instance["RedTextPunch"].Play());
    }
}
/// <summary>
/// Final round: its loop covers indices 9 to 11 and is the only loop whose last iteration passes
/// true to RunSHApp.
/// </summary>
public class piCyberSpace1_FFlowControlVariant_3 : LevelTimeline  {   
    public GameObject ServerContent;
    public GameObject FallingBlocker;
    public GameObject LookAt;
    public GameObject SecondFloor;
    
	private void Start () {
        Init();
        WaitForLevelLoad();
        BlockPlayerActions(true);
        
        ExecuteFunction(() => piCyberSpaceEraser.Instance.enabled = false);
        ExecuteFunction(() => 
        {
            flow.SetMaximumVerticalAngleOfPlayersHead(90);
        });
        MakePlayerLookAt(LookAt);

        ExecuteFunction(cyberflow.AsciiFilter);
        ExecuteFunction(() => 
        {
            PlayerControllerBase.Instance.gravityModifier = 2;
        });
        FadeInWithoutHotswitch();

        BlockPlayerActions(true);

        var animationGUI = new SHGUIanimationtimeline() {KillOnFinish = true};
        animationGUI.NewPhase().EndAfter(0.75f);
        // Shows "4" on a GUI timeline that is killed when it finishes.
        animationGUI.DisplayFigletText("4", 0.3f, 0.25f);
        
        BlockPlayerActions(true);
        ExecuteFunction(() => Crosshair2D.Instance.SetEnabled(false));

        Deactivate(FallingBlocker);
        WaitRealtime(0.1f);
        ImplementedAction(() => PlayerControllerBase.Instance.IsGrounded ? Status.Success : Status.Running);
        Punch();
        ExecuteFunction(() => {
            CameraEffectsManager.Instance["StaticPunch"].Play();
            piCyberSpaceEraser.Instance.enabled = true;
            BlockPlayerLooking(false);
            LevelFlowControl.Instance.ReleasePlayerLookAt();
            
            SetLocalAmbient.Instance.LocalFogPower = 1.4f;
        });

        WaitRealtime(0.2f);
        DisplayFigletTextAndDontWait("NOW|IS|THE|TIME", 0.4f, 0.3f, true);
        ExecuteFunction(() => Crosshair2D.Instance.SetEnabled(false));
        BlockPlayerWalking(true);

        int requiredServersFinished = 12;
        
        int initialCubeCount = piCyberSpaceDestructibleBlock.CubeCount;
        // The upper bound is requiredServersFinished, so the loop ends at index 11, the one index
        // for which the flag below is true.
        for (int i = 9; i < requiredServersFinished; i++)
        {
            int index = i;
            
            
            NewPhase()
                .OnStart(
                    () =>
                    {
                        if (index > 0)
                        {
                                TutorialManager.CURRENT.RequestTutorialMessage("LEFT CLICK to clear more space", "clearServer_" + index, 0, 4);   
                        }
                        else
                        {
                            TutorialManager.CURRENT.RequestTutorialMessage("LEFT CLICK to clear the server content", "clearServer_" + index, 0, 1);    
                        }
                        initialCubeCount = piCyberSpaceDestructibleBlock.CubeCount;
                    }
                )
                .EndCondition(() => piCyberSpaceDestructibleBlock.CubeCount < initialCubeCount)
                .OnEnd(
                    () =>
                    {
                        TutorialManager.CURRENT.SetPlayerKnowledge("clearServer_" + index, true);    
                        TutorialManager.CURRENT.ResetTutorialMessage();
                        TextManager.THIS.Clear();
                    }
                );

            Punch();
            // The second argument is true only on the last iteration here (i = 11).
            RunSHApp(
                new APPClearServer(i, requiredServersFinished),
                i == requiredServersFinished - 1);
            ExecuteFunction(() =>
            {
                Crosshair2D.Instance.SetEnabled(false);
                LevelFlowControl.Instance.ReleasePlayerLookAt();
            });
            Punch();
            BlockPlayerWalking(true);
        }

        // Unlike the earlier rounds, this one goes straight from the loop to an app run by name,
        // with no look lock, gravity change, SecondFloor removal or tunnels app.
        RunSHApp(
            "APPmindcopyCopyBrainLeaveConnection", true);
        // Keeps the final timeline parked for about 115 days of real time.
        WaitRealtime(9999999f);
	}

    void Punch()
    {
        ExecuteFunction(() => CameraEffectsManager.Instance["RedTextPunch"].Play());
    }
}
