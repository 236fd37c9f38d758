using System;
using System.Collections.Generic;
using DG.Tweening;
using NodeCanvas;
using UnityEngine;
using UnityEngine.UI;
using Utilities.CameraEffects;

/// <summary>
/// A level's script: the subclass queues its phases in Start; Update runs them one after another (each starts,
/// updates until it ends, ends), logging which phase runs.
/// </summary>
public class LevelTimeline : MonoBehaviour
{
    protected LevelFlowControl flow;
    protected CyberspaceFlowControl cyberflow;
    protected List<LevelPhase> phases = new List<LevelPhase>();
    protected int currentPhase;

    public virtual void Start()
    {
    }

    protected void Init()
    {
        flow = GetComponent<LevelFlowControl>();
        if (flow == null)
        {
            flow = LevelFlowControl.Instance;
        }
        cyberflow = GetComponent<CyberspaceFlowControl>();
    }

    protected void Update()
    {
        if (currentPhase >= phases.Count)
        {
            return;
        }
        LevelPhase phase = phases[currentPhase];
        if (!phase.started)
        {
            Debug.Log(GetType().Name + ": phase " + currentPhase + " " + phase.name);
        }
        phase.Update();
        if (phase.finished)
        {
            phase.End();
            currentPhase++;
        }
    }

    public LevelPhase NewPhase()
    {
        LevelPhase phase = new LevelPhase();
        phases.Add(phase);
        return phase;
    }

    public LevelPhase ExecuteFunction(Action action, bool realtime = true)
    {
        LevelPhase phase = NewPhase().Name("ExecuteFunction").OnStart(action);
        phase.realtime = realtime;
        return phase;
    }

    public LevelPhase ImplementedAction(Func<Status> action)
    {
        return NewPhase().Name("ImplementedAction").EndCondition(() => action() == Status.Success);
    }

    public LevelPhase Wait(float seconds)
    {
        return NewPhase().Name("Wait " + seconds).SetDuration(seconds);
    }

    public LevelPhase WaitRealtime(float seconds)
    {
        LevelPhase phase = NewPhase().Name("WaitRealtime " + seconds).SetDuration(seconds);
        phase.realtime = true;
        return phase;
    }

    public LevelPhase WaitForLevelLoad()
    {
        return NewPhase().Name("WaitForLevelLoad")
            .EndCondition(() => LevelSetup.Instance == null || LevelSetup.Instance.ScriptsLoaded);
    }

    public LevelPhase WaitUntilNoTextOnScreen()
    {
        return NewPhase().Name("WaitUntilNoTextOnScreen")
            .EndCondition(() => TextManager.THIS == null || (TextManager.THIS.IsClean() && TextManager.THIS.IsQueueEmpty()));
    }

    public LevelPhase WaitUntilPlayerEntersTrigger(GameObject trigger)
    {
        LevelTimelineTriggerChecker checker = null;
        return NewPhase().Name("WaitUntilPlayerEntersTrigger " + Label(trigger))
            .OnStart(() =>
            {
                if (trigger != null)
                {
                    checker = trigger.AddComponent<LevelTimelineTriggerChecker>();
                    checker.WatchedTag = "Player";
                }
            })
            .EndCondition(() => checker == null || checker.ObjectHasEntered);
    }

    public LevelPhase WaitUntilPlayerReallyDies()
    {
        return NewPhase().Name("WaitUntilPlayerReallyDies").EndCondition(() => Player() != null && Player().IsReallyDead());
    }

    public LevelPhase WaitXSecondsOrPerformActionOnPlayerDeath(float seconds, Action onDeath)
    {
        bool done = false;
        LevelPhase phase = NewPhase().Name("WaitXSecondsOrPerformActionOnPlayerDeath").SetDuration(seconds);
        return phase.EndCondition(() =>
        {
            if (!done && Player() != null && Player().IsDead())
            {
                done = true;
                onDeath();
            }
            return done || phase.GetProgress() >= 1f;
        });
    }

    public LevelPhase StandardFadeIn(float seconds)
    {
        LevelPhase phase = NewPhase().Name("StandardFadeIn").SetDuration(seconds).OnStart(() =>
        {
            CameraEffectsInterpolator fade = CameraEffectsManager.Instance["FadeToBlack"];
            fade.TimeScale = seconds > 0f ? 1f / seconds : float.MaxValue;
            fade.Play(PlayMode.Reversed);
        });
        phase.realtime = true;
        return phase;
    }

    public LevelPhase FadeInWithoutHotswitch()
    {
        return StandardFadeIn(1f);
    }

    public LevelPhase Timeshift(float value, float duration = 1f)
    {
        return ExecuteFunction(() => TimeControl.GetNewSimplifiedTimeShifter(duration, value)).Name("Timeshift " + value);
    }

    public LevelPhase Interpolator(string effectName)
    {
        return ExecuteFunction(() => CameraEffectsManager.Instance[effectName].Play()).Name("Interpolator " + effectName);
    }

    /// <summary>
    /// The red text punch on the screen.
    /// </summary>
    public LevelPhase Punch()
    {
        return Interpolator("RedTextPunch");
    }

    /// <summary>
    /// The text as a memory dump line: each character's code in hexadecimal, separated by spaces.
    /// </summary>
    public static string HexString(string text)
    {
        return string.Join(" ", Array.ConvertAll(text.ToCharArray(), c => ((int)c).ToString("X2")));
    }

    public LevelPhase StopAndResetInterpolator(string effectName)
    {
        return ExecuteFunction(() =>
        {
            CameraEffectsManager.Instance[effectName].Stop();
            CameraEffectsManager.Instance[effectName].Reset();
        }).Name("StopAndResetInterpolator " + effectName);
    }

    /// <summary>
    /// The player arrives from the server through the hotswitch effect, which runs for the given real time.
    /// </summary>
    public LevelPhase HotswitchIntoServer(string tunnel, bool scramble, float duration, float effectSpeed, bool silent = false)
    {
        LevelPhase phase = NewPhase().Name("HotswitchIntoServer " + tunnel).SetDuration(duration).OnStart(() =>
        {
            CameraEffectsInterpolator hotswitch = CameraEffectsManager.Instance["HotswitchRealtime"];
            hotswitch.TimeScale = effectSpeed;
            hotswitch.Play(PlayMode.Reversed);
        });
        phase.realtime = true;
        return phase;
    }

    public LevelPhase PlayObjectTransformers(GameObject target)
    {
        return ExecuteFunction(() =>
        {
            if (target != null)
            {
                target.SendMessage("Play", null, SendMessageOptions.DontRequireReceiver);
            }
        })
            .Name("PlayObjectTransformers " + Label(target));
    }

    public LevelPhase SpawnEnemy(GameObject group)
    {
        return ExecuteFunction(() => SetActive(group, true)).Name("SpawnEnemy " + Label(group));
    }

    public LevelPhase EnemyCountBelow(int count)
    {
        return NewPhase().Name("EnemyCountBelow " + count).EndCondition(() => EnemyCount(false) < count);
    }

    public LevelPhase EnemyCountBelowWithSpawners(int count)
    {
        return NewPhase().Name("EnemyCountBelowWithSpawners " + count).EndCondition(() => EnemyCount(true) < count);
    }

    /// <summary>
    /// Waits until no enemy is left (spawners included) while the player lives, then the level is won (the player's
    /// state is LevelWin): the next level is unlocked and loaded, unless the timeline scripts its own ending after this
    /// step (customEnding).
    /// </summary>
    public LevelPhase KillemAllEnding(bool customEnding = false)
    {
        LevelPhase phase = NewPhase().Name("KillemAllEnding")
            .EndCondition(() => EnemyCount(true) == 0 && (Player() == null || !Player().IsDead()));
        ExecuteFunction(() =>
        {
            if (Player() != null)
            {
                Player().state = PlayerState.LevelWin;
            }
        }).Name("LevelWin");
        if (customEnding)
        {
            return phase;
        }
        return ImplementedAction(() => flow.LoadNextLevel()).Name("LoadNextLevel");
    }

    public LevelPhase InitEndless()
    {
        return ExecuteFunction(() =>
        {
            EndlessControl endless = FindObjectOfType<EndlessControl>();
            if (endless != null)
            {
                endless.StartEndless();
            }
        }).Name("InitEndless");
    }

    public LevelPhase Activate(GameObject target)
    {
        return ExecuteFunction(() => SetActive(target, true)).Name("Activate " + Label(target));
    }

    public LevelPhase Deactivate(GameObject target)
    {
        return ExecuteFunction(() => SetActive(target, false)).Name("Deactivate " + Label(target));
    }

    public LevelPhase TeleportPlayer(GameObject destination)
    {
        return ExecuteFunction(() =>
        {
            if (destination != null)
            {
                flow.TeleportPlayer(destination.transform);
            }
        }).Name("TeleportPlayer " + Label(destination));
    }

    public LevelPhase MakePlayerLookAt(GameObject target)
    {
        return ExecuteFunction(() =>
        {
            if (target != null)
            {
                flow.MakePlayerLookAt(target.transform);
            }
        }).Name("MakePlayerLookAt " + Label(target));
    }

    public LevelPhase GiveWeaponToPlayer(GameObject weapon)
    {
        return ExecuteFunction(() =>
        {
            if (weapon != null)
            {
                flow.GiveWeaponToPlayer(weapon);
            }
        }).Name("GiveWeaponToPlayer " + Label(weapon));
    }

    public LevelPhase BlockPlayerActions(bool block = true)
    {
        return ExecuteFunction(() => flow.BlockPlayerActions(block)).Name("BlockPlayerActions " + block);
    }

    public LevelPhase BlockPlayerWalking(bool block)
    {
        return ExecuteFunction(() => flow.BlockPlayerWalking(block)).Name("BlockPlayerWalking " + block);
    }

    public LevelPhase BlockPlayerLooking(bool block)
    {
        return ExecuteFunction(() => flow.BlockPlayerLooking(block)).Name("BlockPlayerLooking " + block);
    }

    public LevelPhase SetHotswitchReady(bool ready)
    {
        return ExecuteFunction(() => flow.SetHotswitchReady(ready, 0f)).Name("SetHotswitchReady " + ready);
    }

    public LevelPhase ConsoleCommand(string command)
    {
        return ExecuteFunction(() => SHGame.Instance.ConsoleCommands.Execute(command)).Name("ConsoleCommand " + command);
    }

    /// <summary>
    /// Hands the text to the text manager, which shows its '|'-separated segments one after another, each for
    /// wordDelay seconds; with wait, the phase lasts until the last segment is on screen.
    /// </summary>
    public LevelPhase DisplayText(string text, float wordDelay = 0.5f, bool wait = true)
    {
        LevelPhase phase = NewPhase().Name("DisplayText " + text).OnStart(() => TextManager.DisplayQuick(text, wordDelay));
        phase.realtime = true;
        return phase.EndCondition(() => !wait || TextManager.THIS == null || TextManager.THIS.IsQueueEmpty());
    }

    public LevelPhase DisplayFigletTextAndDontWait(string text, float wordDelay, float pause, bool clear)
    {
        return DisplayText(text, wordDelay, false);
    }

    /// <summary>
    /// The chat before the fight: its '|'-separated lines are shown one after another while the player waits.
    /// </summary>
    public LevelPhase ChatIntro(string text, bool showAnnoyingGreeting = true, int width = 32, bool a = false, bool b = false, bool c = false)
    {
        BlockPlayerActions(true);
        LevelPhase phase = DisplayText(text, 1f).Name("ChatIntro");
        BlockPlayerActions(false);
        return phase;
    }

    /// <summary>
    /// Waits (real time, at most the given seconds) for the player to move.
    /// </summary>
    public LevelPhase ReactToPlayerMovement(float seconds)
    {
        LevelPhase phase = NewPhase().Name("ReactToPlayerMovement").SetDuration(seconds);
        phase.realtime = true;
        return phase.EndCondition(() => phase.GetProgress() >= 1f || (Player() != null && Player().HasPlayerMoved()));
    }

    /// <summary>
    /// Waits until the player has stood still for the given real-time seconds.
    /// </summary>
    public LevelPhase ReactToPlayerNotMovement(float seconds)
    {
        float still = 0f;
        LevelPhase phase = NewPhase().Name("ReactToPlayerNotMovement").OnStart(() => still = 0f);
        phase.realtime = true;
        return phase.EndCondition(() =>
        {
            still = Player() != null && Player().HasPlayerMoved() ? 0f : still + Time.unscaledDeltaTime;
            return still >= seconds;
        });
    }

    /// <summary>
    /// The player is held in place for the given real-time seconds (and released after, if asked).
    /// </summary>
    public LevelPhase StayAWhileAndListen(float seconds, bool releaseAfter)
    {
        LevelPhase phase = NewPhase().Name("StayAWhileAndListen").SetDuration(seconds)
            .OnStart(() => flow.BlockPlayerWalking(true))
            .OnEnd(() =>
            {
                if (releaseAfter)
                {
                    flow.BlockPlayerWalking(false);
                }
            });
        phase.realtime = true;
        return phase;
    }

    public LevelPhase DisconnectPrompter(string text)
    {
        return DisplayText(text, 1f).Name("DisconnectPrompter");
    }

    public LevelPhase RequestTutorialMessage(string message, string knowledge, float delay, float minimumDisplayTime)
    {
        return ExecuteFunction(() => TutorialManager.CURRENT.RequestTutorialMessage(message, knowledge, delay, minimumDisplayTime))
            .Name("RequestTutorialMessage " + message);
    }

    public LevelPhase RunSHApp(SHGUIview app, bool wait, bool hideBackground = false)
    {
        LevelPhase phase = ExecuteFunction(() => SHGUI.Instance.AddViewOnTop(app)).Name("RunSHApp " + app.GetType().Name);
        if (wait)
        {
            phase.EndCondition(() => phase.started && (app.remove || !SHGUI.Instance.views.Contains(app)));
        }
        return phase;
    }

    public LevelPhase RunSHApp(string appName, bool wait, bool hideBackground = false)
    {
        SHGUIview app = null;
        LevelPhase phase = NewPhase().Name("RunSHApp " + appName).OnStart(() => app = SHGUI.Instance.LaunchAppByName(appName));
        if (wait)
        {
            phase.EndCondition(() => app == null || app.remove || !SHGUI.Instance.views.Contains(app));
        }
        return phase;
    }

    /// <summary>
    /// A memory dump on the terminal: the dump line repeated the given number of times (in hexadecimal when hex), then
    /// the text; the view closes when all is printed, and with wait the phase lasts until then.
    /// </summary>
    public LevelPhase MemoryDump(int lines, bool hex, string text, string dump, bool wait)
    {
        APPscrollconsole console = new APPscrollconsole();
        for (int i = 0; i < lines; i++)
        {
            console.AddTextToQueue(hex ? HexString(dump) : dump, 0.01f, 'w');
        }
        console.AddTextToQueue(text, 0.5f, 'w');
        console.AddWait(1f);
        console.AddAction(() => console.Kill());
        return RunSHApp(console, wait).Name("MemoryDump " + text);
    }

    /// <summary>
    /// Loads the screenshots of the Resources folder for a montage shown over the game view; the first is the current
    /// one.
    /// </summary>
    public LevelPhase PrepareScreenshots(string resFolder)
    {
        return ExecuteFunction(() =>
        {
            screenshots = Resources.LoadAll<Texture2D>(resFolder);
            screenshotIndex = 0;
            if (screenshotImage == null)
            {
                screenshotImage = new GameObject("Screenshot").AddComponent<RawImage>();
                screenshotImage.gameObject.SetActive(false);
            }
        }).Name("PrepareScreenshots " + resFolder);
    }

    /// <summary>
    /// The screenshot is taken off the screen: the game view shows again, with the caption (the text shown before is
    /// cleared first when clear).
    /// </summary>
    public LevelPhase ShowGameView(string caption, bool clear)
    {
        return ExecuteFunction(() =>
        {
            ShowCaption(caption, clear);
            screenshotImage.gameObject.SetActive(false);
        }).Name("ShowGameView");
    }

    /// <summary>
    /// The current screenshot over the game view, with the caption, for the given real time (a negative time goes on
    /// at once).
    /// </summary>
    public LevelPhase ShowCurrentScreenshot(string caption, bool clear, float delay = 0.1f)
    {
        LevelPhase phase = NewPhase().Name("ShowScreenshot " + caption).SetDuration(delay).OnStart(() =>
        {
            ShowCaption(caption, clear);
            screenshotImage.texture = screenshots.Length > 0 ? screenshots[Mathf.Min(screenshotIndex, screenshots.Length - 1)] : null;
            screenshotImage.gameObject.SetActive(true);
        });
        phase.realtime = true;
        return phase;
    }

    public LevelPhase ShowNextScreenshot(string caption, bool clear)
    {
        LevelPhase phase = NewPhase().OnStart(() => screenshotIndex++).EndInstantly();
        ShowCurrentScreenshot(caption, clear);
        return phase;
    }

    public LevelPhase SwitchMonitorScreen(MonitorScreenDistributorSwitcher switcher, string distributorName)
    {
        return ExecuteFunction(() => switcher.SwitchDistributor(distributorName)).Name("SwitchMonitorScreen " + distributorName);
    }

    public LevelPhase IntroTextSegway(string text)
    {
        return ImplementedAction(() => flow.IntroTextSegway(text)).Name("IntroTextSegway");
    }

    /// <summary>
    /// The in-between place a VR level starts in: its objects and the activator item (with the label beside it, if
    /// any) are shown while the level itself is hidden (its loading progress is 0).
    /// </summary>
    public LevelPhase PrepareZwischenplatz(GameObject zwischenplatzObjects, GunPickup activator, string label = null)
    {
        return ExecuteFunction(() =>
        {
            zwischenplatzActivator = activator;
            SetActive(zwischenplatzObjects, true);
            if (activator != null)
            {
                activator.gameObject.SetActive(true);
                if (label != null)
                {
                    SpawnVRTextInWorld(label, activator.transform);
                }
            }
            if (GlobalVRShaderValueControl.Instance != null)
            {
                GlobalVRShaderValueControl.Instance.GlobalVRLoadingProgress = 0f;
            }
        }).Name("PrepareZwischenplatz " + Label(zwischenplatzObjects));
    }

    /// <summary>
    /// Waits until the player takes the in-between place's activator item.
    /// </summary>
    public LevelPhase WaitForZwischenplatzActivation()
    {
        return NewPhase().Name("WaitForZwischenplatzActivation")
            .EndCondition(() => zwischenplatzActivator != null && zwischenplatzActivator.IsPickedUp);
    }

    /// <summary>
    /// The level appears around the player's head (its loading progress goes to 1); the effect plays the camera's
    /// "ExitZwischenplatz" effect, the counterpart of "EnterZwischenplatz".
    /// </summary>
    public LevelPhase ExitZwischenplatz(bool effect)
    {
        return ExecuteFunction(() =>
        {
            if (GlobalVRShaderValueControl.Instance != null)
            {
                if (VrTrackingSystem.Avatar != null)
                {
                    GlobalVRShaderValueControl.Instance.GlobalVRLoadingEpicentrum = VrTrackingSystem.Avatar.Head.position;
                }
                GlobalVRShaderValueControl.Instance.GlobalVRLoadingProgress = 1f;
            }
            if (effect)
            {
                CameraEffectsManager.Instance["ExitZwischenplatz"].Play();
            }
        }).Name("ExitZwischenplatz");
    }

    /// <summary>
    /// The level starts once the in-between place's item is taken.
    /// </summary>
    public LevelPhase PrepareZwischenplatzAndWaitForActivation(GameObject zwischenplatzObjects, GunPickup activator, string label = null)
    {
        PrepareZwischenplatz(zwischenplatzObjects, activator, label);
        WaitForZwischenplatzActivation();
        return ExitZwischenplatz(true);
    }

    /// <summary>
    /// In the in-between place, a pyramid that takes the player back to the hacker room when it is shattered.
    /// </summary>
    public LevelPhase CreateReturnPyramid(GameObject zwischenplatzObjects)
    {
        return ExecuteFunction(() =>
        {
            if (zwischenplatzObjects == null)
            {
                return;
            }
            LevelSelect selector = new GameObject("ReturnPyramid").AddComponent<LevelSelect>();
            selector.transform.SetParent(zwischenplatzObjects.transform, false);
            selector.LevelName = "HackerRoomVR";
            GameObject pyramid = new GameObject("Pyramid");
            pyramid.transform.SetParent(selector.transform, false);
            pyramid.AddComponent<BoxCollider>();
            pyramid.AddComponent<ThrowableItem>();
            selector.Initialize();
        }).Name("CreateReturnPyramid");
    }

    /// <summary>
    /// Waits for the pickup to be taken (or gone), then loads the VR level; without a pickup it loads at once.
    /// </summary>
    public LevelPhase LoadLevelVR(string levelName, GunPickup trigger)
    {
        return NewPhase().Name("LoadLevelVR " + levelName)
            .EndCondition(() => trigger == null || trigger.IsPickedUp)
            .OnEnd(() => MonoBehaviourSingleton<LevelSetupVR>.Instance.LoadLevelInternal(levelName));
    }

    public LevelPhase JumpToCfiszenplac(string levelName)
    {
        return LoadLevelVR(levelName, null).Name("JumpToCfiszenplac " + levelName);
    }

    /// <summary>
    /// Shows the words of a text group, its children in order (each child's name is its word, at the child's place),
    /// one after another.
    /// </summary>
    public void RunTextGroup(GameObject group)
    {
        if (group == null)
        {
            return;
        }
        group.SetActive(true);
        MindControlSequence sequence = MonoBehaviourSingleton<MindController>.Instance.Sequence();
        foreach (Transform word in group.transform)
        {
            sequence.AddWord(word.name, MindControlWord.BaseDuration).SetPointAndNormal(word.position, Vector3.zero);
        }
    }

    public LevelPhase DisplayTextGroup(GameObject group)
    {
        return ExecuteFunction(() => RunTextGroup(group)).Name("DisplayTextGroup " + Label(group));
    }

    /// <summary>
    /// The look-at marker grows to full size; once the player's head looks at it, the player is teleported to the
    /// destination and the given enemies come in. The last flag is taken as the callers give it; what it changed
    /// can't be worked out from them, so it changes nothing here.
    /// </summary>
    public LevelPhase WaitUntilPlayerLooksAtObjectAndTeleport(GameObject lookAt, GameObject destination, GameObject enemies = null, bool flag = true)
    {
        return NewPhase().Name("WaitUntilPlayerLooksAtObjectAndTeleport " + Label(lookAt))
            .OnStart(() =>
            {
                if (lookAt != null)
                {
                    lookAt.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetUpdate(true);
                }
            })
            .EndCondition(() => lookAt != null && VrTrackingSystem.Avatar != null && IsLookedAt(VrTrackingSystem.Avatar.Head, lookAt.transform))
            .OnEnd(() =>
            {
                if (destination != null)
                {
                    Transform player = VrTrackingSystem.Avatar.transform;
                    player.position = destination.transform.position;
                    player.rotation = Quaternion.Euler(0f, destination.transform.eulerAngles.y, 0f);
                }
                SetActive(enemies, true);
            });
    }

    /// <summary>
    /// Waits until a hand of the player comes within the distance of the target, or at most the given real time.
    /// </summary>
    public LevelPhase WaitTillPlayerHandIsNearOrEnoughTimePassed(GameObject target, float distance, float seconds = 5f)
    {
        LevelPhase phase = NewPhase().Name("WaitTillPlayerHandIsNearOrEnoughTimePassed " + Label(target)).SetDuration(seconds);
        phase.realtime = true;
        return phase.EndCondition(() => phase.GetProgress() >= 1f || (target != null && VrTrackingSystem.Avatar != null
            && (IsNear(VrTrackingSystem.Avatar.LeftController, target, distance) || IsNear(VrTrackingSystem.Avatar.RightController, target, distance))));
    }

    private static bool IsNear(VrHandController hand, GameObject target, float distance)
    {
        return hand != null && Vector3.Distance(hand.transform.position, target.transform.position) <= distance;
    }

    public LevelPhase StopSpeedrunChallenge()
    {
        return ExecuteFunction(() =>
        {
            if (ChallengeManager.InChallenge && ChallengeManager.Instance.GetCurrent() is SpeedrunChallenge)
            {
                ChallengeManager.Instance.GetCurrent().Stop();
            }
        }).Name("StopSpeedrunChallenge");
    }

    public LevelPhase TurnMindWaveOn()
    {
        return ExecuteFunction(() => MindDeathWaveSystem.SetActive(true)).Name("TurnMindWaveOn");
    }

    /// <summary>
    /// A text in the world under the parent (shown while the parent is); its object is named after the text.
    /// </summary>
    public GameObject SpawnVRTextInWorld(string text, Transform parent)
    {
        GameObject textObject = new GameObject(text);
        if (parent != null)
        {
            textObject.transform.SetParent(parent, false);
        }
        return textObject;
    }

    private Texture2D[] screenshots;
    private int screenshotIndex;
    private RawImage screenshotImage;

    private static void ShowCaption(string caption, bool clear)
    {
        if (clear)
        {
            TextManager.THIS.Clear();
        }
        if (caption.Length > 0)
        {
            TextManager.DisplayQuick(caption, 1f);
        }
    }

    private GunPickup zwischenplatzActivator;

    private const float LookAtAngle = 10f;

    private static bool IsLookedAt(Transform head, Transform target)
    {
        return Vector3.Angle(head.forward, target.position - head.position) <= LookAtAngle;
    }

    protected int EnemyCount(bool withSpawners)
    {
        if (BriraroAiManager.CURRENT == null)
        {
            return 0;
        }
        return withSpawners ? BriraroAiManager.CURRENT.GetEnemyCountWithSpawners() : BriraroAiManager.CURRENT.GetCurrentEnemyCount();
    }

    /// <summary>
    /// Scene objects the level's inspector would wire may be missing here: steps on a missing object do nothing.
    /// </summary>
    private static void SetActive(GameObject target, bool active)
    {
        if (target != null)
        {
            target.SetActive(active);
        }
    }

    private static string Label(GameObject target)
    {
        return target != null ? target.name : "(none)";
    }

    private static PlayerActionsBase Player()
    {
        return MonoBehaviourSingleton<PlayerActionsBase>.Instance;
    }
}
