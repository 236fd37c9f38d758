/*
 * End-of-run summary for endless play. The caller sets the public fields, then calls Show, which
 * stacks lines down from row 0 and up from the bottom row based on mode. Each line is wrapped in a
 * delayed fader whose delay is 0.5 times that line's index in its column. The top and bottom
 * columns therefore fade in side by side, one line per half second. A mode other than the three
 * handled gets only bottom lines.
 */
using UnityEngine;

public class APPendlesssummary : SHGUIview {
    public EndlessControl.EndlessMode mode;
    public float time;
    public int score;
    public int oldPersonalBestScore;
    /// <summary>
    /// float.MaxValue stands for no previous best time, and the old-best line is skipped in that
    /// case.
    /// </summary>
    public float oldPersonalBestTime = float.MaxValue;
    public bool failed;
    public bool isTimedRealTime;

    public bool showReplayEditInfo;
    public bool showNewModeUnlocked;
    public bool showNewArenaUnlocked;

    /// <summary>
    /// Row and reveal-order counters for the two columns, advanced by each Add call. topLine grows
    /// by the art height for figlet text, while the delay counters grow by one per call.
    /// </summary>
    int topLine;
    int topDelay;
    int bottomLine;
    int bottomDelay;

    public APPendlesssummary() {
        allowCursorDraw = false;
        Init();
    }

    /// <summary>
    /// Lines are appended, never cleared, so a second call adds a second copy below the first.
    /// </summary>
    public void Show()
    {
        if (mode == EndlessControl.EndlessMode.None)
        {
            AddTopLine(LocalizationAccessHelperExtensions.T("APPendlesssummary.01.ENDLESS"));
            AddTopLine(string.Empty);
            AddTopLine(LocalizationAccessHelperExtensions.T("APPendlesssummary.02.YOU_SCORED"));
            AddTopLine(string.Empty);
            AddFigletTextTop(score + string.Empty);
            // A score equal to or above the old best counts as a new best. For example, 12 against
            // 12 shows NEW_PERSONAL_BEST, and so does 0 against 0. A lower score shows the old
            // best unless that best is 0.
            if (score < oldPersonalBestScore)
            {
                if (oldPersonalBestScore != 0)
                {
                    AddTopLine(LocalizationAccessHelperExtensions.T("APPendlesssummary.03.PERSONAL_BEST") + " " + oldPersonalBestScore);
                }
            }
            else
            {
                AddTopLine(LocalizationAccessHelperExtensions.T("APPendlesssummary.04.NEW_PERSONAL_BEST"));
            }
        }
        else if (mode == EndlessControl.EndlessMode.RaceToKillCount)
        {
            AddTopLine(LocalizationAccessHelperExtensions.T("APPendlesssummary.05.RACE_TO_20_KILLS"));
            AddTopLine(string.Empty);
            if (!failed)
            {
                AddTopLine(LocalizationAccessHelperExtensions.T("APPendlesssummary.06.IT_TOOK_YOU"));
                AddTopLine(string.Empty);
                AddFigletTextTop(time.ToString(".00") + "s");
            }
            else
            {
                AddTopLine(LocalizationAccessHelperExtensions.T("APPendlesssummary.07.YOU_DIDN_T_MAKE_IT"));
                AddTopLine(string.Empty);
                // A failed race shows FAILED as figlet art, using the smaller font when the
                // language is DEU.
                AddFigletTextTop(LocalizationAccessHelperExtensions.T("APPendlesssummary.08.FAILED"), Settings.Instance.CurrentLanguage == LocalizationLanguageSelector.AvailableLanguage.DEU);
            }
            AddTopLine(string.Empty);
            // A new best needs a strictly lower time and a non-failed run. Otherwise the old best
            // is shown if one exists, so a failed first run shows neither line.
            if (time < oldPersonalBestTime && !failed)
            {
                AddTopLine(LocalizationAccessHelperExtensions.T("APPendlesssummary.04.NEW_PERSONAL_BEST"));
            }
            else
            {
                if (oldPersonalBestTime != float.MaxValue)
                {
                    AddTopLine(LocalizationAccessHelperExtensions.T("APPendlesssummary.03.PERSONAL_BEST") + " " + oldPersonalBestTime.ToString(".00") + "s");
                }
            }
        }
        else if (mode == EndlessControl.EndlessMode.TimedLimited)
        {
            if (!isTimedRealTime)
            {
                AddTopLine(LocalizationAccessHelperExtensions.T("APPendlesssummary.11.TIME_LIMIT_20_SECONDS"));
            }
            else
            {
                AddTopLine(LocalizationAccessHelperExtensions.T("APPendlesssummary.12.REAL_TIME_LIMIT_60_SECONDS"));
            }
            AddTopLine(string.Empty);
            AddTopLine(LocalizationAccessHelperExtensions.T("APPendlesssummary.02.YOU_SCORED"));
            AddTopLine(string.Empty);
            AddFigletTextTop(score + string.Empty);
            AddTopLine(string.Empty);
            if (score < oldPersonalBestScore)
            {
                if (oldPersonalBestScore != 0)
                {
                    AddTopLine(LocalizationAccessHelperExtensions.T("APPendlesssummary.03.PERSONAL_BEST") + " " + oldPersonalBestScore);
                }
            }
            else
            {
                AddTopLine(LocalizationAccessHelperExtensions.T("APPendlesssummary.04.NEW_PERSONAL_BEST"));
            }
        }

        AddBottomLine(LocalizationAccessHelperExtensions.T("ENDLESS_RESTART_INPUT"));
        AddBottomLine(LocalizationAccessHelperExtensions.T("ENDLESS_MENU_INPUT"));
        if (showReplayEditInfo)
        {
            AddBottomLine(LocalizationAccessHelperExtensions.T("KILLSTAGRAM_SHARE_INPUT"));
        }

        if (showNewArenaUnlocked){
            AddBottomLine(string.Empty);
            AddBottomLine(LocalizationAccessHelperExtensions.T("APPendlesssummary.16.NEW_ENDLESS_ARENA_UNLOCKED"),true);
        }

        if (showNewModeUnlocked)
        {
            // A single blank separator precedes the unlock notices, whether one or both appear.
            if(!showNewArenaUnlocked)AddBottomLine(string.Empty);
            AddBottomLine(LocalizationAccessHelperExtensions.T("APPendlesssummary.17.NEW_ENDLESS_MODE_UNLOCKED"),true);
        }
    }

    /// <summary>
    /// Returns the fader, not the wrapped view, so later changes through the return value affect
    /// the fader.
    /// </summary>
    SHGUIview AddSubViewViaDelayedFader(SHGUIview view,float delay = 0f){
        SHGUIview fader = new SHGUIdelayedfader(delay);
        fader.AddSubView(view);
        AddSubView(fader);
        return fader;
    }

    /// <summary>
    /// Renders content as figlet art: Banner3 by default, Alphabet when small. The next top line is
    /// pushed down by the art's line count.
    /// </summary>
    public void AddFigletTextTop(string content, bool small = false)
    {
        if (content == null)
            return;
        FigletFontType font = FigletFontType.Banner3;
        if (small)
        {
            font = FigletFontType.Alphabet;
        }
        SHGUItext text = new SHGUItext(SHGUI.Instance.GetASCIIartFromFont(content,font),0,topLine,'w',false);
        text.y = topLine;
        AddSubViewViaDelayedFader(text, topDelay * 0.5f);
        topLine += text.CountLines();
        topDelay ++;
    }

    public void AddTopLine(string content)
    {
        if (content == null)
            return;
        SHGUIprompter prompter = new SHGUIprompter(0,topLine,'w');
        prompter.SetInput(content);
        AddSubViewViaDelayedFader(prompter,topDelay * 0.5f);
        topLine++;
        topDelay++;
    }

    public void AddBottomLine(string content, bool blinking = false)
    {
        if (content == null)
            return;
        // Rows count up from the bottom. With resolutionY 30, restart goes on row 29, menu on 28
        // and share on 27.
        SHGUIprompter prompter = new SHGUIprompter(0,SHGUI.Instance.resolutionY - 1 - bottomLine,'w');
        prompter.SetInput(content);

        if (blinking)
        {
            SHGUIview blinker = new SHGUIblinkview(0.6f);
            blinker.AddSubView(prompter);
            AddSubViewViaDelayedFader(blinker, bottomDelay * 0.5f);
        }
        else {
            AddSubViewViaDelayedFader(prompter, bottomDelay * 0.5f);
        }


        bottomLine ++;
        bottomDelay ++;
    }

    public override void Update()
    {
        base.Update();
    }

    public override void Redraw (int offx, int offy)
    {
        base.Redraw(offx,offy);
    }

}
