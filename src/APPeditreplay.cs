/*
 * Replay-edit overlay run as a mode state machine. Update turns mouse and InControl
 * Action1/Action2 input into TurboFresh, FullPlayback, Recording and ClipPlayback modes. The
 * public methods at the end set capture and upload modes from outside. Whenever currentMode
 * differs from previousMode, OnModeChanged kills the centered texts and builds the texts and
 * static message for the new mode. Completion and error modes arm a 2-second timer that Update
 * counts down before leaving. Redraw paints a timeline row at timelineY before the subviews.
 */
using UnityEngine;
using System.Collections.Generic;
using InControl;
using DG.Tweening;
using System.Text;
using Assets.Scripts._Utils;
using Assets.Scripts.Utilities.Replays;
using Utilities.CameraEffects;

public class APPeditreplay : SHGUIview
{

    /// <summary>
    /// Update compares this with currentMode, calls OnModeChanged on a difference, then copies
    /// currentMode here.
    /// </summary>
    public EditReplayMode previousMode;
    /// <summary>
    /// Set while the camera effects manager has a "ShowSubtitle" entry, and cleared once fading out
    /// starts.
    /// </summary>
    bool SubtitleBackgroundVisible;

    /// <summary>
    /// Collects every view made by AddCenteredText so ClearCenteredTexts can kill them all on a
    /// mode change.
    /// </summary>
    public List<SHGUIview> centeredViews;

    public EditReplayMode currentMode = EditReplayMode.TurboFresh;

    /// <summary>
    /// 18 in the edit and playback modes, 20 in the capture and upload modes. The timeline and all
    /// instruction texts are positioned from it.
    /// </summary>
    int timelineY = 18;

    char standardColor = 'w';
    char specialColor = 'w';

    /// <summary>
    /// Range of timeline cells drawn as marked. Both are reset to -1 at the start of each
    /// DrawTimeline, and -1 makes GlitchOutMarkedFrames do nothing.
    /// </summary>
    int lastMarkedFrameX = -1;
    int firstMarkedFrameX = -1;

    int lastLoopCount = -1999;
    /// <summary>
    /// Counts down with unscaled time every Update not spent fading out. OnModeChanged resets it to
    /// 2 when a completion or error mode begins.
    /// </summary>
    float timer = 3f;

    /// <summary>
    /// playTrimmed is set when a held mark is released and blocks all keyboard handling. marking is
    /// true while the mark input is held. didMarkSomething chooses ClipPlayback over FullPlayback
    /// once marking ends.
    /// </summary>
    bool playTrimmed;
    bool marking;
    bool didMarkSomething;
    bool interactionBlocked;

    SHGUIview currentTempView;

    public APPeditreplay()
    {
        centeredViews = new List<SHGUIview>();
        allowCursorDraw = false;
        dontDrawViewsBelow = false;
        TextManager.THIS.Clear();
    }

    /// <summary>
    /// x is resolutionX/2 − msg.Length/2; for example, width 64 and a 10-character message start at
    /// 32 − 5 = 27. Blinking text is wrapped in a 0.4 blink view. Temp views add a further wrapper
    /// that removes itself after tempDestroyAfter. The blinker or text is tracked and returned, not
    /// the temp wrapper.
    /// </summary>
    SHGUIview AddCenteredText(string msg, int y,char color,bool blinking = false, bool isTemp = false, float tempDestroyAfter = 2f)
    {
        SHGUIview view = new SHGUItext(msg, (SHGUI.Instance.resolutionX / 2) - (msg.Length / 2), y, color, false);

        if (blinking){
            SHGUIview blinker = new SHGUIblinkview(0.4f);
            blinker.AddSubView(view);
            if (!isTemp)
            {
                AddSubView(blinker);
            }
            else {
                SHGUItempview tempview = new SHGUItempview(tempDestroyAfter);
                tempview.AddSubView(blinker);
                AddSubView(tempview);
            }
            centeredViews.Add(blinker);
            return blinker;
        }else{
            if (!isTemp)
            {
                AddSubView(view);
            }
            else
            {
                SHGUItempview tempview = new SHGUItempview(tempDestroyAfter);
                tempview.AddSubView(view);
                AddSubView(tempview);
            }
            centeredViews.Add(view);
            return view;
        }
    }

    /// <summary>
    /// Only kills the tracked views; the list itself is kept.
    /// </summary>
    void ClearCenteredTexts()
    {
        for (int i = 0; i < centeredViews.Count; i++)
        {
            centeredViews[i].Kill();
        }
    }

    /// <summary>
    /// Timeline cells are written first, then subviews are redrawn.
    /// </summary>
    public override void Redraw(int offx, int offy)
    {
        DrawTimeline();
        base.Redraw(offx,offy);
    }

    /// <summary>
    /// Draws one row of cells plus a '|' marker above and below a marker cell, glitching cells
    /// while capturing. With scrambled and first both false, each cell is '░' in standardColor, the
    /// marked range stays at -1, and the marker is drawn after the loop.
    /// </summary>
    void DrawTimeline()
    {
        // Uses resolution − 1 as the loop bound with i starting at 1. A width of 64 gives 62 cells
        // at x 0 to 61.
        int resolutionX = SHGUI.Instance.resolutionX - 1;
        bool beginningReached = false;

        int i = 0;
        int x = 0;
        int y = timelineY;


        char markerColor = specialColor;
        firstMarkedFrameX = -1;
        lastMarkedFrameX = -1;


        for (i = 1; i < resolutionX; i++)
        {
            bool first = false;


            bool scrambled = false;



            if (!scrambled)
            {
                SHGUI.Instance.SetPixelFront('░', x, y, standardColor);
            }
            else
            {
                if (firstMarkedFrameX == -1)
                    firstMarkedFrameX = x;
                lastMarkedFrameX = x;
                SHGUI.Instance.SetPixelFront('█', x, y, specialColor);
            }

            // The marker color follows marking; Capturing then forces specialColor.
            if (marking)
            {
                markerColor = specialColor;
            }
            else
            {
                markerColor = standardColor;
            }

            // In Capturing with nothing marked, every non-first cell is overwritten with a glitch
            // character. With a mark, only scrambled cells are.
            if (currentMode == EditReplayMode.Capturing)
            {
                markerColor = specialColor;
                if (didMarkSomething)
                {
                    if (scrambled && !first)
                    {
                        SHGUI.Instance.SetPixelFront(StringScrambler.GetGlitchChar(), x, y, specialColor);
                    }
                        
                }
                else {
                    if (!first)
                    {
                        SHGUI.Instance.SetPixelFront(StringScrambler.GetGlitchChar(), x, y, specialColor);
                    }
                    
                }
            }

            if (first && !beginningReached)
            {
                beginningReached = true;
                SHGUI.Instance.SetPixelFront('|', x, y - 1, markerColor);
                SHGUI.Instance.SetPixelFront('|', x, y + 1, markerColor);


                if (marking)
                {
                    SHGUI.Instance.SetPixelFront(StringScrambler.GetGlitchChar(), x, y, specialColor);
                }
            }

            x ++;
        }

        // No cell began the range, so x steps back to the last drawn cell and the marker goes
        // there.
        if (!beginningReached)
        {
            x --;
            SHGUI.Instance.SetPixelFront('|', x, y - 1, markerColor);
            SHGUI.Instance.SetPixelFront('|', x, y + 1, markerColor);


            if (marking)
            {
                SHGUI.Instance.SetPixelFront(StringScrambler.GetGlitchChar(), x, y, specialColor);
            }
        }
    }

    /// <summary>
    /// Processing order each frame: subtitle flag, mode-change check, input lock, timer, timed
    /// exits, then input.
    /// </summary>
    public override void Update()
    {
        base.Update();

        // While fading out, only the subtitle flag is updated; no mode change or input is handled.
        if(fadingOut){ 
            if(SubtitleBackgroundVisible && CameraEffectsManager.Instance["ShowSubtitle"] != null){
                SubtitleBackgroundVisible = false;
            }
            return;
        }
        if(!SubtitleBackgroundVisible && CameraEffectsManager.Instance["ShowSubtitle"] != null){
            SubtitleBackgroundVisible = true;
        }

        // The check runs before input handling. A mode set later in this Update, or by an outside
        // call, is picked up on the next frame.
        if (currentMode != previousMode)
        {
            OnModeChanged();
        }
        previousMode = currentMode;

        // Once any capture or upload state is reached, interactionBlocked stays set until an upload
        // error times back to TurboFresh, so marking and cancel stay disabled until then.
        if (currentMode == EditReplayMode.CapturingPrepare || currentMode == EditReplayMode.Capturing || currentMode == EditReplayMode.CapturingComplete || currentMode == EditReplayMode.Uploading || currentMode == EditReplayMode.UploadComplete || currentMode == EditReplayMode.UploadError){
            interactionBlocked = true;
            ShowBlinkMessage(null);
        }

        timer -= Time.unscaledDeltaTime;

        // interactionBlocked was set above this frame. Clearing it here along with the switch to
        // TurboFresh means input is handled in this same frame.
        if (currentMode == EditReplayMode.UploadError)
        {
            if (timer < 0f) {
                currentMode = EditReplayMode.TurboFresh;
                interactionBlocked = false;
            }
        }

        // Entering either completion mode reset timer to 2, so the exit comes about 2 seconds
        // later. Both paths return to the ending through KillstagramController, and only
        // non-endless levels also start the level animation.
        if (currentMode == EditReplayMode.UploadComplete || currentMode == EditReplayMode.CapturingComplete){



            if (timer < 0f){
                DiscardClip();
                TextManager.ClearSubtitleSHGUIQueue();
                TextManager.ClearStatic();
                Kill();
                if (!LevelSetup.IsEndless)
                {
                    LevelFlowControl.Instance.StartSuperHotSuperHotAnimation();
                }
                KillstagramController.Instance.BackToEnding();
            }



        }


        if (!interactionBlocked)
        {
            // Mouse press is caught only on its down frame, while Action1 IsPressed re-sets
            // marking every frame it is held. Release of either ends marking and sets playTrimmed.
            bool startMarking = Input.GetMouseButtonDown(0) || InputManager.ActiveDevice.Action1.IsPressed;
            if (startMarking)
            {
                marking = true;
            }
            bool stopMarking = Input.GetMouseButtonUp(0) || InputManager.ActiveDevice.Action1.WasReleased;
            if (stopMarking)
            {
                ShowBlinkMessage(null);
                if (marking)
                {
                    playTrimmed = true;
                    StopMarking();
                }
            }

            // Mode follows input: holding gives Recording, a finished mark gives ClipPlayback, and
            // otherwise FullPlayback. The exception is that TurboFresh is kept until something
            // else changes the mode.
            if (marking)
            {
                currentMode = EditReplayMode.Recording;
                playTrimmed = false;
                didMarkSomething = true;
            }
            else
            {
                if (didMarkSomething)
                {
                    currentMode = EditReplayMode.ClipPlayback;
                }
                else {
                    if (currentMode != EditReplayMode.TurboFresh)
                    {
                        currentMode = EditReplayMode.FullPlayback;
                    }
                }
            }

            // Right-click down, Action2 release or Escape discards the clip. Escape is also seen
            // by ReactToInputKeyboard, which may quit the view.
            bool cancelReplay = Input.GetMouseButtonDown(1) || InputManager.ActiveDevice.Action2.WasReleased ||  (Input.GetKeyDown(KeyCode.Escape));
            if (cancelReplay)
            {
                DiscardClip();
            }
        }
    }
    /// <summary>
    /// Clears all mark state, then flashes the cells marked in the last DrawTimeline. After a
    /// discard, Update falls back to FullPlayback unless the mode is TurboFresh.
    /// </summary>
    void DiscardClip()
    {
        marking = false;
        playTrimmed = false;
        didMarkSomething = false;
        GlitchOutMarkedFrames();
    }

    /// <summary>
    /// Builds a bar of '█' from firstMarkedFrameX up to, not including, lastMarkedFrameX. For
    /// example, 10 and 15 give five cells at x 10 to 14. The bar is shown in a 0.05 temp view that
    /// punches in and fades at 0.5.
    /// </summary>
    void GlitchOutMarkedFrames()
    {
        if (lastMarkedFrameX == -1 || firstMarkedFrameX == -1)
            return;

        SHGUIview flashView = new SHGUItempview(0.05f);
        StringBuilder sb = new StringBuilder();
        int i;
        for (i = firstMarkedFrameX; i < lastMarkedFrameX; i++)
        {
            sb.Append('█');
        }
        SHGUItext textField = new SHGUItext(sb.ToString(), firstMarkedFrameX,timelineY,specialColor,false);
        flashView.AddSubView(textField);
        flashView.PunchIn(1f);
        flashView.overrideFadeOutSpeed = 0.5f;
        AddSubView(flashView);
    }

    /// <summary>
    /// Texts are placed relative to timelineY: the prompt 2 rows above, help 2 and 3 rows below,
    /// and quit on the bottom row. Capture and upload modes use TextManager.DisplayStatic instead.
    /// CapturingPrepare has no branch, so it only clears the texts.
    /// </summary>
    void OnModeChanged()
    {
        ClearCenteredTexts();
        if (currentMode == EditReplayMode.TurboFresh)
        {
            timelineY = 18;
            AddCenteredText(LocalizationAccessHelperExtensions.T("EDITREPLAY_PRESSAGAINFORFULL_INPUT"), timelineY - 2, standardColor,false,false,2f);
            AddCenteredText(LocalizationAccessHelperExtensions.T("EDITREPLAY_HOLDTOEDIT_INPUT"), timelineY + 2, standardColor,false,false,2f);
            AddCenteredText(LocalizationAccessHelperExtensions.T("EDITREPLAY_PLAYBACK_INPUT"), timelineY + 3, standardColor, false, false, 2f);
            AddCenteredText(LocalizationAccessHelperExtensions.T("EDITREPLAY_QUIT_INPUT"), SHGUI.Instance.resolutionY - 1, standardColor,false,false,2f);
        }
        if (currentMode == EditReplayMode.FullPlayback)
        {
            timelineY = 18;
            AddCenteredText(LocalizationAccessHelperExtensions.T("EDITREPLAY_UPLOADFULL_INPUT"), timelineY - 2, standardColor,false,false,2f);
            AddCenteredText(LocalizationAccessHelperExtensions.T("EDITREPLAY_HOLDTOEDIT_INPUT"), timelineY + 2, standardColor, false, false, 2f);
            AddCenteredText(LocalizationAccessHelperExtensions.T("EDITREPLAY_PLAYBACK_INPUT"), timelineY + 3, standardColor, false, false, 2f);
            AddCenteredText(LocalizationAccessHelperExtensions.T("EDITREPLAY_QUIT_INPUT"), SHGUI.Instance.resolutionY - 1, standardColor, false, false, 2f);
        }
        else if (currentMode == EditReplayMode.ClipPlayback)
        {
            timelineY = 18;
            AddCenteredText(LocalizationAccessHelperExtensions.T("EDITREPLAY_UPLOADCLIP_INPUT"), timelineY - 2, standardColor, false, false, 2f);
            AddCenteredText(LocalizationAccessHelperExtensions.T("EDITREPLAY_DISCARDCLIP_INPUT"), timelineY + 2, standardColor, false, false, 2f);
            AddCenteredText(LocalizationAccessHelperExtensions.T("EDITREPLAY_PLAYBACK_INPUT"), timelineY + 3, standardColor, false, false, 2f);
            AddCenteredText(LocalizationAccessHelperExtensions.T("EDITREPLAY_QUIT_INPUT"), SHGUI.Instance.resolutionY - 1, specialColor, false, false, 2f);
        }
        else if (currentMode == EditReplayMode.Recording)
        {
            timelineY = 18;
            AddCenteredText(LocalizationAccessHelperExtensions.T("EDITREPLAY_RECORDING"), timelineY - 2, specialColor,true,false,2f);
            AddCenteredText(LocalizationAccessHelperExtensions.T("EDITREPLAY_RECORDING"), timelineY + 2, specialColor,true,false,2f);
        }
        else if (currentMode == EditReplayMode.Capturing)
        {
            // timelineY changes before the texts are placed, so the cancel hint lands at row 22.
            timelineY = 20;
            TextManager.DisplayStatic(LocalizationAccessHelperExtensions.T("EDITREPLAY_CAPTURING"), true);
            AddCenteredText(LocalizationAccessHelperExtensions.T("EDITREPLAY_CANCEL_INPUT"), timelineY + 2, specialColor,false,false,2f);
        }
        else if (currentMode == EditReplayMode.CapturingComplete)
        {
            timelineY = 20;
            TextManager.DisplayStatic("CAPTURE;COMPLETE", false);
            timer = 2f;
        }
        else if (currentMode == EditReplayMode.Uploading)
        {
            timelineY = 20;
            TextManager.DisplayStatic(LocalizationAccessHelperExtensions.T("EDITREPLAY_UPLOADING"), false);
            AddCenteredText(LocalizationAccessHelperExtensions.T("EDITREPLAY_CANCEL_INPUT"), timelineY + 2, specialColor, false, false, 2f);
        }
        else if (currentMode == EditReplayMode.UploadComplete)
        {
            timelineY = 20;
            TextManager.DisplayStatic(LocalizationAccessHelperExtensions.T("EDITREPLAY_UPLOADCOMPLETE"), false);
            timer = 2f;
        }
        else if (currentMode == EditReplayMode.UploadError)
        {
            timelineY = 20;
            TextManager.DisplayStatic(LocalizationAccessHelperExtensions.T("EDITREPLAY_UPLOADERROR"), false);
            timer = 2f;
        }
    }

    /// <summary>
    /// Kills any previous blink message first, so at most one exists. A null msg only clears. A new
    /// message sits 4 rows above the timeline, blinks every 0.3 and is removed after 2.
    /// </summary>
    void ShowBlinkMessage(string msg)
    {
        if (currentTempView != null)
        {
            currentTempView.Kill();
            currentTempView = null;
        }
        if (msg == null) return;
        SHGUIview view = new SHGUItext(msg, (SHGUI.Instance.resolutionX / 2) - (msg.Length / 2), timelineY - 4, standardColor,false);
        SHGUIview blinker = new SHGUIblinkview(0.3f);
        SHGUItempview temp = new SHGUItempview(2f);
        temp.AddSubView(blinker);
        blinker.AddSubView(view);
        currentTempView = temp;
        AddSubView(temp);
    }

    /// <summary>
    /// While a trimmed clip is playing, every key is ignored, including the base handler. Escape is
    /// refused while interactions are blocked. Otherwise it shows the endless summary in endless
    /// levels or starts the level animation, then kills this view and clears static text.
    /// </summary>
    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (playTrimmed)
            return;
        base.ReactToInputKeyboard(key);
        if (key == SHGUIinput.esc)
        {
            if (interactionBlocked) return;
            if (!LevelSetup.IsEndless)
            {
                LevelFlowControl.Instance.StartSuperHotSuperHotAnimation();
            }
            else
            {
                EndlessControl endless = GameObject.FindObjectOfType<EndlessControl>();
                endless.ShowEndlessSummary();
            }
            Kill();
            TextManager.ClearStatic();
        }
    }

    public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
        base.ReactToInputMouse(x, y, clicked, scroll);
    }

    /// <summary>
    /// Does nothing unless a mark is in progress; otherwise ends it and switches to trimmed
    /// playback.
    /// </summary>
    public void StopMarking()
    {
        if (marking)
        {
            marking = false;
            playTrimmed = true;
        }
    }

    public void TurboFresh()
    {
        currentMode = EditReplayMode.TurboFresh;
    }

    public void CaptureComplete()
    {
        currentMode = EditReplayMode.CapturingComplete;
    }

    public void UploadStarted()
    {
        currentMode = EditReplayMode.Uploading;
    }

    public void UploadComplete()
    {
        currentMode = EditReplayMode.UploadComplete;
    }

    public void UploadError()
    {
        currentMode = EditReplayMode.UploadError;
    }

    /// <summary>
    /// Follows the same exit path as a timed completion, but runs at once without waiting for the
    /// timer.
    /// </summary>
    public void CaptureError()
    {
        DiscardClip();
        currentMode = EditReplayMode.TurboFresh;
        TextManager.ClearSubtitleSHGUIQueue();
        TextManager.ClearStatic();
        Kill();
        if (!LevelSetup.IsEndless)
        {
            LevelFlowControl.Instance.StartSuperHotSuperHotAnimation();
        }
        KillstagramController.Instance.BackToEnding();
    }

}
