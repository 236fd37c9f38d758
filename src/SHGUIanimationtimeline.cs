using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View that runs its phases one after another, one per frame step, with support for skipping ahead
/// and for a finished flag.
/// </summary>
public class SHGUIanimationtimeline : SHGUIview
{
	public SHGUIanimationtimeline()
	{
		this.phase = 0;
		this.progress = 0f;
		base.allowCursorDraw = false;
	}

	public int SkipToPhase
	{
		get
		{
			return this.skipToPhase;
		}
		set
		{
			this.skipToPhase = value;
		}
	}

	public int GetPhaseIndexByName(string phaseName)
	{
		for (int i = 0; i < this.phases.Count; i++)
		{
			if (this.phases[i].name == phaseName)
			{
				return i;
			}
		}
		// An unknown name returns 0, the first phase, not a failure value.
		return 0;
	}

	public SHGUIanimationphase GetPhaseByName(string phaseName)
	{
		for (int i = 0; i < this.phases.Count; i++)
		{
			if (this.phases[i].name == phaseName)
			{
				return this.phases[i];
			}
		}
		return null;
	}

	public override void Update()
	{
		if (base.UpdateOnlyWhenVisible && base.hidden)
		{
			return;
		}
		base.Update();
		this.UpdatePhaseTimeline();
	}

	protected void JumpToPreviousPhase(int goalPhase)
	{
		this.phase = goalPhase;
		for (int i = 0; i < this.phases.Count; i++)
		{
			this.phases[i].Reset();
		}
	}

	public float GetProgress()
	{
		// Phases before the skip target count as done, so progress reads 1.
		if (this.phase < this.SkipToPhase)
		{
			return 1f;
		}
		if (this.phases != null && this.phases.Count > 0)
		{
			return this.phases[this.phase].GetProgress();
		}
		return 0f;
	}

	protected virtual void UpdatePhaseTimeline()
	{
		if (this.phases == null)
		{
			return;
		}
		if (this.phase >= this.phases.Count)
		{
			this.finished = true;
			if (this.KillOnFinish)
			{
				base.Kill();
			}
			return;
		}
		SHGUIanimationphase current = this.phases[this.phase];
		bool skipped = false;
		// Every phase before SkipToPhase runs Start, Skip and End in one frame, so its callbacks
		// still fire in order.
		while (this.phase < this.SkipToPhase)
		{
			current = this.phases[this.phase];
			current.Start();
			current.Skip();
			current.End();
			this.phase++;
			skipped = true;
		}
		// The frame that skips does not also update the phase it lands on.
		if (skipped)
		{
			return;
		}
		current.Update();
		// A phase that ends advances the index; the next phase starts on the following update.
		if (current.finished)
		{
			current.End();
			this.phase++;
		}
	}

	protected virtual void RedrawPhaseTimeline()
	{
		if (this.phases != null && this.phase < this.phases.Count)
		{
			SHGUIanimationphase current = this.phases[this.phase];
			current.Redraw();
		}
	}

	protected void SetSubtitle(string content, char color)
	{
		if (this.subtitle != null)
		{
			this.subtitle.Kill();
		}
		int lineLength = 0;
		int longestLine = 0;
		// Finds the longest line, which is used to center the text around column 32. The last line
		// is checked only if a later character follows it.
		for (int i = 0; i < content.Length; i++)
		{
			if (lineLength > longestLine)
			{
				longestLine = lineLength;
			}
			if (content[i] == '\n')
			{
				lineLength = 0;
			}
			else
			{
				lineLength++;
			}
		}
		this.subtitle = (base.AddSubView(new SHGUItext(content, 32 - longestLine / 2, 18, color, false)) as SHGUItext);
	}

	public override void Redraw(int offx, int offy)
	{
		base.Redraw(offx, offy);
		if (this.fade < 0.99f)
		{
			return;
		}
		this.RedrawPhaseTimeline();
	}

	public SHGUIanimationtimeline SetAllowSkip(bool v)
	{
		this.allowSkipping = v;
		this.allowQuitting = v;
		return this;
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		if (key == SHGUIinput.enter && this.allowSkipping)
		{
			// Enter skips the current phase only; each later press moves one more phase ahead.
			this.SkipToPhase = this.phase + 1;
		}
		if (key == SHGUIinput.esc && this.allowQuitting)
		{
			MonoBehaviourSingleton<SHGUI>.Instance.PopView();
		}
		base.ReactToInputKeyboard(key);
	}

	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
	{
		if (base.fadingOut)
		{
			return;
		}
		base.ReactToInputMouse(x, y, clicked, scroll);
	}

	protected void ShowPopup(string phrase)
	{
		// Popups asked for by skipped phases are dropped.
		if (this.phase < this.SkipToPhase)
		{
			return;
		}
		if (this.popup != null)
		{
			this.popup.Kill();
		}
		this.popup = new SHGUIview();
		this.popup.x = 32 - phrase.Length / 2;
		this.popup.y = 11;
		base.AddSubView(this.popup);
		this.popup.AddSubView(new SHGUIrect(-1, -1, phrase.Length, 1, '0', ' ', 2));
		this.popup.AddSubView(new SHGUIframe(-1, -1, phrase.Length, 1, 'r', null));
		this.popup.AddSubView(new SHGUItext(phrase, 0, 0, 'r', false));
	}

	public override void Kill()
	{
		this.finished = true;
		base.Kill();
	}

	public override void KillWithoutChildren()
	{
		this.finished = true;
		base.KillWithoutChildren();
	}

	public SHGUIanimationphase NewPhase()
	{
		if (this.phases == null)
		{
			this.phases = new List<SHGUIanimationphase>();
		}
		// Duration -1 makes a new phase end on its first update unless a duration or end condition
		// is set.
		SHGUIanimationphase newPhase = new SHGUIanimationphase(string.Empty).SetDuration(-1f);
		this.phases.Add(newPhase);
		return newPhase;
	}

	public SHGUIanimationphase AddMultiChatPhase(string[] chatContent, bool defaultInteractive, bool[] overridesForDefaults = null)
	{
		SHGUImultichat multi = new SHGUImultichat();
		// The chat view is made now but added only when the phase starts. The phase ends when the
		// chat finishes, and the chat is removed at the end.
		return this.NewPhase().OnStart(delegate()
		{
			multi.x = 32;
			multi.y = 11;
			this.AddSubView(multi);
			for (int i = 0; i < chatContent.Length; i++)
			{
				bool interactive = defaultInteractive;
				// Override flags apply by position; chats beyond the array use the default.
				if (overridesForDefaults != null && i < overridesForDefaults.Length)
				{
					interactive = overridesForDefaults[i];
				}
				multi.AddChat(chatContent[i], interactive);
			}
		}).OnUpdate(delegate()
		{
		}).EndCondition(() => multi.finished).OnEnd(delegate()
		{
			multi.Kill();
		});
	}

	public List<SHGUIanimationphase> DisplayFigletText(string text, float singleWordTime = 0.4f, float delayBetweenWords = 0.3f, bool withOutline = false, FigletFontType font = FigletFontType.Banner3)
	{
		// Each "|"-separated word gets its own phase, lasting its display time plus the gap, e.g.
		// 0.4 + 0.3 = 0.7 s.
		string[] words = text.Split(new char[]
		{
			'|'
		});
		List<SHGUIanimationphase> list = new List<SHGUIanimationphase>();
		for (int i = 0; i < words.Length; i++)
		{
			// Copied into a local so each callback keeps its own word.
			string word = words[i];
			SHGUIanimationphase wordPhase = this.NewPhase().OnStart(delegate()
			{
				MonoBehaviourSingleton<SHGUI>.Instance.DisplayFiglet(word, singleWordTime, font, withOutline, this);
			}).EndAfter(singleWordTime + delayBetweenWords);
			list.Add(wordPhase);
		}
		return list;
	}

	protected List<SHGUIanimationphase> phases;

  protected float time;

	protected float progress;

	protected SHGUIview popup;

	protected SHGUItext subtitle;

	public bool finished;

	public bool allowSkipping;

	public bool KillOnFinish;

	private int skipToPhase;

	public int phase;

	private static Action axn;

	protected float speedMulti = 1f;

	public bool allowQuitting = true;

	protected string scramble = "█▓▒░▒▓";
}
