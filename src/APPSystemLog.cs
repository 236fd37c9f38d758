/*
 * Replays LevelSetup.eventLog in a scrolling console, then shows a loading indicator once every
 * queued message has printed. The constructor queues each entry, then a blank line and "wait" with
 * a 10-second delay, caps the console at 22 lines, removes the instruction child and clears the
 * log so each entry is shown once. Update keeps the frame on top and the view fully opaque.
 * Keyboard input is ignored.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class APPSystemLog : SHGUIappbase
{
	public APPSystemLog() : base("system-log", true)
	{
		this.text = new APPscrollconsole
		{
			x = 1,
			y = 1
		};
		foreach (string text in LevelSetup.eventLog)
		{
			// Each event line prints with a 0.01-second delay.
			this.text.AddMessageToQueue(new SHGUItext(text, 0, 0, 'w', false), 1, 0.01f, false, 0f);
		}
		base.AddSubView(this.text);
		this.text.AddMessageToQueue(new SHGUItext(" ", 0, 0, 'w', false), 1, 0.1f, false, 0f);
		this.text.AddMessageToQueue(new SHGUItext("wait", 0, 0, 'w', false), 1, 10f, false, 0f);
		this.text.maxlines = 22;
		base.APPINSTRUCTION.Kill();
		base.children.Remove(base.APPINSTRUCTION);
		base.ForceFadeRecursive(1f);
		// The log can be cleared here because its text has already been copied into the queued
		// SHGUItext lines.
		LevelSetup.eventLog.Clear();
	}

	public override void OnEnter()
	{
	}

	public override void Kill()
	{
		if (base.fadingOut)
		{
			return;
		}
		base.Kill();
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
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
		this.lastCursorX = x;
		this.lastCursorY = y;
	}

	public override void Update()
	{
		this.MoveFrameToTop();
		base.Update();
		base.ForceFadeRecursive(1f);
		// The null check means one indicator is created. It goes at column 6 on the line count,
		// clamped to the 22-row height.
		if (this.text.GetPendingMessagesCount() == 0 && this.indicator == null)
		{
			int lines = this.text.lines;
			lines = Mathf.Clamp(lines, 0, this.height);
			this.indicator = new SHGUILoadingIndicator(6, lines, 0.05f, 'w');
			base.AddSubView(this.indicator);
		}
	}

	public override void Redraw(int offx, int offy)
	{
		base.Redraw(offx, offy);
		new StringBuilder();
		if (this.fade < 0.99f)
		{
			return;
		}
	}

	private APPscrollconsole text;

	private SHGUIprogressbar progressBar;

	private SHGUILoadingIndicator indicator;

	private int lastCursorX;

	private int lastCursorY;

	private int width = 78;

	private int height = 22;

	private float progressBarFade = 1f;
}
