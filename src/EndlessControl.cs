/*
 * Runs one endless-arena session. Start loads the modifier definitions, hides the summary camera,
 * hooks the death and upload-finished callbacks, and lists the arenas that can still be unlocked.
 * While state is Game, Update watches for player death, drives the timed or race modes through
 * OtherModesUpdate, and announces unlocks as the kill count changes. ShowEndlessSummary records
 * best results, removes every enemy and spawner, and switches to Summary. From Summary the player
 * can restart, go back to the menu, edit the replay, or open a text console that switches
 * GameplayModifiers bool fields by reflection and saves them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Assets.Scripts;
using Assets.Scripts.Utilities;
using InControl;
using Assets.Scripts.Utilities.Replays;
using Assets.Scripts.GUI;
using Utilities.CameraEffects;



public class EndlessControl : MonoBehaviour
{
    /// <summary>
    /// Static cache of every Mod element from the GameData resource, filled once by LoadGameData
    /// and shared by all instances. Each element is read for its id, name, longName, boolName and
    /// killsRequired attributes.
    /// </summary>
    public static List<XElement> MODS;
    /// <summary>
    /// The branches in Update depend on this value. Summary is entered only from ShowEndlessSummary
    /// or onExecuteConsole, and Modifiers only from ShowModifiersConsole.
    /// </summary>
    public enum EndlessControlState : int
    {
        Summary = 0,
        Game = 1,
        Modifiers = 2
    }

    /// <summary>
    /// None has the same value as Standard (0), so every check against Standard also matches None.
    /// </summary>
    public enum EndlessMode : int
    {
        Standard = 0,
        TimedLimited,
        RaceToKillCount,
        Timed,
        None = Standard
    }

    public EndlessMode CurrentMode;

    /// <summary>
    /// Countdown length in seconds for TimedLimited when isTimedRealTime is false.
    /// realTimedModeTime is used instead when it is true.
    /// </summary>
    public float timedModeTime = 20.0f;

    public float realTimedModeTime = 60.0f;
    /// <summary>
    /// Kill target for RaceToKillCount. Reaching it ends the run by killing the player.
    /// </summary>
    public int raceToKillCount = 20;

    /// <summary>
    /// When true, both the countdown and the race clock use Time.unscaledDeltaTime instead of
    /// Time.deltaTime, and the timer label uses its real-time text.
    /// </summary>
    [HideInInspector]
    public bool isTimedRealTime;

    private bool isTimed;
    /// <summary>
    /// Seconds left in TimedLimited, which counts down, or seconds elapsed in RaceToKillCount,
    /// which counts up from 0. The summary receives it as the run time.
    /// </summary>
    private float endlessTime = 30.0f;
    /// <summary>
    /// Set only when the race kill target is reached while the player is alive. The summary gets
    /// failed = !raceCompleted in every mode.
    /// </summary>
    private bool raceCompleted;

    /// <summary>
    /// Race kills, counted from drops in the enemy controller count rather than from
    /// LevelSetup.CurrentGameKills.
    /// </summary>
    private int currentKillCount;
    private bool timerStarted;

    private List<string> ModifiersUnlockedInCurrentGame = new List<string>();
    private List<string> NextUnlockableModifiers = new List<string>();

    private List<LevelInfo> NextUnlockableEndless = new List<LevelInfo>();

    private int counter = 1;

    /// <summary>
    /// Smallest killsRequired among the locked modifiers, recomputed on each console build. It
    /// stays 0 when nothing is locked.
    /// </summary>
    int NextUnlockAt = 0;

    private bool ShowNextUnlockOnSummary = false;
    /// <summary>
    /// EndlessUnlocked and EndlessModeUnlocked last for a single frame: they are set and cleared in
    /// the same Update. The ShowNext flags stay set until the summary reads them.
    /// </summary>
    private bool ShowNextEndlessOnSummary = false;
    private bool ShowNextEndlessModeOnSummary = false;
    private bool EndlessUnlocked = false;
    private bool EndlessModeUnlocked = false;

    public EndlessControlState state;

    /// <summary>
    /// Found by name in Start. It becomes the active camera only when the summary opens after zero
    /// kills, and it bobs in Update whenever the state is not Game.
    /// </summary>
    Camera SummaryCamera;
    Vector3 SummaryCameraOriginalPos;

    /// <summary>
    /// LoadGameData must run before anything reads MODS. The state starts at Game. The
    /// UploadFinished subscription lets an upload also open the summary; because summaryApp is
    /// created only once, a second call does not add another view.
    /// </summary>
    void Start()
    {
        name = "EndlessControl";

        LoadGameData();
        state = EndlessControlState.Game;
        SummaryCamera = GameObject.Find("SummaryCamera").GetComponent<Camera>();

        // The starting position is the fixed centre around which Update bobs the camera.
        SummaryCameraOriginalPos = SummaryCamera.transform.position;
        if (SummaryCamera != null)
        {
            SummaryCamera.enabled = false;
        }

        PrepareEndlessMode();
        LevelSetup.CurrentLevelInfo.LoadLevelKillInfo();
        SetupNextUnlock();
        LevelSetup.newEndlessUnlocked = false;
        KillstagramController.Instance.UploadFinished += new Action(ShowEndlessSummary);
    }



    /// <summary>
    /// Rebuilds NextUnlockableEndless from every endless level that can be unlocked, is still
    /// locked and does not need the story finished. Update polls these entries for the moment one
    /// becomes unlocked. Rebuilding after each unlock drops that level, so it is announced only
    /// once.
    /// </summary>
    void SetupNextUnlock()
    {
        NextUnlockableEndless.Clear();
        for (int i = 0; i < LevelSetup.EndlessLevels.Count; i++)
        {
            LevelInfo level = LevelSetup.EndlessLevels[i];

            if (level.endlessInfo.isPossibleToUnlock
                && !level.endlessInfo.storyFinishedRequired
                && level.endlessInfo.isLocked)
            {
                NextUnlockableEndless.Add(level);
            }
        }
    }

    /// <summary>
    /// Reflects over the public fields of GameplayModifiers and collects each bool field that is
    /// true on Instance. Each one is mapped to the localized longName of the MODS entry whose
    /// boolName equals the field name. Uptitles are queued only when two or more modifiers are
    /// active; with exactly one, only subtitle looping is switched off.
    /// </summary>
    void ShowActiveModifiers()
    {
        FieldInfo[] modifiers = typeof(GameplayModifiers).GetFields();
        List<string> ActiveMods = new List<string>();


        for (int y = 0; y < modifiers.Length; y++)
        {
            if (modifiers[y].FieldType == typeof(bool))
            {
                bool isActive = (bool)modifiers[y].GetValue(GameplayModifiers.Instance);
                if (isActive)
                {
                    ActiveMods.Add(MODS.Find(m => m.Attribute("boolName").Value == modifiers[y].Name).Attribute("longName").Value.T());
                }
            }

        }


        if (ActiveMods.Count > 0)
        {
            TextManager.THIS.LoopSubtitles = false;
            if (ActiveMods.Count != 1)
            {
                for (int i = 0; i < ActiveMods.Count; i++)
                {

                    TextManager.AddUptitleToQueue(ActiveMods[i]);
                }
            }

        }
    }

    void Update()
    {

        if (state == EndlessControlState.Game)
        {
            // ShowEndlessSummary changes the state to Summary, so this check fires once per death.
            // The rest of this branch still finishes in the current frame.
            if (PlayerActionsBase.Instance.state == PlayerState.Dead)
            {
                ShowEndlessSummary();
            }
            OtherModesUpdate();
            // The unlock scan runs only on frames where LevelSetup.CurrentGameKills has changed
            // since the last recorded value. Every listed level that is no longer locked triggers
            // a message, a sound and a red uptitle. A Mode of Endless means a new arena; any other
            // mode means a new mode.
            if (levelKillCount != LevelSetup.CurrentGameKills)
            {
                for (int i = 0; i < NextUnlockableEndless.Count; i++)
                {
                    LevelInfo level = NextUnlockableEndless[i];

                    if (!level.endlessInfo.isLocked)
                    {
                        if (level.Mode == LevelProfiles.Mode.Endless)
                        {
                            TextManager.DisplayQuick("EndlessControl.01.NEW_ENDLESS_ARENA_UNLOCKED".T(), 1.5f);
                            EndlessUnlocked = true;
                        }
                        else
                        {
                            TextManager.DisplayQuick("EndlessControl.03.NEW_ENDLESS_MODE_UNLOCKED".T(), 1.5f);
                            EndlessModeUnlocked = true;
                        }

                        TextManager.THIS.LoopUptitles = false;
                        AudioManager.Instance.PlayClip(AudioManager.AudioClips["NewEndlessUnlocked"], null, 1f, AudioManager.Instance.mixerInterfaceSFX);
                        TextManager.SetUptitleColor(Color.red);
                    }
                }
                levelKillCount = LevelSetup.CurrentGameKills;
            }

            // The flags are consumed right away. SetupNextUnlock removes the newly unlocked
            // levels, so the next kill change does not announce them again.
            if (EndlessUnlocked)
            {
                EndlessUnlocked = false;
                SetupNextUnlock();
                ShowNextEndlessOnSummary = true;
                LevelSetup.newEndlessUnlocked = true;
            }

            if (EndlessModeUnlocked)
            {
                EndlessModeUnlocked = false;
                SetupNextUnlock();
                ShowNextEndlessModeOnSummary = true;
                LevelSetup.newEndlessUnlocked = true;
            }

            // counter starts at 1 and is decremented after the check, so it reaches 0 on the
            // second Game frame. The active modifiers are announced then, and after that the value
            // only keeps falling.
            if (counter == 0)
            {
                ShowActiveModifiers();
            }
            counter--;
        }
        else
        {
            // Vertical bob of ±0.05 units with a period of 6π ≈ 18.8 s. It uses unscaled time, so
            // the camera keeps moving whatever the time scale is.
            SummaryCamera.transform.position = SummaryCameraOriginalPos + Vector3.up * Mathf.Sin(Time.unscaledTime / 3.0f) * 0.05f;

            // The replay edit screen over the summary takes the keys, also in the frame its Esc hands back.
            if (state == EndlessControlState.Summary && replayEdit != null)
            {
                // The reference is dropped once the edit screen sets remove, and summary input is
                // handled again from the next frame.
                if (replayEdit.remove)
                    replayEdit = null;
            }
            else if (state == EndlessControlState.Summary)
            {
                // Esc opens the modifiers console (on a keyboard it is also the Start button).
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    ShowModifiersConsole();
                }
                else if (InputManager.ActiveDevice.Action2.WasPressed || InputManager.ActiveDevice.GetControl(InputControlType.Start).WasPressed)
                {
                    CameraManager.Instance.SetStandardCamera();

                    TextManager.THIS.Clear();
                    TextManager.THIS.Active = false;

                    CameraEffectsManager.Instance["HotswitchRealtime"].TimeScale = 4f;
                    CameraEffectsManager.Instance["HotswitchRealtime"].Play(Utilities.CameraEffects.PlayMode.Reversed);
                    DelayedInvokeMarshal.Instance.Enqueue(() =>
                    {
                        CyberspaceFlowControl.PrepareForAsciiOverlay();
                        var app = SHGUI.Instance.LaunchAppByName("AppHotswitch") as AppHotswitch;
                        app.IsFilling = true;
                        app.PlayScrambleOutSound();
                    }, 0.1f);
                    DelayedInvokeMarshal.Instance.Enqueue(() =>
                    {
                        SHGUI.Instance.TurnBackgroundOn();
                        TextManager.THIS.Clear();
                        SaveManager.Instance.SetValue("menuStartInterpolator", "TerminalIn");
                        SHGUI.Instance.LaunchLevelAppTunnels("SHMenu");
                    }, 0.6f);
                }
                // Action3 (E) opens the replay edit screen over the summary when the game had kills.
                else if (summaryApp.showReplayEditInfo && InputManager.ActiveDevice.Action3.WasPressed)
                {
                    replayEdit = SHGUI.Instance.LaunchAppByName("APPeditreplay") as APPeditreplay;
                }


                // This check sits outside the chain above, so it runs in the same frame even after
                // Esc, Back or E was handled. Destroy(this) removes only this component, not its
                // GameObject.
                if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                {
                    LevelSetup.RestartLevel();
                    Destroy(this);
                }
                else if (InputManager.ActiveDevice.RightBumper.IsPressed || InputManager.ActiveDevice.Action1.IsPressed)
                {
                    LevelSetup.RestartLevel();
                    Destroy(this);
                }
            }
            else if (state == EndlessControlState.Modifiers)
            {
                // The subtitle and uptitle are blanked every frame for as long as the console is
                // open.
                TextManager.SetSubtitle(string.Empty, true);
                TextManager.SetUptitle(string.Empty);
                // Esc closes the console without a command. A typed command arrives through
                // onExecuteConsole instead.
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    state = EndlessControlState.Summary;
                    HideModifiersConsole();
                }
            }
        }
    }

    /// <summary>
    /// Announces the run for the current mode. For TimedLimited and RaceToKillCount it also sets
    /// the starting endlessTime and calls OtherModesUpdate once, so the timer text appears in the
    /// same frame.
    /// </summary>
    public void StartEndless()
    {
        if (CurrentMode == EndlessMode.Standard)
        {
            List<string> flavors = "EndlessControl.list.05.IT_NEVER_ENDS__ENDLESS__KEEP_GOING".ListT();
            string text = flavors[UnityEngine.Random.Range(0, flavors.Count)];
            TextManager.DisplayQuick(text, 0.4f);
        }
        else if (CurrentMode == EndlessMode.TimedLimited)
        {
            // countdown
            timerStarted = true;
            if (isTimedRealTime)
            {
                // With the default values this is a 60 s real-time countdown or a 20 s scaled-time
                // countdown.
                endlessTime = realTimedModeTime;
            }
            else
            {
                endlessTime = timedModeTime;
            }

            // The int cast truncates the seconds, so 20.9 is shown as 20.
            string message = string.Format("EndlessControl.06.YOU_HAVE_0_SECONDS".T(), (int)endlessTime);
            TextManager.DisplayQuick(message, 0.4f);
            OtherModesUpdate();
        }
        else if (CurrentMode == EndlessMode.RaceToKillCount)
        {
            timerStarted = true;
            if (isTimedRealTime)
            {
                // The race clock starts at zero with either time base; OtherModesUpdate counts it
                // up.
                endlessTime = 0;
            }
            else
            {
                endlessTime = 0;
            }

            string message = string.Format("EndlessControl.07.YOU_NEED_0_KILLS".T(), raceToKillCount);
            TextManager.DisplayQuick(message, 0.8f);
            OtherModesUpdate();
        }
    }
    /// <summary>
    /// The enemy controller count from the previous OtherModesUpdate; a drop from it is counted as
    /// kills. It starts at 0, so the first frame never counts kills. endingDisplayed limits the
    /// time's-up kill to once per run.
    /// </summary>
    int enemyCountLastFrame;
    bool endingDisplayed = false;
    /// <summary>
    /// Per-frame driver for the two non-standard modes. TimedLimited counts down and kills the
    /// player at zero. RaceToKillCount counts up while the player is alive and kills the player
    /// when the target is reached. Both therefore end through the normal death-to-summary path. The
    /// static timer is shown only while TextManager has no other text.
    /// </summary>
    void OtherModesUpdate()
    {
        if (CurrentMode == EndlessMode.TimedLimited)
        {

            if (isTimedRealTime)
            {
                endlessTime -= Time.unscaledDeltaTime;
            }
            else
            {
                endlessTime -= Time.deltaTime;
            }

            // The first frame below zero clamps the time to 0, shows the message, clears
            // LaughsInTheFaceOfDeath and then kills the player. The kill point is 2 units in front
            // of the current camera.
            if (endlessTime < 0.0f && !endingDisplayed)
            {
                endingDisplayed = true;
                isTimed = false;
                endlessTime = 0.0f;
                TextManager.DisplayQuick("EndlessControl.08.TIME_S_UP".T(), 0.4f);
                PlayerActionsBase.Instance.LaughsInTheFaceOfDeath = false;
                PlayerActionsBase.Instance.Kill(CameraManager.Instance.CurrentCameraTransform.position + CameraManager.Instance.CurrentCameraTransform.forward * 2.0f, false, false);
            }

            if (PlayerActionsBase.Instance.IsDead())
            {
                isTimed = false;
            }

            // The timer is formatted with two decimals, such as "12.34s". It is hidden while other
            // text is on screen or the player is dead.
            if (TextManager.THIS.IsClean() && !PlayerActionsBase.Instance.IsDead())
            {
                if (isTimedRealTime)
                {
                    TextManager.SetStaticTimer("EndlessControl.10.REAL_TIME_LEFT".T() + endlessTime.ToString("0.00") + "s", true);
                }
                else
                {
                    TextManager.SetStaticTimer("EndlessControl.11.TIME_LEFT".T() + endlessTime.ToString("0.00") + "s", true);
                }
            }
            else
            {
                TextManager.SetStaticTimer(string.Empty, false);
            }
        }
        else if (CurrentMode == EndlessMode.RaceToKillCount)
        {
            if (!PlayerActionsBase.Instance.IsDead())
            {
                if (isTimedRealTime)
                {
                    endlessTime += Time.unscaledDeltaTime;
                }
                else
                {
                    endlessTime += Time.deltaTime;
                }


            }

            // Kills are taken from the fall in BriraroAiManager's controller count. For example, 7
            // last frame and 5 now counts 2 kills.
            int currentEnemyCount = BriraroAiManager.CURRENT.controllers.Count;
            if (currentEnemyCount < enemyCountLastFrame)
            {
                int enemiesKilled = enemyCountLastFrame - currentEnemyCount;
                if (enemiesKilled > 0)
                {
                    currentKillCount += enemiesKilled;

                    int killsLeft = raceToKillCount - currentKillCount;
                    // Clamping keeps overshoot on the ending path. At 19 of 20 kills, a double
                    // kill gives killsLeft = -1, which is clamped to 0 and shows "enough".
                    killsLeft = Mathf.Clamp(killsLeft, 0, int.MaxValue);
                    if (!PlayerActionsBase.Instance.IsDead())
                    {

                        if (killsLeft != 0)
                        {
                            TextManager.DisplayQuick(string.Empty + killsLeft, 0.4f);
                        }
                        else
                        {
                            TextManager.DisplayQuick("EndlessControl.12.ENOUGH".T(), 0.4f);
                            // Set only here, and only while the player is alive.
                            raceCompleted = true;
                            PlayerActionsBase.Instance.LaughsInTheFaceOfDeath = false;
                            PlayerActionsBase.Instance.Kill(CameraManager.Instance.CurrentCameraTransform.position + CameraManager.Instance.CurrentCameraTransform.forward * 2.0f, false, false);
                        }
                    }
                }
            }
            // Updated on every frame, including frames without kills, so the next comparison uses
            // the current count.
            enemyCountLastFrame = currentEnemyCount;
            if (TextManager.THIS.IsClean())
            {
                if (isTimedRealTime)
                {
                    TextManager.SetStaticTimer("EndlessControl.14.REAL_TIME_ELAPSED".T() + endlessTime.ToString("0.00") + "s", true);
                }
                else
                {
                    TextManager.SetStaticTimer("EndlessControl.15.TIME_ELAPSED".T() + endlessTime.ToString("0.00") + "s", true);
                }
            }
            else
            {
                TextManager.SetStaticTimer(string.Empty, false);
            }
        }
    }

    /// <summary>
    /// Works only from Summary; from any other state it just clears the console and returns. For
    /// each MODS entry it parses the id and killsRequired, and treats the entry as locked when
    /// totalKills &lt; killsRequired. toggleMod flips a matching unlocked modifier, and resetAll or
    /// locked forces it off. Each change goes into SaveManager, which saves once at the end.
    /// Entries are coloured by on or off, locked ones are masked, and the text goes to Prompter
    /// with onExecuteConsole as its callback.
    /// </summary>
    void ShowModifiersConsole(int toggleMod = -1, bool resetAll = false)
    {
        HideModifiersConsole();
        if (state == EndlessControlState.Summary)
        {
            state = EndlessControlState.Modifiers;
        }
        else
        {
            return;
        }

        FieldInfo[] modifiers = typeof(GameplayModifiers).GetFields();
        List<FieldInfo> mods = modifiers.ToList();

        ConsoleString line = new ConsoleString();
        bool anyChanged = false;

        int modId = 0;
        string strId = string.Empty;
        string strName = string.Empty;
        string modBoolName = string.Empty;
        int killsRequired = 0;

        int totalKills = (int)SaveManager.Instance.GetValue("totalKills", 0);
        NextUnlockAt = 0;
        for (int i = 0; i < MODS.Count; i++)
        {
            strId = MODS[i].Attribute("id").Value;
            // Int32.Parse throws if the id or killsRequired attribute is not an integer.
            modId = Int32.Parse(strId);
            strName = MODS[i].Attribute("name").Value.T();
            modBoolName = MODS[i].Attribute("boolName").Value;
            killsRequired = Int32.Parse(MODS[i].Attribute("killsRequired").Value);


            bool locked = totalKills < killsRequired;
            // This keeps the smallest locked threshold. For example, with totalKills 50 and locked
            // entries needing 100 and then 80: 100 is taken first because 0 <= 50, then 80
            // replaces it because 80 < 100. The console then shows 30 kills to go.
            if (locked && (NextUnlockAt <= totalKills || killsRequired < NextUnlockAt))
            {
                NextUnlockAt = killsRequired;
            }

            FieldInfo field = mods.Find(f => f.Name == modBoolName);


            // An entry with no matching bool field is logged and skipped: it is not printed or
            // toggled.
            if (field == null)
            {
                Debug.Log("problem with: "+strName);
                continue;
            }

            // The typed number is matched against the entry's id attribute. Typing the id of a
            // locked modifier changes nothing.
            if (toggleMod == modId && !locked)
            {
                field.SetValue(GameplayModifiers.Instance, !(bool)field.GetValue(GameplayModifiers.Instance));
                SaveManager.Instance.SetValue(field.Name, (bool)field.GetValue(GameplayModifiers.Instance));
                anyChanged = true;
            }
            // Locked modifiers are forced off on every build, so a saved true value is
            // overwritten. Any locked entry therefore also causes a save.
            if (resetAll || locked)
            {
                field.SetValue(GameplayModifiers.Instance, false);
                SaveManager.Instance.SetValue(field.Name, (bool)field.GetValue(GameplayModifiers.Instance));
                anyChanged = true;
            }

            bool isOn = (bool)field.GetValue(GameplayModifiers.Instance);
            string colorCode;
            // Off entries are prefixed "^Cw" and on entries "^Cr".
            if (!isOn)
            {
                colorCode = "^Cw";
            }
            else
            {
                colorCode = "^Cr";
            }

            line.Add(colorCode);

            if (locked)
            {
                // Every word character becomes a dot, so a locked entry keeps its length but hides
                // its text. For example, id "12" becomes ".... ", the same width as the unlocked
                // "[12] ".
                Regex rgx = new Regex(@"[\w]");
                strName = rgx.Replace(strName, ".");
                strId = rgx.Replace(strId, ".");
                strId = "." + strId+". ";
            }
            else
            {
                strId = "[" + strId + "] ";
            }


            line.Add(strId);
            line.Add(strName);

            if (i != modifiers.Length - 1)
            {
                line.Add("^Cw" + " ### ");
            }
        }

        if (anyChanged)
        {
            SaveManager.Instance.Save();
        }

        // Shows NextUnlockAt minus totalKills. NextUnlockAt holds the lowest killsRequired among
        // the locked modifiers.
        line.Add(string.Format("EndlessControl.16.N_NNEXT_UNLOCK_IN_0_KILLS_N_NTYPE".T(), NextUnlockAt - totalKills));


        // Prompter is configured again each time. The callback is set to null before +=, so only
        // one onExecuteConsole subscription exists.
        Prompter.CURRENT.baseSpeed = 15;
        Prompter.CURRENT.decay = false;
        Prompter.CURRENT.waitForActualInput = false;
        Prompter.CURRENT.thisExecuteCallback = null;
        Prompter.CURRENT.thisExecuteCallback += onExecuteConsole;
        Prompter.CURRENT.DisplayText(line);
    }

    /// <summary>
    /// Goes back to Summary before rebuilding, because ShowModifiersConsole opens only from
    /// Summary. An empty or single-space command just closes the console. A number reopens it and
    /// toggles that id. Any other text reopens it with toggleMod -1.
    /// </summary>
    private void onExecuteConsole(string command)
    {
        state = EndlessControlState.Summary;
        HideModifiersConsole();
        Prompter.CURRENT.thisExecuteCallback = null;
        if (command == string.Empty || command == " ")
        {
            return;
        }

        int modId = -1;
        bool ok = Int32.TryParse(command, out modId);
        if (ok)
        {
            ShowModifiersConsole(modId);
        }
        else
        {
            ShowModifiersConsole(-1);
        }
    }

    void HideModifiersConsole()
    {
        Prompter.CURRENT.ClearInstant();
    }

    /// <summary>
    /// Sets OnDeathEffectComplete on every CameraDeathAnimationEventReciever in the scene to the
    /// endless death handler. Plain assignment replaces any delegate that was already there.
    /// </summary>
    public void PrepareEndlessMode()
    {
        var allCams = FindObjectsOfType<CameraDeathAnimationEventReciever>();
        foreach (var Cam in allCams)
        {
            Cam.OnDeathEffectComplete = new CameraDeathAnimationEventReciever.DeathComplete(PlayerActionsBase.Instance.OnCameraDeathCompleteEndless);
        }
    }

    APPendlesssummary summaryApp;
    APPeditreplay replayEdit;
    /// <summary>
    /// The last value of LevelSetup.CurrentGameKills seen by Update; the unlock scan runs only when
    /// it differs.
    /// </summary>
    int levelKillCount = 0;
    /// <summary>
    /// Ends the run. It fades the camera, resets the death effects, hides the crosshair, text and
    /// audio, stores the best kills and race time in the level's kill info and saves them. It then
    /// removes every enemy and spawner, sets the state to Summary and builds the summary app once.
    /// </summary>
    public void ShowEndlessSummary()
    {

        CameraManager.Instance.FadeIn(0.2f);
        CameraEffectsManager.Instance["PlayerDeath0"].Reset();
        CameraEffectsManager.Instance["PlayerDeath1"].Reset();
        CameraEffectsManager.Instance["PlayerDeath2"].Reset();

        Crosshair2D.Instance.CrosshairCamera.enabled = false;
        Crosshair2D.Instance.DisableHard();
        TextManager.THIS.Clear();
        TextManager.ClearStatic();
        string medal = string.Empty;
        // oldBestScore ends as the best after this game. With a stored 30 and this run 25, it
        // becomes 30. With this run 35, normalBest and oldBestScore both become 35. oldBestTime is
        // this run's time, and newBestTime becomes the stored best when this run is not a new
        // best.
        int oldBestScore = LevelSetup.CurrentGameKills;
        float oldBestTime = endlessTime;
        float newBestTime = oldBestTime;
        AudioManager.Instance.AudioFadeOutSubmasterChannel();
        if (LevelSetup.CurrentLevelInfo.endlessInfo != null)
        {
            bool teleportUsed = TeleportPower.Instance != null ? TeleportPower.Instance.HotswitchUsed : false;

            if (LevelSetup.CurrentGameKills > LevelSetup.CurrentLevelInfo.endlessInfo.EndlessKillInfo.normalBest)
            {
                LevelSetup.CurrentLevelInfo.endlessInfo.EndlessKillInfo.normalBest = LevelSetup.CurrentGameKills;
            }
            else
            {
                oldBestScore = LevelSetup.CurrentLevelInfo.endlessInfo.EndlessKillInfo.normalBest;
            }


            if (CurrentMode == EndlessMode.RaceToKillCount)
            {
                // A race time only counts as a new best when at least raceToKillCount kills were
                // reached.
                if (endlessTime < LevelSetup.CurrentLevelInfo.endlessInfo.EndlessKillInfo.raceToKillBestTime
                    && raceToKillCount - currentKillCount <= 0)
                {
                    LevelSetup.CurrentLevelInfo.endlessInfo.EndlessKillInfo.raceToKillBestTime = endlessTime;
                }
                else
                {
                    newBestTime = LevelSetup.CurrentLevelInfo.endlessInfo.EndlessKillInfo.raceToKillBestTime;
                }
            }
            LevelSetup.CurrentLevelInfo.SaveLevelKillInfo();
            SaveManager.Instance.Save();
        }


        GameplayModifiers.Instance.ShowActiveMods(false);

        // Of these flags, only ShowNextUnlockOnSummary writes newModifierUnlocked to the save.
        if (ShowNextUnlockOnSummary || ShowNextEndlessOnSummary || ShowNextEndlessModeOnSummary)
        {
            if (ShowNextUnlockOnSummary)
            {
                SaveManager.Instance.SetValue("newModifierUnlocked", true);
            }
        }
        else
        {
            GameplayModifiers.Instance.ShowActiveMods(false);
        }

        ShowNextUnlockOnSummary = false;


        state = EndlessControlState.Summary;

        // destory briraro stuff
        for (int i = 0; i < BriraroAiManager.CURRENT.controllers.Count; i++)
        {
            BriraroAiController briraro = BriraroAiManager.CURRENT.controllers[i];
            Destroy(briraro.Body.gameObject);
            Destroy(briraro.gameObject);
        }
        for (int i = 0; i < BriraroAiManager.CURRENT.spawners.Count; i++)
        {
            var spawn = BriraroAiManager.CURRENT.spawners[i];
            Destroy(spawn.gameObject);
        }
        BriraroAiManager.CURRENT.spawners.Clear();
        BriraroAiManager.CURRENT.controllers.Clear();

        TextManager.THIS.LoopSubtitles = true;
        TextManager.THIS.LoopUptitles = true;


        LevelFlowControl flowControl = GameObject.FindObjectOfType<LevelFlowControl>();

        // The summary camera and the GameMenuIn effect are used only after a zero-kill game;
        // otherwise the current camera stays.
        if (LevelSetup.CurrentGameKills == 0)
        {
            CameraManager.Instance.SetCamera(SummaryCamera);
            CameraEffectsManager.Instance["GameMenuIn"].Play();
        }

        // The null check makes sure that later calls, from death or the upload event, never add a
        // second summary view.
        if (summaryApp == null)
        {
            summaryApp = new APPendlesssummary();
            summaryApp.isTimedRealTime = isTimedRealTime;
            summaryApp.mode = CurrentMode;
            summaryApp.showNewArenaUnlocked = ShowNextEndlessOnSummary;
            summaryApp.showNewModeUnlocked = ShowNextEndlessModeOnSummary;
            summaryApp.time = oldBestTime;
            summaryApp.score = LevelSetup.CurrentGameKills;
            summaryApp.failed = !raceCompleted;
            summaryApp.showReplayEditInfo = LevelSetup.CurrentGameKills != 0;
            summaryApp.oldPersonalBestScore = oldBestScore;
            summaryApp.oldPersonalBestTime = newBestTime;
            summaryApp.Show();
            SHGUI.Instance.AddViewOnTop(summaryApp);
        }
    }
    void CreateTerminalSummary()
    {

    }

    /// <summary>
    /// Returns at once if MODS is already filled, so the file is loaded once per process. The text
    /// is parsed twice. MODS is filled from the XDocument pass: every Mod element under any Mods
    /// element, in document order.
    /// </summary>
    void LoadGameData()
    {
        if (MODS != null)
        {
            return;
        }

        MODS = new List<XElement>();
        TextAsset xmlFile = Resources.Load("GameData") as TextAsset;
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xmlFile.text);
        XDocument doc = XDocument.Parse(xmlFile.text);

        IEnumerable<XElement> itemsDoc = doc.Descendants("Mods");
        var items = itemsDoc.Descendants("Mod");
        foreach (XElement item in items)
        {
            MODS.Add(item);
        }
    }
}
