/*
 * Runs scripted steps for a cyberspace level. Many steps return a Status that stays Running across
 * repeated calls until a condition is met. Input blocking goes through the LevelFlowControl on the
 * same GameObject, which Start fetches. CyberIntro and AutoSinus keep in-progress flags between
 * calls, so each has a setup call and a finishing call, and AutoWalk relies on values stored by
 * PrepareAutoWalk. The static overlay methods switch the UI camera alpha, the global _OverlayMode
 * shader float and the SHGUI text materials between ASCII and normal display. Timers advance with
 * unscaled delta time.
 */
using Assets.Scripts.Utilities;
using System;
using NodeCanvas;
using System.Linq;
using Assets.Scripts.UI;
using DG.Tweening;
using UnityEngine;
using Utilities.CameraEffects;
using UnityStandardAssets.ImageEffects;
using Utilities.Replays;
using Object = UnityEngine.Object;
using PlayMode = Utilities.CameraEffects.PlayMode;

public class CyberspaceFlowControl : MonoBehaviour
{
    /// <summary>
    /// Set in Start; the input blocking in CyberIntro, AutoWalk and AutoSinus goes through it.
    /// </summary>
    private LevelFlowControl baseControl;
    private AppLoadingTunnel frame;
    /// <summary>
    /// inTalking marks that CyberIntro has done its setup and is waiting for the GUI to empty;
    /// inSinus marks that AutoSinus has captured its start position.
    /// </summary>
    private bool inTalking = false, inSinus = false;
    /// <summary>
    /// Rises toward 1 in DecyberAll and feeds _AlphaDecayGlobal; nothing shown resets it, so once
    /// it reaches 1 later DecyberAll calls succeed at once.
    /// </summary>
    private float asciiPower;

    //AutoWalk variables
    private Vector3 awStart;
    /// <summary>
    /// Read afresh on every AutoWalk call, so a moving target is followed.
    /// </summary>
    private Transform awStop;
    /// <summary>
    /// awStopDist is the range in which AutoWalk slows down; it must be positive because AutoWalk
    /// divides by it.
    /// </summary>
    private float awSpeed,
                  awStopDist;

    private float walkingTimeElapsed = 0;

    /// <summary>
    /// Number of full sine cycles AutoSinus runs, because its phase is elapsed time times 2π: with
    /// 2 the player swings out and back twice.
    /// </summary>
    private int loopCounter = 2;
    //AutoSinus variables
    private float autoSinusTimeElapsed = 0;
    private Vector3 autoSinusStartPosition;

    /// <summary>
    /// Static so the static PrepareForAsciiOverlay can kill the popup most recently shown by
    /// ShowPopup.
    /// </summary>
    private static APPingamepopup popup;    
    
    public AppAsciiGame asciiFilter;

    public static bool IsInAsciiOverlay;
    /// <summary>
    /// Loaded from Resources on the first ASCII overlay and cached for later calls.
    /// </summary>
    private static Material claconOverlayMaterial;

    void Awake()
    {
    }

    void Start()
    {
        baseControl = GetComponent<LevelFlowControl>();

    }


    void Update()
    {

    }

    /// <summary>
    /// The first call hides the weapon, blocks restart, the pause menu and player actions, adds the
    /// component named by talkingName to LevelSetup and plays SegwayIn. Later calls return Running
    /// until the GUI has no queued and no visible views, then reverse SegwayIn, restore input and
    /// return Success.
    /// </summary>
    public Status CyberIntro(string talkingName)
    {
        if (inTalking == false)
        {
            HandManager.THIS.weapon.GetComponentInChildren<Renderer>().enabled = false;
            PlayerActionsBase.Instance.allowPlayerRestart = false;
            Pause.Instance.MenuAllowed = false;
            baseControl.BlockPlayerActions(true);
            // Type.GetType returns null for a name it cannot resolve; types from other assemblies
            // need an assembly-qualified name.
            Type type = Type.GetType(talkingName);
            LevelSetup.Instance.gameObject.AddComponent(type);
            inTalking = true;
            SHGUI.Instance.OnScreen = true;
            CameraEffectsManager.Instance["SegwayIn"].Play();
            Shader.SetGlobalFloat("_AlphaDecayGlobal", 0f);
            Shader.SetGlobalFloat("_KaszetaRemovalX", 55f);
            Shader.SetGlobalFloat("_KaszetaRemovalY", 55f);
            GlobalShaderValueControl.Instance.GlobalKaszetaX = 55f;
            GlobalShaderValueControl.Instance.GlobalKaszetaY = 55f;


            return Status.Running;
        }
        else
        {
            // The talking component's views must drain fully: both the queue and the visible count
            // have to be zero.
            if ((SHGUI.Instance.viewQueue.Count == 0) && (SHGUI.Instance.VisibleViewCount == 0) && (inTalking == true))
            {
                CameraEffectsManager.Instance["SegwayIn"].Play(PlayMode.Reversed);
                inTalking = false;
                Pause.Instance.MenuAllowed = true;
                baseControl.BlockPlayerActions(false);
                PlayerActionsBase.Instance.allowPlayerRestart = true;
                CameraManager.Instance.BlacknessFade = 0f;

                return Status.Success;
            }
            else return Status.Running;
        }
    }

    /// <summary>
    /// Adds 0.01 per unscaled second, so from 0 it takes about 100 seconds of per-frame calls to
    /// reach 1.
    /// </summary>
    public Status DecyberAll()
    {
        if (asciiPower < 1f)
        {
            asciiPower += Time.unscaledDeltaTime * .01f;
            Shader.SetGlobalFloat("_AlphaDecayGlobal", asciiPower);
            return Status.Running;
        }
        else  return Status.Success;
    }

    public void TurnOffFrame()
    {
        if (frame != null)
        {
            frame.Kill();
            GameObject UIcamera = GameObject.Find("UICamera");
            UIcamera.GetComponent<Camera>().backgroundColor = new Color(1, 1, 1, 0);
        }
    }

    /// <summary>
    /// Records the player's current position as the walk start and stores the target, speed and
    /// slow-down range; call it before the first AutoWalk of a walk.
    /// </summary>
    public void PrepareAutoWalk(Transform end, float speed,
                                float stoppingDistance)
    {
        awStart = MonoBehaviourSingleton<PlayerControllerBase>.Instance.gameObject.transform.position;
        awStop = end;
        awSpeed = speed;
        awStopDist = stoppingDistance;
    }

    public Status AutoWalk(bool blockLookAt)
    {
        
        // Includes height, unlike distanceToEnd below.
        float distanceToStart = Vector3.Distance(MonoBehaviourSingleton<PlayerControllerBase>.Instance.gameObject.transform.position, awStart);

        //1. odciecie dystansu Y
        Vector3 playerPosition = MonoBehaviourSingleton<PlayerControllerBase>.Instance.gameObject.transform.position;
        // Height is dropped so that arrival depends only on horizontal distance.
        playerPosition.y = 0;
        Vector3 end = awStop.position;
        end.y = 0;

        float distanceToEnd = Vector3.Distance(playerPosition, end);

        float shoothSpeedControl = Mathf.Min(distanceToEnd, distanceToStart);
        shoothSpeedControl = Mathf.Clamp(shoothSpeedControl, .1f, awStopDist);

        // Arrival within 0.03 units zeroes the movement offset, unblocks input and sets
        // forcedTimeScale to -1, ending the 0.5 slow-down set while walking.
        if (distanceToEnd < .03f) {
            MonoBehaviourSingleton<PlayerControllerBase>.Instance.MovementOffset = new Vector3(0,0,0);
            baseControl.BlockPlayerWalking(false);
            if (blockLookAt) baseControl.BlockPlayerLooking(false);
            TimeControl.forcedTimeScale = -1;
            return Status.Success;
        }

        Vector3 moveDirection = (MonoBehaviourSingleton<PlayerControllerBase>.Instance.gameObject.transform.position - awStop.position).normalized;
        moveDirection *= awSpeed;
        
        // Slow-down factor is distance clamped to awStopDist divided by awStopDist, floored at
        // 0.15: with awStopDist 2, distance 3 gives 1, 0.5 gives 0.25, and 0.1 gives 0.05, raised
        // to 0.15.
        moveDirection *= Mathf.Clamp(Mathf.Clamp(distanceToEnd, 0, awStopDist) / awStopDist, .15f, 1);
        // Multiplying by unscaled delta makes the offset a per-frame displacement that does not
        // depend on the forced time scale.
        moveDirection *= Time.unscaledDeltaTime;
        MonoBehaviourSingleton<PlayerControllerBase>.Instance.MovementOffset = moveDirection;
        baseControl.BlockPlayerWalking(true);
        if (blockLookAt) baseControl.BlockPlayerLooking(true);

        walkingTimeElapsed += Time.unscaledDeltaTime;

        TimeControl.forcedTimeScale = .5f;
        return Status.Running;
    }


    /// <summary>
    /// Each call adds unscaled time × speed to the phase and sets z to start z +
    /// sin(phase·2π)·amplitude, keeping x and y fixed. With speed 0.5 one cycle takes 2 seconds, so
    /// two cycles take 4. The phase is not reset on success, so a later run returns Success on its
    /// first call.
    /// </summary>
    public Status AutoSinus(float amplitude, float speed, bool record = false)
    {
        if (inSinus == false)
        {
            autoSinusStartPosition = MonoBehaviourSingleton<PlayerControllerBase>.Instance.transform.position;
            if (record) StartTextRecording("TunnelsPiPiramidaTease");
            inSinus = true;
        }
        // The check runs before the advance, so the last position set is slightly past the final
        // cycle boundary rather than exactly at the start.
        if (autoSinusTimeElapsed > loopCounter)
        {
            if (record) StopTextRecording();
            inSinus = false;
            return Status.Success;
        }
        else
        {
            autoSinusTimeElapsed += Time.unscaledDeltaTime * speed;

            baseControl.BlockPlayerWalking(true);
            baseControl.BlockPlayerLooking(true);
            MonoBehaviourSingleton<PlayerControllerBase>.Instance.transform.position = new Vector3(autoSinusStartPosition.x, autoSinusStartPosition.y, autoSinusStartPosition.z+Mathf.Sin(autoSinusTimeElapsed*Mathf.PI*2)*amplitude);
        }

        return Status.Running;
    }

    /// <summary>
    /// Replaces the static popup reference, so only the latest popup is killed later by
    /// PrepareForAsciiOverlay.
    /// </summary>
    public void ShowPopup(string text)
    {
        var newPopup = new APPingamepopup(text, SHAlign.Center, false);
        newPopup.moveToTop = true;
        newPopup.waitBeforeDisplay = 0f;
        popup = newPopup;
        popup.SetInteractable(false);
        popup.allowCursorDraw = false;
        SHGUI.Instance.AddViewOnTop(popup);
    }

    /// <summary>
    /// Shows the recorded-text app, then after a 5 second delay plays TextPunch, kills that app and
    /// launches AppAsciiGame.
    /// </summary>
    public void AsciiIntro()
    {
        SHGUI.Instance.TurnBackgroundOn(true);
        HandManager.THIS.weapon.GetComponentInChildren<Renderer>().enabled = false;
        var appPlayRecordedText = SHGUI.Instance.LaunchAppByName("APPplayrecordedtext") as APPplayrecordedtext;
        DelayedInvokeMarshal.Instance.Enqueue(() =>
        {
            CameraEffectsManager.Instance["TextPunch"].Play();
            appPlayRecordedText.Kill();
            SHGUI.Instance.TurnBackgroundOff(false);
            var asciiApp = SHGUI.Instance.LaunchAppByName("AppAsciiGame") as AppAsciiGame;
            asciiApp.overrideFadeInSpeed = float.MaxValue;
        }, 5f, true);
        // Set right after the launch; the delayed callback runs later, so this takes effect well
        // before the app is killed.
        appPlayRecordedText.overrideFadeInSpeed = float.MaxValue;

    }

    /// <summary>
    /// Needs a DepthOfField and a ReplayRecorder in the scene. It enables depth of field unless
    /// quality is Low, puts a new AppAsciiGame at the bottom of the GUI, swaps the MonitorCapture
    /// screen capture for AsciiCapture and applies the ASCII overlay.
    /// </summary>
    public void AsciiFilter()
    {
        var depthOfField = FindObjectOfType<DepthOfField>();
        var replayRecorder = FindObjectOfType<ReplayRecorder>();

        GlobalShaderValueControl.Instance.GlobalCloudMap = null;


        replayRecorder.CaptureWithPostProcesses = true;
        if (Settings.Instance.QualitySettings != Settings.QualityType.Low) depthOfField.enabled = true;


        Shader.SetGlobalFloat("_KaszetaRemovalX", 55f);
        Shader.SetGlobalFloat("_KaszetaRemovalY", 55f);
        GlobalShaderValueControl.Instance.GlobalKaszetaX = 55f;
        GlobalShaderValueControl.Instance.GlobalKaszetaY = 55f;

        HandManager.THIS.weapon.GetComponentInChildren<Renderer>().enabled = false;

        var app = new AppAsciiGame();
        SHGUI.Instance.AddViewAtBottom(app);

        SHGUI.Instance.OnScreen = true;
        app.overrideFadeInSpeed = float.MaxValue;

        SHGUI.Instance.backgroundText.enabled = false;

        ScreenCaptureToMonitorTexture.GetInstance("AsciiCapture").enabled = true;
        ScreenCaptureToMonitorTexture.GetInstance("MonitorCapture").enabled = false;

        PrepareForAsciiOverlay();

    }

    /// <summary>
    /// Kills asciiFilter at once, restores the normal overlay and hides the GUI screen.
    /// </summary>
    public void TurnOffAsciiFilter()
    {
        asciiFilter.KillInstant();

        PrepareForNormalOverlay();

        SHGUI.Instance.OnScreen = false;
        SHGUI.Instance.backgroundText.enabled = true;
    }

    /// <summary>
    /// Only the UI camera alpha changes to 1; RGB is kept.
    /// </summary>
    public static void PrepareForAsciiOverlay()
    {
        IsInAsciiOverlay = true;
        CameraManager.Instance.UICamera.backgroundColor = new Color(
            CameraManager.Instance.UICamera.backgroundColor.r,
            CameraManager.Instance.UICamera.backgroundColor.g,
            CameraManager.Instance.UICamera.backgroundColor.b,
            1f);

        Shader.SetGlobalFloat("_OverlayMode", 1);
        if (claconOverlayMaterial == null) claconOverlayMaterial = Resources.Load<Material>("Fonts/claconOverlayCutoff");
        SHGUI.Instance.backgroundText.material = claconOverlayMaterial;
        SHGUI.Instance.forgroundText.material = claconOverlayMaterial;

        if (popup != null) popup.Kill();
    }

    /// <summary>
    /// Alpha goes back to 0, and the text materials are cleared to null.
    /// </summary>
    public static void PrepareForNormalOverlay()
    {
        IsInAsciiOverlay = false;
        CameraManager.Instance.UICamera.backgroundColor = new Color(
            CameraManager.Instance.UICamera.backgroundColor.r,
            CameraManager.Instance.UICamera.backgroundColor.g,
            CameraManager.Instance.UICamera.backgroundColor.b,
            0f);

        Shader.SetGlobalFloat("_OverlayMode", 0);
        SHGUI.Instance.backgroundText.material = null;
        SHGUI.Instance.forgroundText.material = null;
    }

    /// <summary>
    /// Clears every GUI view and plays the punch effects. It plays BlackMenuIn reversed now and
    /// forward 0.1 seconds later, giving a brief flash.
    /// </summary>
    public void AsciiFilterShader()
    {
        CameraEffectsManager.Instance["TextPunch"].Play();
        SHGUI.Instance.ClearAndRemoveAll();
        CameraEffectsManager.Instance["BlackMenuIn"].Play(PlayMode.Reversed);
        CameraEffectsManager.Instance["LandingPunch"].Play();
        SHGUI.Instance.OnScreen = true;

        MonoBehaviourSingleton<Assets.Scripts.Utilities.DelayedInvokeMarshal>.Instance.Enqueue(() =>
        {
            CameraEffectsManager.Instance["BlackMenuIn"].Play();
        }, .1f, true);
    }

    public void LaunchCyberApp(string appName)
    {
        SHGUI.Instance.LaunchAppByName(appName);
    }

    public void SpamWithText(string textPool)
    {
        AppAsciiGame.Instance.SpamWithText(textPool);
    }

    public void CyberDisplayText(string text)
    {
        AppAsciiGame.Instance.DisplayText(text);
    }

    /// <summary>
    /// Any call while the object has children resets the timer to 1.5, so Success comes only after
    /// the object stays childless for 1.5 unscaled seconds. The timer starts at 0 and stays at or
    /// below 0 after a success, so a childless first call succeeds immediately.
    /// </summary>
    public Status WaitUntilGameObjectHasNoChildren(GameObject gameobject)
    {
        if (gameobject.transform.childCount == 0)
        {
            waitAfterGameObjectHasNoChildren -= Time.unscaledDeltaTime;
            if (waitAfterGameObjectHasNoChildren > 0) return Status.Running;
            else return Status.Success;
        }
        waitAfterGameObjectHasNoChildren = 1.5f;
        return Status.Running;
    }

    float waitAfterGameObjectHasNoChildren = 0;

    /// <summary>
    /// Does nothing when the scene has no TextRecorder.
    /// </summary>
    public void StartTextRecording(string fileToRecord)
    {
        var recorder = FindObjectOfType<TextRecorder>();
        if (recorder != null)
        {
            recorder.enabled = true;
            recorder.SetFileName(fileToRecord);
            recorder.StartRecording();
        }
    }

    public void StopTextRecording()
    {
        var recorder = FindObjectOfType<TextRecorder>();
        if (recorder != null)
        {
            recorder.EndRecording();
        }
    }
}
