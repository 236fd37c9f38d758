/*
 * Two level timelines for a cyber-space cage sequence, each built in Start as a chain of steps.
 * The first runs an ASCII intro and an auto-walk into a cage that closes around the player with
 * sounds and screen punches. It then shows two timed prompts, runs a shaping app and then a roar
 * app, and unblocks the player to walk to an app trigger. Its helper methods build SHGUI views for
 * a memory-restore scroll and two brain-reveal animations, each revealed by shrinking a cover
 * drawn over the ASCII art. The second class starts the player inside the cage, opens the door
 * after a timed series of messages and loads the next level when the player reaches the ending
 * trigger. Locals in Start are set in one step's delegate and read in a later one, so the order of
 * the steps matters.
 */
using Assets.Scripts.Utilities;
using System.Collections.Generic;
using UnityEngine;
using Utilities.CameraEffects;

public class piCyberSpace1_EFlowControlVariant_0 : LevelTimeline
{
	public Transform AutoWalkTarget;

	public GameObject EndingVariant;

	public GameObject EndingWallToBeRemoved;

	public GameObject AppTrigger;

	public GameObject EndingPillars;

	public GameObject VoicesTextTrigger;

	public GameObject DisableDOFTrigger;

	public GameObject RestoringMemoryTrigger;

	public GameObject ShowBrainTrigger;

	public GameObject DogCageTrigger;

	public GameObject DogCage;

	public GameObject DogExit;

	public GameObject FloorUnderDogCage;

	public GameObject DogCageBack;

	public AudioSource CageBGSound;

	public AudioSource NearCageBGSound;

	public List<SHGUIchatpositioner> textVoices = new List<SHGUIchatpositioner>();

	/// <summary>
	/// Start only adds steps; waits and trigger checks cannot block a plain void Start, so each
	/// delegate runs later in the order added.
	/// </summary>
	private void Start()
	{
		// Written straight away when Start runs, before Init, not as a queued step.
		SaveManager.Instance.SetValue("hotswitchReady", true);
		this.Init();
		// The floor under the cage stays hidden for this variant, and the pillars stay hidden
		// until the roar app has run.
		this.Deactivate(this.FloorUnderDogCage);
		this.Deactivate(this.EndingPillars);
		this.WaitForLevelLoad();
		this.FadeInWithoutHotswitch();
		this.ExecuteFunction(delegate
		{
			// The same two crosshair calls run again after the intro step.
			Crosshair2D.Instance.DisableHard();
			Crosshair2D.Instance.SetEnabled(false);
		}, false);
		base.ImplementedAction(() => this.cyberflow.CyberIntro("ReturnThroughCipherSpace"));
		this.ExecuteFunction(delegate
		{
			Pause.Instance.MenuAllowed = false;
			PlayerActionsBase.Instance.allowPlayerRestart = true;
			this.cyberflow.AsciiFilter();
			CameraEffectsManager.Instance["BlackMenuIn"].Play();
			this.cyberflow.PrepareAutoWalk(this.AutoWalkTarget, 12f, 15f);
			Crosshair2D.Instance.DisableHard();
			Crosshair2D.Instance.SetEnabled(false);
		}, false);
		// Set by the next step and faded out after the auto-walk, so the fade step depends on this
		// step having run first.
		AudioSource CyberTunnelsInSound = null;
		this.ExecuteFunction(delegate
		{
			CyberTunnelsInSound = AudioManager.Instance.PlayClip(AudioManager.AudioClips["CyberTunnelsIn"], null, 1f, AudioManager.Instance.mixerInterfaceSFX, 128, true, false, false, true);
		}, false);
		base.ImplementedAction(() => this.cyberflow.AutoWalk(true));
		this.ExecuteFunction(delegate
		{
			CyberTunnelsInSound.gameObject.AddComponent<AudioFadeOutAndDestroy>().fadeoutTime = 0.5f;
			AudioManager.Instance.PlayClip(AudioManager.AudioClips["CyberAutoWalkEnd"], null, 0.05f, AudioManager.Instance.mixerInterfaceSFX, 128, false, false, true, true);
		}, false);
		this.Activate(this.EndingVariant);
		this.RequestTutorialMessage("MOVE_TUTORIAL_INPUT", "walking", 0f, 8f);
		// The cage trigger is only checked after the depth-of-field trigger has been entered.
		this.WaitUntilPlayerEntersTrigger(this.DisableDOFTrigger);
		this.WaitUntilPlayerEntersTrigger(this.DogCageTrigger);
		this.ExecuteFunction(delegate
		{
            AudioManager.Instance.PlayClip(AudioManager.AudioClips["Sounds/Source/R_terminal_newline_3"], null, 0.2f, AudioManager.Instance.mixerInterfaceSFX, 128, true, false, false, true);
        }, false);
		this.Activate(this.DogCageBack);
		this.Punch();
		this.ExecuteFunction(delegate
		{
			AudioManager.Instance.PlayClip(AudioManager.AudioClips["CyberCageClose"], null, 1f, AudioManager.Instance.mixerInterfaceSFX, 128, true, false, false, true);
			// The cage loop fades in to 0.1 while the near-cage loop fades out over 1 s and is
			// destroyed, giving a crossfade.
			this.CageBGSound.gameObject.AddComponent<AudioFadeIn>().desiredVolume = 0.1f;
			this.NearCageBGSound.gameObject.AddComponent<AudioFadeOutAndDestroy>().fadeoutTime = 1f;
		}, false);
		// From the first punch to the shaping app the waits add up to 1.5 + 2.1 + 6.75 + 6.75 + 1
		// = 18.1 s.
		this.WaitRealtime(1.5f);
		this.Punch();
		this.WaitRealtime(2.1f);
        this.ExecuteFunction(() => AppAsciiGame.Instance.DisplayPrompter("piCyberSpace1_EFlowControlVariant_0.01.THE_SYSTEM_WILL_SET_YOU_FREE".T()), false);
        this.WaitRealtime(6.75f);
        this.ExecuteFunction(() => AppAsciiGame.Instance.DisplayPrompter("piCyberSpace1_EFlowControlVariant_0.02.YOU_NEED_TO_BE_SHAPED".T()), false);
        this.WaitRealtime(6.75f);
		this.ExecuteFunction(delegate
		{
			Crosshair2D.Instance.SetEnabled(false);
			LevelFlowControl.Instance.ReleasePlayerLookAt();
		}, false);
		this.WaitRealtime(1f);
		// Created while steps are added, not inside a delegate, so the instance run below is this
		// one.
		APPshaping2 shaping = new APPshaping2();
		shaping.allowCursorDraw = false;
		// Holds the shaping loop, then is reassigned to the end clip once the loop has been given
		// a fade-out.
		AudioSource shapingSource = null;
		this.ExecuteFunction(delegate
		{
			AudioManager.Instance.FindObjectAndFade("ATM: windloop cage", 1f, 0f, true, true);
			AudioManager.Instance.FindObjectAndFade("ATM: windloop (2)", 1f, 0f, true, true);
			shapingSource = AudioManager.Instance.PlayClip(AudioManager.AudioClips["CyberShaping"], null, 0.5f, AudioManager.Instance.mixerInterfaceSFX, 128, true, false, true, true);
		}, false);
		this.RunSHApp(shaping, false, false);
		// The same roar instance is launched through flow and then passed to RunSHApp.
		APProar roar = new APProar();
		this.ExecuteFunction(delegate
		{
			shapingSource.gameObject.AddComponent<AudioFadeOutAndDestroy>();
			shapingSource = AudioManager.Instance.PlayClip(AudioManager.AudioClips["CyberShapingEnd"], null, 1f, AudioManager.Instance.mixerInterfaceSFX, 128, true, false, true, true);
			Crosshair2D.Instance.SetEnabled(false);
			LevelFlowControl.Instance.ReleasePlayerLookAt();
		}, false);
		base.ImplementedAction(() => this.flow.LaunchSHGUIApp(roar, true, false));
		this.RunSHApp(roar, true, true);
		// The pillars appear only after the roar step, and player actions are unblocked right
		// after.
		this.Activate(this.EndingPillars);
		this.ExecuteFunction(delegate
		{
			this.flow.BlockPlayerActions(false);
		}, false);
		this.WaitRealtime(1.5f);
		// The dog exit is removed 1.5 s after the player is freed. The sequence then waits at the
		// app trigger.
		this.Deactivate(this.DogExit);
		this.WaitUntilPlayerEntersTrigger(this.AppTrigger);
		this.ExecuteFunction(delegate
		{
			Crosshair2D.Instance.SetEnabled(false);
		}, false);
	}

	/// <summary>
	/// Builds one view holding a centered chat window with the localized image and a scroll
	/// console. The console waits 2.5 s, prints one line per screen row and adds a rect beneath. It
	/// then prints 128 hex glitch lines and kills the view.
	/// </summary>
	private void RestoringMemory()
	{
		SHGUIview spaceshotview = new SHGUIview();
		spaceshotview.allowCursorDraw = false;
		spaceshotview.dontDrawViewsBelow = false;
		string image = "piCyberSpace1_EFlowControlVariant_0.03.RESTORING_MEMORY_IMAGE".T();
		SHGUIguruchatwindow instructions = new SHGUIguruchatwindow(null);
		instructions.showInstructions = false;
		instructions.SetAlign(SHAlign.Center);
		instructions.SetContent("^Fr^Cr^M2" + image);
		instructions.PunchIn(1f);
		SHGUIchatpositioner positioner = new SHGUIchatpositioner(SHGUIchatposition.Center);
		positioner.x = MonoBehaviourSingleton<SHGUI>.Instance.GetCenterX(string.Empty);
		positioner.y = MonoBehaviourSingleton<SHGUI>.Instance.GetCenterY();
		positioner.AddChat(instructions);
		// The window is centered on the width of the image text and placed one row above the
		// screen center.
		instructions.x = MonoBehaviourSingleton<SHGUI>.Instance.GetCenterX(image);
		instructions.y = MonoBehaviourSingleton<SHGUI>.Instance.GetCenterY() - 1;
		APPscrollconsole memoryRestoreScrollConsole = null;
		// The console is added before the positioner, so it lies under the chat window.
		memoryRestoreScrollConsole = (spaceshotview.AddSubView(new APPscrollconsole()) as APPscrollconsole);
		// Stays false while the filler lines print, and is switched on by the action queued after
		// them.
		memoryRestoreScrollConsole.resetInputAxes = false;
		memoryRestoreScrollConsole.AddWait(2.5f);
		// Adds one line for each row in resolutionY, so the filler scrolls a full screen height.
		for (int i = 0; i < MonoBehaviourSingleton<SHGUI>.Instance.resolutionY; i++)
		{
			memoryRestoreScrollConsole.AddTextToQueue(
				"piCyberSpace1_EFlowControlVariant_0.01.".T(), 
				0f, 'w');
		}
		memoryRestoreScrollConsole.AddAction(delegate
		{
			// The rect starts at row 16 and is added beneath the other subviews, not over the
			// chat.
			spaceshotview.AddSubViewBottom(new SHGUIrect(0, 16, MonoBehaviourSingleton<SHGUI>.Instance.resolutionX, MonoBehaviourSingleton<SHGUI>.Instance.resolutionY, '0', '█', 2));
			memoryRestoreScrollConsole.resetInputAxes = true;
		});
		// Each of the 128 lines is a 40-character glitch string passed through HexString, printed
		// 0.01 s apart.
		for (int i = 0; i < 128; i++)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append(StringScrambler.GetGlitchString(40));
			string text = stringBuilder.ToString();
			memoryRestoreScrollConsole.AddTextToQueue(LevelTimeline.HexString(text), 0.01f, 'w');
		}
		memoryRestoreScrollConsole.AddAction(delegate
		{
			if (spaceshotview != null)
			{
				spaceshotview.Kill();
			}
		});
		spaceshotview.AddSubView(positioner);
		// BlackMenuIn plays forward when the app starts and reversed when it ends, framing the
		// view.
		base.ImplementedAction(() => this.flow.LaunchSHGUIApp(spaceshotview, true, false))
			.OnStart(delegate
				{
					CameraEffectsManager.Instance["BlackMenuIn"].Play();
				})
			.OnEnd(delegate
				{
					CameraEffectsManager.Instance["BlackMenuIn"].Play(Utilities.CameraEffects.PlayMode.Reversed);
				});
		this.ExecuteFunction(delegate
		{
			Crosshair2D.Instance.SetEnabled(false);
		}, false);
	}

	/// <summary>
	/// Shows the filled brain art centered at 32x12 with a 25x10 framed background behind it. Phase
	/// one lasts 5 s and removes a cover over the art. Phase two holds for 1 s, and the timeline
	/// kills itself when it finishes.
	/// </summary>
	private void ShowOnlyBrain()
	{
		string brainASCII = MonoBehaviourSingleton<SHGUI>.Instance.GetASCIIartByName("BrainFilled");
		SHGUItext brainView = MonoBehaviourSingleton<SHGUI>.Instance.GetCenteredAsciiArt("BrainFilled", 32, 12);
		SHGUIanimationtimeline drawBrainProgressTimeline = new SHGUIanimationtimeline
		{
			KillOnFinish = true
		};
		drawBrainProgressTimeline.dontDrawViewsBelow = false;
		drawBrainProgressTimeline.AddSubViewBottom(brainView);
		SHGUIanimationphase drawBrainProgressTimelinePhase = drawBrainProgressTimeline.NewPhase();
		string brainCover = PrepareCoverStringForASCIIArt(brainASCII);
		SHGUIview brainFrame = new SHGUIview();
		SHGUIframe frame = new SHGUIframe(-1, -1, 25, 10, 'z', null);
		SHGUIrect brainBg = new SHGUIrect(0, 0, 25, 10, '0', SHGUI.NonBreakingSpace, 2);
		brainBg.AddSubView(frame);
		brainFrame.AddSubView(brainBg);
		drawBrainProgressTimelinePhase.OnStart(delegate
		{
			brainView.PunchIn(-1f);
			brainBg.PunchIn(0.7f);
			// The frame is added under the art only when the phase starts, then moved onto the
			// art's position.
			drawBrainProgressTimeline.AddSubViewBottom(brainFrame);
			brainFrame.x = brainView.x;
			brainFrame.y = brainView.y;
		})
		.OnRedraw(delegate
		{
			// Draws the cover with amount 1 minus progress, so at progress 0.4 the amount is 0.6,
			// and it falls to 0 as the 5 s phase ends.
			MonoBehaviourSingleton<SHGUI>.Instance.DrawTextProgress(brainCover, brainView.x, brainView.y, '0', 1f - drawBrainProgressTimelinePhase.GetProgress(), 12);
		})
		.OnEnd(delegate
		{
		})
		.EndAfter(5f);

		SHGUIanimationphase drawBrainProgressTimelinePhase2 = drawBrainProgressTimeline.NewPhase();
		drawBrainProgressTimelinePhase2.EndAfter(1f);

		base.ImplementedAction(() => this.flow.LaunchSHGUIApp(drawBrainProgressTimeline, true, false))
			.OnStart(delegate
				{
					CameraEffectsManager.Instance["BlackMenuIn"].Play();
				})
			.OnEnd(delegate
				{
					CameraEffectsManager.Instance["BlackMenuIn"].Play(Utilities.CameraEffects.PlayMode.Reversed);
				});
		this.ExecuteFunction(delegate
		{
			Crosshair2D.Instance.SetEnabled(false);
		}, false);
	}

	/// <summary>
	/// Reveals the plain brain art four columns left of center, then kills it with a slow fade. It
	/// plays a chat phase of localized lines and shows a popup for 4 s. The fixed phases add up to
	/// 5 + 1 + 2 + 4 = 12 s plus the chat.
	/// </summary>
	private void DrawBrain()
	{
		string brainASCII = MonoBehaviourSingleton<SHGUI>.Instance.GetASCIIartByName("Brain");
		SHGUItext brainView = MonoBehaviourSingleton<SHGUI>.Instance.GetCenteredAsciiArt("Brain", 32, 12);
		brainView.x -= 4;
		SHGUIanimationtimeline drawBrainProgressTimeline = new SHGUIanimationtimeline
		{
			KillOnFinish = true
		};
		// Hidden during the reveal so only the cover is drawn, then shown with a punch when the
		// first phase ends.
		brainView.hidden = true;
		brainView.PunchIn(0f);
		drawBrainProgressTimeline.AddSubViewBottom(brainView);
		SHGUIanimationphase drawBrainProgressTimelinePhase = drawBrainProgressTimeline.NewPhase();
		string brainCover = PrepareCoverStringForASCIIArt(brainASCII);
		drawBrainProgressTimelinePhase.OnRedraw(delegate
			{
				MonoBehaviourSingleton<SHGUI>.Instance.DrawTextProgress(brainCover, brainView.x, brainView.y, '0', 1f - drawBrainProgressTimelinePhase.GetProgress(), 12);
			})
			.OnEnd(delegate
			{
				brainView.hidden = false;
				brainView.PunchIn(0f);
			})
			.EndAfter(5f);

		SHGUIanimationphase drawBrainProgressTimelinePhase2 = drawBrainProgressTimeline.NewPhase();
		drawBrainProgressTimelinePhase2.EndAfter(1f);
		
		drawBrainProgressTimeline.NewPhase().OnEnd(delegate
			{
				// A fade-out speed of 0.2 is set just before Kill so it applies to this removal.
				brainView.overrideFadeOutSpeed = 0.2f;
				brainView.Kill();
			})
			.EndAfter(2f); 

		string[] quote = "piCyberSpace1_EFlowControlVariant_0.04.YOU_CAME_BACK__WE_COULD_USE_SOMEONE".ListT().ToArray();
		drawBrainProgressTimeline.AddMultiChatPhase(quote, false, null);

		// Assigned in the phase's OnStart, so its OnEnd depends on OnStart having run.
		SHGUIguruchatwindow popup = null;
		drawBrainProgressTimeline.NewPhase().OnStart(delegate
		{
			string message = "piCyberSpace1_EFlowControlVariant_0.05.WE_WILL_TEACH_YOU".T();
			popup = new SHGUIguruchatwindow(null);
			popup.showInstructions = false;
			popup.SetAlign(SHAlign.Center);
			popup.SetContent("^Fr^Cr^M2" + message);
			popup.PunchIn(1f);
			popup.x = MonoBehaviourSingleton<SHGUI>.Instance.GetCenterX(message);
			popup.y = MonoBehaviourSingleton<SHGUI>.Instance.GetCenterY() - 1;
			drawBrainProgressTimeline.AddSubView(popup);
		})
		.OnEnd(delegate
		{
			popup.Kill();
		})
		.EndAfter(4f);

		base.RunSHApp(drawBrainProgressTimeline, true, true);
	}

	/// <summary>
	/// Returns a copy of the art with the same line breaks and spaces and every other character
	/// replaced by a non-breaking space. For example, "a b\nc" becomes NBSP, space, NBSP, newline,
	/// NBSP. Empty input gives an empty string.
	/// </summary>
	private string PrepareCoverStringForASCIIArt(string asciiArt)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i < asciiArt.Length; i++)
		{
			if (asciiArt[i] == '\n')
			{
				stringBuilder.Append('\n');
			}
			else if (asciiArt[i] == ' ')
			{
				stringBuilder.Append(' ');
			}
			else
			{
				stringBuilder.Append(SHGUI.NonBreakingSpace);
			}
		}
		return stringBuilder.ToString();
	}
}


public class piCyberSpace1_EFlowControlVariant_1 : LevelTimeline
{
	public GameObject CageCenter;

	public GameObject DogCageDoor;

	public GameObject FloorUnderDogCage;

	public GameObject CageBack;

	public GameObject Lookat;

	public GameObject FinalLight;

	public GameObject EndingTrigger;

	/// <summary>
	/// Set to true only by the Yes answer in AddEndlessQuestion.
	/// </summary>
	private bool doesPlayerWantEndless;

	/// <summary>
	/// The waits from fade-in to the door opening add up to 3 + 7 + 20 + 10 + 7.5 = 47.5 s.
	/// </summary>
	private void Start()
	{
		this.Init();
		this.Activate(this.CageBack);
		this.Deactivate(this.FloorUnderDogCage);
		this.WaitForLevelLoad();
		// The player is moved to the cage center only after the level has loaded.
		this.TeleportPlayer(this.CageCenter);
		this.FadeInWithoutHotswitch();
		this.ExecuteFunction(delegate
		{
			this.cyberflow.AsciiFilter();
			CameraEffectsManager.Instance["BlackMenuIn"].Play();
		}, false);
		this.Deactivate(this.FinalLight);
		this.ExecuteFunction(delegate
		{
			AudioManager.Instance.AudioFadeOutBGFader();
			AudioManager.Instance.PlayClip(AudioManager.AudioClips["HOTSWITCH_USED_END"], null, 0.5f, AudioManager.Instance.mixerInterfaceSFX, 128, false, false, true, true);
			// The blackout lasts 3 s, matching the wait that follows, and hides the views below
			// it.
			SHGUItempview blackoutView = new SHGUItempview(3f);
			blackoutView.dontDrawViewsBelow = true;
			blackoutView.allowCursorDraw = false;
			MonoBehaviourSingleton<SHGUI>.Instance.AddViewOnTop(blackoutView);
		}, false);
		this.WaitRealtime(3f);
		this.ExecuteFunction(delegate
		{
			SHGUItempview popupView = new SHGUItempview(6.5f);
			popupView.AddSubView(new APPingamepopup("piCyberSpace1_EFlowControlVariant_1.01.YOU_ARE_STILL_WEAK_NOW_BACK_TO".T(), SHAlign.Center, false).SetShowInstructions(false));
			popupView.dontDrawViewsBelow = true;
			popupView.allowCursorDraw = false;
			// Shifts the popup one column right. The 6.5 s popup ends before the 7 s wait is over.
			popupView.x++;
			MonoBehaviourSingleton<SHGUI>.Instance.AddViewOnTop(popupView);
		}, false);
		this.WaitRealtime(7f);
		AudioSource bgLoop = null;
		this.ExecuteFunction(delegate
		{
			AudioManager.Instance.AudioFadeIntBGFader();
			AudioManager.Instance.PlayClip(AudioManager.AudioClips["CyberCagePlayerAppear"], null, 1f, AudioManager.Instance.mixerInterfaceSFX, 128, false, false, true, true);
			// The loop starts at volume 0 and is faded in to 0.1. It is kept in bgLoop so the
			// ending step can fade it out.
			bgLoop = AudioManager.Instance.PlayClip(AudioManager.AudioClips["CyberCageBackgroundLoop"], null, 0f, AudioManager.Instance.mixerInterfaceSFX, 128, false, true, true, true);
			bgLoop.gameObject.AddComponent<AudioFadeIn>().desiredVolume = 0.1f;
		}, false);
		this.ExecuteFunction(delegate
		{
			this.flow.MakePlayerLookAt(this.Lookat.transform);
		}, false);
		this.Interpolator("StaticPunch");
		this.WaitRealtime(20f);
		this.ExecuteFunction(delegate
		{
			AppAsciiGame.Instance.DisplayPrompter("piCyberSpace1_EFlowControlVariant_1.01.SOMETHING_IS_HOLDING_YOU_BACK".T());
		}, false);
        this.WaitRealtime(10f);
        this.ExecuteFunction(delegate
		{
			AppAsciiGame.Instance.DisplayPrompter("piCyberSpace1_EFlowControlVariant_1.02.YOU_MUST_SET_YOURSELF_FREE".T());
		}, false);
		this.WaitRealtime(7.5f);
		this.Deactivate(this.DogCageDoor);
		// FinalLight is inactive from earlier, and GetComponentInChildren skips inactive objects
		// by default, so the light must be activated before its AudioSource is looked up.
		this.Activate(this.FinalLight);
		this.Interpolator("StaticPunch");
		this.ExecuteFunction(delegate
		{
			AudioManager.Instance.PlayClip(AudioManager.AudioClips["CyberCageOpenDoor"], null, 1f, AudioManager.Instance.mixerInterfaceSFX, 128, false, false, true, true);
			this.FinalLight.GetComponentInChildren<AudioSource>().Play();
		}, false);
		this.WaitUntilPlayerEntersTrigger(this.EndingTrigger);
		this.ExecuteFunction(delegate
		{
			// Both loops are given fade-outs before the next level is requested.
			bgLoop.gameObject.AddComponent<AudioFadeOutAndDestroy>();
			this.FinalLight.GetComponentInChildren<AudioSource>().gameObject.AddComponent<AudioFadeOutAndDestroy>();
			this.flow.LoadNextLevel();
		}, false);
		// A wait of 10,000,000 s keeps the timeline on this step after the load has been
		// requested.
		this.Wait(10000000f);
	}

	/// <summary>
	/// Shows a centered yes/no choice and stops the player. No kills it, plays the red punch, frees
	/// the player and asks again 4 s later, so the question repeats until Yes. Yes frees the player
	/// and sets doesPlayerWantEndless.
	/// </summary>
	private void AddEndlessQuestion()
	{
		string question = "piCyberSpace1_EFlowControlVariant_1.03.DO_YOU_WANT_TO_UNLOCK_ENDLESS".T();
		SHGUIchoice uichoice = new SHGUIchoice(question, MonoBehaviourSingleton<SHGUI>.Instance.GetCenterX(string.Empty), MonoBehaviourSingleton<SHGUI>.Instance.GetCenterY());
		uichoice.dontDrawViewsBelow = false;
		uichoice.allowCursorDraw = false;
		uichoice.SetOnNo(delegate
		{
			uichoice.Kill();
			CameraEffectsManager.Instance["RedTextPunch"].Play();
			PlayerControllerBase.Instance.Unstop();
			DelayedInvokeMarshal.Instance.Enqueue(delegate
			{
				this.AddEndlessQuestion();
			}, 4f, true);
		});
		uichoice.SetOnYes(delegate
		{
			uichoice.Kill();
			PlayerControllerBase.Instance.Unstop();
			this.doesPlayerWantEndless = true;
		});
		// The punch and the player stop happen as the question appears, and both answers call
		// Unstop.
		CameraEffectsManager.Instance["RedTextPunch"].Play();
		PlayerControllerBase.Instance.Stop();
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewOnTop(uichoice);
	}
}
