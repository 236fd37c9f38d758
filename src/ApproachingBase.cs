/*
 * Provides the building blocks for scripted interlude scenes. A subclass first calls InitTimeline
 * (or InitPyramidApproaching), which creates the timeline; each Add, Start or End method then
 * appends phases that the timeline runs in order. Phase callbacks and end conditions run later,
 * not at queue time. The voices helpers copy lastVoices and the positioning counters into locals
 * when queued. The speak-lab and multichat helpers read their field when the phase runs.
 * AddNextLevelPhase closes a scene by launching the hotswitch app and then the next level.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Utilities;
using InControl;
using Utilities.CameraEffects;
using UnityEngine;

public class ApproachingBase : ConsoleScriptBase
{
	/// <summary>
	/// InitPyramidApproaching first creates one player to record frames, then replaces it with a
	/// looping player of those frames.
	/// </summary>
	protected APPplayrecordedtext tease;

	protected List<TextFrame> recordedFrames;

	/// <summary>
	/// Null until InitTimeline or InitPyramidApproaching runs, so every helper that queues phases
	/// must be called after one of them.
	/// </summary>
	protected SHGUIanimationtimeline timeline;

	/// <summary>
	/// Set only by InitTimeline. It is the popup canvas for the fast-forwarders and the parent of
	/// AddConsole's views.
	/// </summary>
	protected SHGUIscrambrect scrambBackground;

	protected APPmultichat lastMultiChat;

	/// <summary>
	/// Next slot for AddChatToVoicesSimplePositioning. StartVoicesSequence resets it to 10, and
	/// each call advances it by 1.
	/// </summary>
	private int simpleVoicesPosition = 10;

	/// <summary>
	/// Scroll center for simple positioning. It is reset to 10 and grows by 0.5 per chat.
	/// </summary>
	private float simpleVoicesCenter = 10f;

	private APPvoices lastVoices;

	protected APPspeaklab lastSpeakLab;

	private void Awake()
	{
		// Both cameras are turned off only when a camera manager exists.
		if (CameraManager.Instance != null)
		{
			CameraManager.Instance.UICamera.enabled = false;
			CameraManager.Instance.StandardCamera.enabled = false;
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Builds the centered chat at once and returns it, so the caller can adjust it before the
	/// phase runs. The phase ends when the chat finishes or starts fading out, and then kills it. A
	/// second phase holds for endingDelay.
	/// </summary>
	public SHGUIchatpositioner AddTalkingToMachinePhase(string content, bool interactive = true, int width = 22, float endingDelay = 0.5f)
	{
		SHGUIchatpositioner chat = GetCenteredChatWindow(content, interactive, width);
		chat.AddSubView(new SHGUIfastforwarder().SetViewToFastForward(chat).SetCanvasForPopups(scrambBackground).SetStandardSkipPopups());
		timeline.NewPhase().OnStart(delegate
		{
			timeline.AddSubView(chat);
		}).OnEnd(delegate
		{
			chat.Kill();
		})
			.EndCondition(() => chat.chat.finished || chat.fadingOut);
		timeline.NewPhase().EndAfter(endingDelay);
		return chat;
	}

	public void AddTalkingToMachinePhaseInstant(string content, char color = 'w', char framecolor = 'w', float delay = 2f, bool blinking = false)
	{
		// With blinking on, the box is wrapped in a blink view with a 0.2 interval.
		SHGUIview view = ((!blinking) ? new SHGUIview() : new SHGUIblinkview(0.2f));
		// The box is content.Length + 3 wide and 2 high. The text sits at column 2, row 1.
		view.AddSubView(new SHGUIrect(0, 0, content.Length + 3, 2));
		view.AddSubView(new SHGUIframe(0, 0, content.Length + 3, 2, framecolor));
		view.AddSubView(new SHGUItext(content, 2, 1, color));
		view.AddSubView(new SHGUIfastforwarder().SetViewToFastForward(view).SetCanvasForPopups(scrambBackground).SetStandardSkipPopups());
		// Integer division. For a 10-character content, x = centerX - 5 - 3.
		view.x = SHGUI.Instance.GetCenterX(string.Empty) - content.Length / 2 - 3;
		view.y = SHGUI.Instance.GetCenterY() - 1;
		timeline.NewPhase().OnStart(delegate
		{
			timeline.AddSubView(view);
		}).OnEnd(delegate
		{
			view.Kill();
		}).EndAfter(delay);
	}

	/// <summary>
	/// The multichat is created only when this phase starts, so lastMultiChat changes at run time,
	/// not when this method is called.
	/// </summary>
	public void StartMultiChatSequence()
	{
		timeline.NewPhase().OnStart(delegate
		{
			lastMultiChat = new APPmultichat();
			timeline.AddSubView(lastMultiChat);
		}).EndInstantly();
	}

	/// <summary>
	/// The window is built now but added in the phase, via GetLastMultichat, to whichever multichat
	/// is current at that moment. The phase ends when the window finishes or fades out.
	/// </summary>
	public void AddChatToMultiChat(string chatContent, bool interactive, int listPosition = -1, int width = 22)
	{
		SHGUIguruchatwindow chatElement = GetChatWindow(chatContent, interactive, width);
		timeline.NewPhase().OnStart(delegate
		{
			APPmultichat lastMultichat = GetLastMultichat();
			lastMultichat.AddChatElement(chatElement, listPosition);
		}).EndCondition(() => chatElement.finished || chatElement.fadingOut);
	}

	public APPmultichat GetLastMultichat()
	{
		return lastMultiChat;
	}

	public void EndMultiChatSequence()
	{
		timeline.NewPhase().OnStart(delegate
		{
			GetLastMultichat().Kill();
		}).EndInstantly();
	}

	/// <summary>
	/// Created immediately rather than in a phase, so the later voices calls can capture this
	/// instance while queuing. The positioning counters are reset here.
	/// </summary>
	public void StartVoicesSequence()
	{
		lastVoices = new APPvoices();
		APPvoices voices = lastVoices;
		simpleVoicesPosition = 10;
		simpleVoicesCenter = 10f;
		timeline.NewPhase().OnStart(delegate
		{
			timeline.AddSubView(voices);
		}).EndInstantly();
	}

	public void AddScrollInstructionToVoices(float scrollPosition, bool instant = false)
	{
		APPvoices voices = lastVoices;
		timeline.NewPhase().OnStart(delegate
		{
			voices.ScrollToPosition(scrollPosition, instant);
		}).EndInstantly();
	}

	public void AddChatToVoices(string chatContent, bool interactive, int position = -1, float delay = -1f)
	{
		APPvoices voices = lastVoices;
		SHGUIanimationphase phase = timeline.NewPhase().OnStart(delegate
		{
			voices.DisplayContentAtPosition(chatContent, interactive, position);
		});
		// A positive delay ends the phase after a fixed time. Zero or the default -1 waits for the
		// voices to finish.
		if (delay > 0f)
		{
			phase.EndAfter(delay);
		}
		else
		{
			phase.EndCondition(() => voices.IsFinished());
		}
	}

	public void ResetVoicesSimplePositioning()
	{
		APPvoices voices = lastVoices;
		// Copied at queue time, so the scroll uses the center as it stood when this was called.
		float center = simpleVoicesCenter;
		timeline.NewPhase().OnStart(delegate
		{
			voices.ScrollToPosition(center, instant: true);
		});
	}

	/// <summary>
	/// Uses the current slot and center, then advances them while queuing. After
	/// StartVoicesSequence the first call uses slot 10 and center 10, the next uses slot 11 and
	/// center 10.5. It returns the slot used, for WaitForVoicesPositionToEnd. A writingSpeed of -1
	/// keeps the chat's own speed.
	/// </summary>
	public int AddChatToVoicesSimplePositioning(string chatContent, bool interactive, float delay = -1f, int writingSpeed = -1)
	{
		APPvoices voices = lastVoices;
		float center = simpleVoicesCenter;
		int position = simpleVoicesPosition;
		SHGUIanimationphase phase = timeline.NewPhase().OnStart(delegate
		{
			voices.ScrollToPosition(center);
			SHGUIchatpositioner positioner = voices.DisplayContentAtPosition(chatContent, interactive, position);
			if (positioner != null && writingSpeed != -1)
			{
				positioner.chat.textElement.writingSpeed = writingSpeed;
			}
		});
		simpleVoicesPosition++;
		simpleVoicesCenter += 0.5f;
		if (delay > 0f)
		{
			phase.EndAfter(delay);
		}
		else
		{
			phase.EndCondition(() => voices.IsFinished());
		}
		return position;
	}

	public void WaitForVoicesToEnd()
	{
		APPvoices voices = lastVoices;
		timeline.NewPhase().EndCondition(() => voices.IsFinished());
	}

	public void WaitForVoicesPositionToEnd(int position)
	{
		APPvoices voices = lastVoices;
		timeline.NewPhase().EndCondition(() => voices.IsPositionFinished(position));
	}

	public void EndVoicesSequence()
	{
		APPvoices voices = lastVoices;
		timeline.NewPhase().OnStart(delegate
		{
			voices.Kill();
		}).EndInstantly();
	}

	/// <summary>
	/// Positioned one column left of the screen's center X, at center Y. Instructions are shown
	/// only for interactive chats.
	/// </summary>
	public SHGUIchatpositioner GetCenteredChatWindow(string chatContent, bool interactive, int width = 22)
	{
		SHGUIchatpositioner positioner = new SHGUIchatpositioner(SHGUIchatposition.Center);
		positioner.x = SHGUI.Instance.GetCenterX(string.Empty) - 1;
		positioner.y = SHGUI.Instance.GetCenterY();
		SHGUIguruchatwindow chatWindow = new SHGUIguruchatwindow();
		chatWindow.SetAlign(SHAlign.Center);
		if (interactive)
		{
			chatWindow.SetInteractive();
		}
		chatWindow.SetWidth(width);
		chatWindow.SetContent(chatContent);
		chatWindow.SetLabel(string.Empty);
		chatWindow.showInstructions = interactive;
		positioner.AddChat(chatWindow);
		return positioner;
	}

	/// <summary>
	/// Set up the same way as the centered window, but left at 0,0 with no positioner, for
	/// placement inside a multichat.
	/// </summary>
	public SHGUIguruchatwindow GetChatWindow(string chatContent, bool interactive, int width = 22)
	{
		SHGUIguruchatwindow chatWindow = new SHGUIguruchatwindow();
		chatWindow.SetAlign(SHAlign.Center);
		if (interactive)
		{
			chatWindow.SetInteractive();
		}
		chatWindow.SetWidth(width);
		chatWindow.SetContent(chatContent);
		chatWindow.SetLabel(string.Empty);
		chatWindow.showInstructions = interactive;
		chatWindow.x = 0;
		chatWindow.y = 0;
		return chatWindow;
	}

	/// <summary>
	/// Creates the timeline on top of the GUI with quitting and skipping off. It then queues the
	/// full-screen scrambled background as the first phase and the camera fade-in as the second.
	/// </summary>
	public void InitTimeline()
	{
		CameraEffectsManager.Instance["BlackMenuIn"].Play();
		timeline = new SHGUIanimationtimeline();
		SHGUI.Instance.AddViewOnTop(timeline);
		timeline.allowQuitting = false;
		timeline.allowSkipping = false;
		scrambBackground = new SHGUIscrambrect(0, 0, SHGUI.Instance.resolutionX, SHGUI.Instance.resolutionY);
		timeline.NewPhase().OnStart(delegate
		{
			scrambBackground.PunchIn();
			timeline.AddSubViewBottom(scrambBackground);
		}).EndInstantly();
		StandardApproachingFadeIn();
	}

	public void AddWait(float wait)
	{
		// The view carries only a fast-forwarder, which stays attached while the wait runs.
		SHGUIview view = new SHGUIview();
		view.AddSubView(new SHGUIfastforwarder().SetViewToFastForward(view).SetCanvasForPopups(scrambBackground).SetStandardSkipPopups());
		timeline.NewPhase().OnStart(delegate
		{
			timeline.AddSubView(view);
		}).OnEnd(delegate
		{
			view.Kill();
		}).EndAfter(wait);
	}

	public APPscrollconsole AddConsole()
	{
		APPscrollconsole console = new APPscrollconsole();
		// Centers a 30×10 box on a 64×24 grid: X = (64 - 30) / 2 = 17, Y = (24 - 10) / 2 = 7.
		int W = 30;
		int H = 10;
		int X = (64 - W) / 2;
		int Y = (24 - H) / 2;
		SHGUIview back = new SHGUIrect(X, Y, X + W, Y + H);
		timeline.NewPhase().OnStart(delegate
		{
			console.maxlines = 10;
			console.killBelowThisY = 0;
			console.x = X;
			console.y = Y;
			console.maxlines = H;
			console.AddSubView(new SHGUIframe(-1, -1, W, H));
			console.AddSubView(new SHGUItext("any key to fast forward", 28, 10, 'z', instantFastForward: false).GoFromRight());
			scrambBackground.AddSubView(back);
			scrambBackground.AddSubView(console);
			// The console is not killed on an empty queue. The phase ends when isEmptyAndFinished
			// is true, and OnEnd then kills the console and the backing rect.
			console.killOnEmptyQueue = false;
			console.resetInputAxes = false;
		}).OnUpdate(delegate
		{
			// Fast-forwards while the right bumper, the right trigger past half, Action1 or the
			// left mouse button is held, and sets the background's moveDelay to -1.
			if (InputManager.ActiveDevice.RightBumper.IsPressed || (float)InputManager.ActiveDevice.RightTrigger > 0.5f || InputManager.ActiveDevice.Action1.IsPressed || Input.GetMouseButton(0))
			{
				if (console != null)
				{
					console.FastForward();
					scrambBackground.moveDelay = -1f;
				}
			}
		})
			.OnEnd(delegate
			{
				console.Kill();
				if (back != null)
				{
					back.Kill();
				}
			})
			.EndCondition(() => console.isEmptyAndFinished);
		return console;
	}

	public void AddNextLevelPhase()
	{
		// Starts the hotswitch fill. Half a second later it turns the background on, stores
		// "TerminalIn" as menuStartInterpolator, and launches the next level. The phase itself
		// lasts 1.5 s.
		timeline.NewPhase().OnStart(delegate
		{
			scrambBackground.moveDelay = 0.016f;
			TextManager.THIS.Clear();
			AppHotswitch appHotswitch = SHGUI.Instance.LaunchAppByName("AppHotswitch") as AppHotswitch;
			appHotswitch.IsFilling = true;
			appHotswitch.SetFillWithTransparency(value: false);
			appHotswitch.dontDrawViewsBelow = false;
			appHotswitch.PlayScrambleOutSound();
			DelayedInvokeMarshal.Instance.Enqueue(delegate
			{
				SHGUI.Instance.TurnBackgroundOn();
				TextManager.THIS.Clear();
				SaveManager.Instance.SetValue("menuStartInterpolator", "TerminalIn");
				SHGUI.Instance.LaunchLevelViaApp(LevelSetup.GetNextLevelInfo());
			}, 0.5f);
		}).EndAfter(1.5f);
	}

	public void EndApproachingConsole(APPscrollconsole console)
	{
	}

	/// <summary>
	/// Builds its own timeline without InitTimeline, using a local background, so scrambBackground
	/// is not set here. It records frames from the localized text at a 12 s duration, then plays
	/// them looping at 10 s. After that come the phrase for 4 s and the same next-level transition.
	/// The overlay hotswitch is added immediately, outside any phase.
	/// </summary>
	public void InitPyramidApproaching(string phrase = "APPROACHING")
	{
		CameraEffectsManager.Instance["BlackMenuIn"].Play();
		tease = new APPplayrecordedtext(LocalizationAccessHelperExtensions.T("ApproachingBase.01.TUNNELSPIPIRAMIDATEASE"));
		tease.Duration = 12f;
		recordedFrames = tease.GetRecordedFrames();
		timeline = new SHGUIanimationtimeline();
		SHGUI.Instance.AddViewOnTop(timeline);
		SHGUIscrambrect scrambleBackground = null;
		timeline.NewPhase().OnStart(delegate
		{
			scrambleBackground = new SHGUIscrambrect(0, 0, SHGUI.Instance.resolutionX, SHGUI.Instance.resolutionY);
			scrambleBackground.PunchIn();
			timeline.AddSubViewBottom(scrambleBackground);
			tease = new APPplayrecordedtext(recordedFrames);
			tease.Duration = 10f;
			tease.IgnoreWhite = true;
			tease.overrideFadeInSpeed = 0.5f;
			tease.overrideFadeOutSpeed = 0.5f;
			tease.loop = true;
			timeline.AddSubView(tease);
		}).EndAfter(1f);
		AddTextPhaseLow(4f, phrase);
		timeline.NewPhase().OnStart(delegate
		{
			TextManager.THIS.Clear();
			AppHotswitch appHotswitch = SHGUI.Instance.LaunchAppByName("AppHotswitch") as AppHotswitch;
			appHotswitch.IsFilling = true;
			appHotswitch.SetFillWithTransparency(value: false);
			appHotswitch.dontDrawViewsBelow = false;
			appHotswitch.PlayScrambleOutSound();
			DelayedInvokeMarshal.Instance.Enqueue(delegate
			{
				SHGUI.Instance.TurnBackgroundOn();
				TextManager.THIS.Clear();
				SaveManager.Instance.SetValue("menuStartInterpolator", "TerminalIn");
				SHGUI.Instance.LaunchLevelViaApp(LevelSetup.GetNextLevelInfo());
			}, 0.5f);
		}).EndAfter(1.5f);
		AppHotswitch overlayHotswitch = new AppHotswitch();
		overlayHotswitch.IsFilling = false;
		overlayHotswitch.SetFillWithTransparency(value: false);
		overlayHotswitch.dontDrawViewsBelow = false;
		overlayHotswitch.PlayScrambleOutSound();
		SHGUI.Instance.AddViewOnTop(overlayHotswitch);
	}

	private void AddTextPhase(float time, string content, bool clickthrough = false)
	{
		SHGUIview view = new SHGUIview();
		// Centers the text horizontally by half its length, one row above the middle.
		view.x = SHGUI.Instance.resolutionX / 2 - content.Length / 2;
		view.y = SHGUI.Instance.resolutionY / 2 - 1;
		view.AddSubView(new SHGUItext(content));
		timeline.NewPhase().OnStart(delegate
		{
			timeline.AddSubView(view);
		}).OnEnd(delegate
		{
			view.Kill();
		}).EndAfter(time);
	}

	private void AddTextPhaseLow(float time, string content, bool clickthrough = false)
	{
		SHGUIview view = new SHGUIview();
		// One column right of centered and two rows below center Y. The glow lasts as long as the
		// phase.
		view.x = SHGUI.Instance.resolutionX / 2 - content.Length / 2 + 1;
		view.y = SHGUI.Instance.GetCenterY() + 2;
		view.AddSubView(new SHGUIglowtext(content, 0, 0, 'w', time).SetDrawOnlyOnBlack());
		timeline.NewPhase().OnStart(delegate
		{
			timeline.AddSubView(view);
		}).OnEnd(delegate
		{
			view.Kill();
		}).EndAfter(time);
	}

	public void InitSpeakLab(float delay = 1f)
	{
		// The lab is added to the timeline directly, not in a phase, so it is present from the
		// start. The following phase only waits for delay.
		lastSpeakLab = new APPspeaklab();
		timeline.AddSubView(lastSpeakLab);
		timeline.NewPhase().EndAfter(delay);
	}

	public void AddPrompterToSpeakLab(string content)
	{
		// lastSpeakLab is read when the phase runs. The phase ends when the lab reports its last
		// view complete.
		timeline.NewPhase().OnStart(delegate
		{
			lastSpeakLab.AddPrompter(content);
		}).EndCondition(() => lastSpeakLab.IsLastViewComplete());
	}

	public void AddChatToSpeakLab(string content, bool interactive)
	{
		timeline.NewPhase().OnStart(delegate
		{
			lastSpeakLab.AddChat(content, interactive);
		}).EndCondition(() => lastSpeakLab.IsLastViewComplete());
	}

	public void AddChoiceToSpeakLab(Action onYes, Action onNo)
	{
		timeline.NewPhase().OnStart(delegate
		{
			// The two callbacks are handed to the spoiler choice view. The phase waits until the
			// lab reports that view complete.
			lastSpeakLab.AddSpoilerChoice().SetOnYes(onYes).SetOnNo(onNo);
		}).EndCondition(() => lastSpeakLab.IsLastViewComplete());
	}

	public void AddClearToSpeakLab(float openingSpeedAfterwards = 16f)
	{
		timeline.NewPhase().OnStart(delegate
		{
			lastSpeakLab.ClearViews(openingSpeedAfterwards);
		}).EndCondition(() => lastSpeakLab.IsLastViewComplete());
	}

	public void EndSpeakLab()
	{
		// Unlike AddClearToSpeakLab, this waits a fixed 1 s instead of for the lab to report
		// completion.
		timeline.NewPhase().OnStart(delegate
		{
			lastSpeakLab.ClearViews(16f);
		}).EndAfter(1f);
	}

	public void StandardApproachingFadeIn()
	{
		timeline.NewPhase().OnStart(delegate
		{
			// The fade-in is skipped when no camera manager exists.
			if (CameraManager.Instance != null)
			{
				CameraManager.Instance.FadeIn();
			}
		}).EndInstantly();
	}
}
