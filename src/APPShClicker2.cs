/*
 * Runs a full-screen clicker. Each press shows the next overlay word, alternating SUPER and HOT,
 * or the textQueue entry for the current counter when that entry is non-empty. speed rises by 0.4
 * per press and drains at 2 per second, and once it passes 0.95 the view launches APPnextlevel.
 * After a second without a press, looping instruction subtitles are queued. The constructor forces
 * TextManager on and remembers its earlier state, which esc restores.
 */
using System.Collections.Generic;
using System.Linq;
using InControl;
using UnityEngine;

public class APPShClicker2 : SHGUIview
{
	public APPShClicker2()
	{
		// Remember TextManager's state so esc can restore it.
		this.wasTextManagerActive = TextManager.THIS.Active;
		TextManager.THIS.Active = true;
		this.textQueue = new List<string>();
		this.textQueue.Add("hope;your're");
		this.textQueue.Add("having");
		this.textQueue.Add("fun");
		this.textQueue.Add("fun");
		this.textQueue.Add("fun");
		this.textQueue.Add("clicking;through;this");
		this.textQueue.Add(":)");
		this.textQueue.Add("thanks for your;support!");
		this.textQueue.Add("alex - 29/07/2015");
		// Null entries, like indices outside the list, show the default SUPER or HOT word.
		this.textQueue.Add(null);
		this.textQueue.Add(null);
		this.textQueue.Add(null);
		this.textQueue.Add("スーパー");
		this.textQueue.Add("熱い");
		// This loop adds 3998 nulls, so the next message sits at index 4012. With counter starting
		// at -5, that message appears on press 4018.
		for (int i = 0; i < 1999; i++)
		{
			this.textQueue.Add(null);
			this.textQueue.Add(null);
		}
		this.textQueue.Add("if you;reached;this far");
		this.textQueue.Add("you must be;one hell of a clicker");
		this.textQueue.Add("drop me a line");
		this.textQueue.Add("we'll figure;something out");
		this.textQueue.Add("alex@mail.example");
		base.allowCursorDraw = false;
	}

	public override void Update()
	{
		base.Update();
		if (base.fadingOut)
		{
			TextManager.ClearSubtitleQueue();
			TextManager.SetSubtitle(string.Empty, true, true);
			TextManager.THIS.Clear();
			return;
		}
		// Each press adds 0.4 and speed drains 2 per second, so steady pressing faster than five
		// times a second builds it up. Three quick presses give 0.4, 0.8 and 1.2, which clamps to
		// 1 and passes 0.95.
		this.speed -= 2f * Time.unscaledDeltaTime;
		this.speed = Mathf.Clamp01(this.speed);
		Debug.Log(this.speed);
		if (Input.GetKeyDown(KeyCode.E))
		{
			// The E key forces the HOT variant.
			this.clicker = false;
			this.DisplayNext();
		}
		// unclicked records whether the trigger was released last frame, so a held trigger counts
		// as one press.
		bool triggerDown = InputManager.ActiveDevice.RightTrigger > 0.5f;
		if (InputManager.ActiveDevice.RightBumper.WasPressed || (triggerDown && this.unclicked) || InputManager.ActiveDevice.Action1.WasPressed)
		{
			this.clicker = true;
			this.DisplayNext();
		}
		this.unclicked = !triggerDown;
		if (this.speed > 0.95f)
		{
			MonoBehaviourSingleton<SHGUI>.Instance.LaunchAppByName("APPnextlevel");
		}
		this.noInteractionTimer -= Time.unscaledDeltaTime;
		// After a second without a press, the instruction subtitles are queued once; DisplayNext
		// clears the flag.
		if (this.noInteractionTimer < 0f && !this.displayedInstructions)
		{
			TextManager.ClearSubtitleQueue();
			TextManager.THIS.LoopSubtitles = true;
			TextManager.AddSubtitleToQueue(string.Empty);
			TextManager.AddSubtitleToQueue(LocalizationManager.Instance.GetLocalized("click to SUPER"));
			TextManager.AddSubtitleToQueue(LocalizationManager.Instance.GetLocalized("press 'E' to HOT"));
			this.displayedInstructions = true;
		}
	}

	private string GetTextFromQueue(int i)
	{
		// Out-of-range indices, including the negative ones from the initial counter, give null.
		if (i >= this.textQueue.Count || i < 0)
		{
			return null;
		}
		return this.textQueue[i];
	}

	public void DisplayNext()
	{
		this.speed += 0.4f;
		TextManager.THIS.Clear();
		if (this.clicker)
		{
			this.fullSUPER(this.GetTextFromQueue(this.counter));
		}
		else
		{
			this.fullHOT(this.GetTextFromQueue(this.counter));
		}
		this.noInteractionTimer = 1f;
		this.displayedInstructions = false;
		TextManager.ClearSubtitleQueue();
		TextManager.SetSubtitle(string.Empty, true, true);
		this.counter++;
		// Flipping makes presses alternate, unless a caller sets clicker first.
		this.clicker = !this.clicker;
	}

	public void fullSUPER(string overrideText)
	{
		List<OverlayWord> list = new List<OverlayWord>();
		AudioClip clip = AudioManager.AudioClips["Sounds/Source/super2"];
		bool isOverride = false;
		string text = "SUPER";
		if (!string.IsNullOrEmpty(overrideText))
		{
			text = overrideText;
			isOverride = true;
		}
		list.Add(new OverlayWord(text).SetAnimationType(TextOverlayAnimationTypes.NoEffect, 2f).SetFont(TextOverlayFonts.RobotoThin).SetAudio(clip).SetSizeScale(0.8f).SetColor(Color.white).SetBlackFading(false));
		// Queue text uses the regular font instead of the variant's own font.
		if (isOverride)
		{
			list[0].SetFont(TextOverlayFonts.RobotoRegular);
		}
		TextManager.Display(list.ToArray(), null);
	}

	public void fullHOT(string overrideText)
	{
		List<OverlayWord> list = new List<OverlayWord>();
		AudioClip clip = AudioManager.AudioClips["Sounds/Source/hot2"];
		bool isOverride = false;
		string text = "HOT";
		if (!string.IsNullOrEmpty(overrideText))
		{
			text = overrideText;
			isOverride = true;
		}
		list.Add(new OverlayWord(text).SetAnimationType(TextOverlayAnimationTypes.NoEffect, 2f).SetFont(TextOverlayFonts.RobotoBold).SetAudio(clip).SetSizeScale(0.8f).SetColor(Color.white).SetBlackFading(false));
		if (isOverride)
		{
			list[0].SetFont(TextOverlayFonts.RobotoRegular);
		}
		TextManager.Display(list.ToArray(), null);
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		if (key != SHGUIinput.enter)
		{
			if (key == SHGUIinput.any)
			{
				// A generic key counts as HOT only when it is E from the keyboard/mouse device;
				// otherwise the alternation continues.
				if (Input.GetKeyDown(KeyCode.E) && InputManager.ActiveDevice.Name == "Keyboard/Mouse")
				{
					this.clicker = false;
				}
				this.DisplayNext();
			}
			else if (key == SHGUIinput.esc)
			{
				base.Kill();
				// Restore the TextManager state saved in the constructor.
				TextManager.THIS.Active = this.wasTextManagerActive;
			}
		}
		else if (InputManager.ActiveDevice.Name == "Keyboard/Mouse")
		{
			// Enter triggers SUPER only for the keyboard/mouse device.
			this.clicker = true;
			this.DisplayNext();
		}
		if (base.fadingOut)
		{
			return;
		}
	}

	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
	{
		if (base.fadingOut)
		{
			return;
		}
	}

	private List<string> textQueue;

	/// <summary>
	/// Starts at -5, so the first five presses show plain SUPER/HOT before the queue begins.
	/// </summary>
	private int counter = -5;

	private float noInteractionTimer = 1f;

	private bool unclicked = true;

	private bool clicker = true;

	private bool wasTextManagerActive;

	/// <summary>
	/// After Update's clamp this lies in 0..1; above 0.95 it launches APPnextlevel.
	/// </summary>
	public float speed;

	private bool displayedInstructions;
}
