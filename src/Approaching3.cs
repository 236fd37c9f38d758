/*
 * Plays a scripted scene as a queue of timeline phases that run one after another: speak-lab
 * prompts, a brain scan animation, a yes/no question, an optional spoiler console, a last prompt,
 * and the move to the next level. Start only queues phases; the delegates passed to them run
 * later, when the timeline reaches each phase. The local skipSpoilers flag links the choice
 * callback to the spoiler phase's end condition. Both brain scan phases share the
 * speakLabTimerDuringBrainScan countdown.
 */
using System;
using UnityEngine;

public class Approaching3 : ApproachingBase
{
	/// <summary>
	/// Countdown in seconds shared by both brain scan phases. When it drops below zero the lab is
	/// punched and the countdown is rearmed. It starts at 0, so the first update fires at once.
	/// </summary>
	private float speakLabTimerDuringBrainScan;

	private void Start()
	{
		InitTimeline();
		InitSpeakLab();
		AddPrompterToSpeakLab("^H^O     ^O                                   ");
		AddPrompterToSpeakLab("^H^O     ^O^O                          ");
		AddBrainScanPhase();
		AddClearToSpeakLab(2f);
		AddWait(0.75f);
		// Captured by the choice callback and the spoiler phase's end condition. Both run later,
		// so the end condition sees whatever the player's answer set.
		bool skipSpoilers = false;
		AddPrompterToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching3.01.OUAREOURTOOLNOWW4"));
		AddPrompterToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching3.02.WEWILLUSEYOUTOTAKEOVER_O"));
		AddPrompterToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching3.03.THEENEMYPYAIDW6"));
		AddClearToSpeakLab(16f);
		AddWait(0.5f);
		AddPrompterToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching3.04.DOYOUNEEDMOREDETAILS"));
		// Only the "no" answer sets the flag. With "yes", the flag stays false and the spoiler
		// phase runs until the console has emptied.
		AddChoiceToSpeakLab(null, delegate
		{
			skipSpoilers = true;
		});
		// Built now but added to the timeline only when the spoiler phase starts. The console uses
		// its own fade-in speed rather than the container's.
		SHGUIview container = new SHGUIrect(0, 0, SHGUI.Instance.resolutionX, SHGUI.Instance.resolutionY);
		container.overrideFadeInSpeed = 0.2f;
		APPscrollconsole console = new APPscrollconsole();
		console.DisregardParentsFadeSpeeds = true;
		console.overrideFadeInSpeed = 0.7f;
		container.AddSubView(console);
		// Captured so that the console's last action can fade out the clip its earlier action
		// started.
		AudioSource sfx = null;
		// On start, the console queues a 1 s wait, the start sound, the art line by line, and then
		// an action that stops that sound and plays the end sound.
		base.timeline.NewPhase().OnStart(delegate
		{
			lastSpeakLab.SoftClear();
			lastSpeakLab.Punch();
			base.timeline.AddSubView(container);
			console.AddWait(1f);
			console.AddAction(delegate
			{
				sfx = AudioManager.Instance.PlayClip(AudioManager.AudioClips["SpoilersStart"], null, 0.5f, AudioManager.Instance.mixerInterfaceSFX);
			});
			string[] spoilerArts = new string[7] { "Spoilers01", "Spoilers02", "Spoilers07", "Spoilers08", "Spoilers09", "Spoilers10", "Spoilers11" };
			// Reseeds Unity's shared random generator from the device identifier's hash, so the
			// art picked depends on that hash. This also resets the sequence for any later Random
			// call.
			UnityEngine.Random.seed = SystemInfo.deviceUniqueIdentifier.GetHashCode();
			// The int overload of Range excludes its maximum, so the index is 0 to 6.
			AsciiArtLineByLine(console, spoilerArts[UnityEngine.Random.Range(0, spoilerArts.Length)]);
			console.AddAction(delegate
			{
				if (sfx != null)
				{
					AudioManager.Instance.FadeoutAndDestroy(sfx.gameObject, 1f);
				}
				AudioManager.Instance.PlayClip(AudioManager.AudioClips["SpoilersEnd"], null, 0.3f, AudioManager.Instance.mixerInterfaceSFX);
			});
		}).EndCondition(() => console.isEmptyAndFinished || skipSpoilers).OnUpdate(delegate
		{
			lastSpeakLab.Punch(onlyWhenOnTop: true);
			// Adds at most one blank prompter per frame, until the lab holds 32 views.
			if (lastSpeakLab.views.Count < 32)
			{
				lastSpeakLab.AddPrompter("                                                                                                                                                                                                ");
			}
		})
			.OnEnd(delegate
			{
				// Killing the container also removes a console that is still printing when the
				// player chose to skip.
				container.Kill();
				lastSpeakLab.ClearViews(6f);
			});
		AddWait(0.5f);
		AddPrompterToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching3.05.GETTOWORKW6"));
		EndSpeakLab();
		AddNextLevelPhase();
	}

	/// <summary>
	/// Queues three phases. First, 3 s in which a cover is drawn over the art with a progress
	/// argument of 1 minus the timeline's progress, while the lab is punched every 0.2–0.7 s. Then
	/// 2 s with the cover drawn at 0 and punches every 0.1–0.15 s. Then 1.5 s, after which the art
	/// and its background are killed.
	/// </summary>
	private void AddBrainScanPhase()
	{
		// Taken at queue time, so the update delegates punch the lab that InitSpeakLab created
		// before this call.
		APPspeaklab lab = lastSpeakLab;
		string brainArt = SHGUI.Instance.GetASCIIartByName("BrainFilled");
		SHGUItext brainView = SHGUI.Instance.GetCenteredAsciiArt("BrainFilled");
		base.timeline.dontDrawViewsBelow = false;
		SHGUIanimationphase scanPhase = base.timeline.NewPhase();
		string brainCover = PrepareCoverStringForASCIIArt(brainArt);
		SHGUIview brainFrame = new SHGUIview();
		// The frame sits at -1,-1 inside the 25×10 background rect, so it surrounds the rect.
		SHGUIframe frame = new SHGUIframe(-1, -1, 25, 10);
		SHGUIrect brainBg = new SHGUIrect(0, 0, 25, 10, '0', SHGUI.NonBreakingSpace);
		brainBg.AddSubView(frame);
		brainFrame.AddSubView(brainBg);
		scanPhase.OnStart(delegate
		{
			brainView.PunchIn(-1f);
			brainBg.PunchIn(0.7f);
			base.timeline.AddSubView(brainView);
			base.timeline.AddSubViewBottom(brainFrame);
			// Set after the art is added, copying its position so the background lines up under
			// it.
			brainFrame.x = brainView.x;
			brainFrame.y = brainView.y;
		}).OnRedraw(delegate
		{
			SHGUI.Instance.DrawTextProgress(brainCover, brainView.x, brainView.y, '0', 1f - base.timeline.GetProgress(), 12);
		})
			.OnUpdate(delegate
			{
				// Unscaled time, so the countdown ignores Time.timeScale.
				speakLabTimerDuringBrainScan -= Time.unscaledDeltaTime;
				if (speakLabTimerDuringBrainScan < 0f)
				{
					lab.Punch(false, true);
					speakLabTimerDuringBrainScan = 0.2f + UnityEngine.Random.Range(0f, 0.5f);
				}
			})
			.OnEnd(delegate
			{
			})
			.EndAfter(3f);
		base.timeline.NewPhase().OnStart(delegate
		{
			brainView.PunchIn(0f);
		}).OnRedraw(delegate
		{
			SHGUI.Instance.DrawTextProgress(brainCover, brainView.x, brainView.y, '0', 0f, 12);
		})
			.OnUpdate(delegate
			{
				speakLabTimerDuringBrainScan -= Time.unscaledDeltaTime;
				if (speakLabTimerDuringBrainScan < 0f)
				{
					lab.Punch();
					speakLabTimerDuringBrainScan = 0.1f + UnityEngine.Random.Range(0f, 0.05f);
				}
			})
			.OnEnd(delegate
			{
			})
			.EndAfter(2f);
		base.timeline.NewPhase().OnEnd(delegate
		{
			brainView.Kill();
			brainBg.Kill();
		}).EndAfter(1.5f);
	}

	/// <summary>
	/// Builds a string the same length and line layout as the art. Newlines and spaces are kept,
	/// and every other character becomes SHGUI.NonBreakingSpace. Example: "ab c\nd" becomes NBSP,
	/// NBSP, space, NBSP, newline, NBSP.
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
