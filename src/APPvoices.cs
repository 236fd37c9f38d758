using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Voices speaking from places in a tall column: position n is a slot SlotHeight rows below position n - 1, and
/// the column scrolls (smoothly, or at once) so that the scroll position is in the middle of the screen. Each
/// place holds one chat window centred in its slot; a new one at a taken place replaces the old.
/// </summary>
public class APPvoices : SHGUIview
{
    private const int SlotHeight = 4;
    private const float ScrollSpeed = 4f;

    private readonly Dictionary<int, SHGUIchatpositioner> chats = new Dictionary<int, SHGUIchatpositioner>();
    private int nextPosition;
    private float scroll;
    private float scrollTarget;

    public APPvoices()
    {
        Init();
        allowCursorDraw = false;
        dontDrawViewsBelow = false;
    }

    public void ScrollToPosition(float position, bool instant = false)
    {
        scrollTarget = position;
        if (instant)
            scroll = position;
        Place();
    }

    // Shows the content in a chat window at the place, or at the place after the last one used when it is -1.
    public SHGUIchatpositioner DisplayContentAtPosition(string content, bool interactive, int position, int width = 22)
    {
        if (position < 0)
            position = nextPosition;
        nextPosition = position + 1;
        SHGUIchatpositioner old;
        if (chats.TryGetValue(position, out old))
            old.Kill();
        SHGUIguruchatwindow window = new SHGUIguruchatwindow();
        window.SetAlign(SHAlign.Center);
        if (interactive)
            window.SetInteractive();
        window.SetWidth(width);
        window.SetContent(content);
        window.SetLabel(string.Empty);
        window.showInstructions = interactive;
        SHGUIchatpositioner positioner = new SHGUIchatpositioner(SHGUIchatposition.Center);
        positioner.AddChat(window);
        chats[position] = positioner;
        AddSubView(positioner);
        Place();
        return positioner;
    }

    public bool IsFinished()
    {
        foreach (SHGUIchatpositioner positioner in chats.Values)
            if (!positioner.chat.finished)
                return false;
        return true;
    }

    public bool IsPositionFinished(int position)
    {
        SHGUIchatpositioner positioner;
        return chats.TryGetValue(position, out positioner) && positioner.chat.finished;
    }

    public override void Update()
    {
        base.Update();
        scroll = Mathf.MoveTowards(scroll, scrollTarget, ScrollSpeed * Time.unscaledDeltaTime);
        Place();
    }

    private void Place()
    {
        foreach (KeyValuePair<int, SHGUIchatpositioner> pair in chats)
        {
            pair.Value.x = SHGUI.Instance.GetCenterX(string.Empty) - 1;
            pair.Value.y = SHGUI.Instance.GetCenterY() + Mathf.RoundToInt((pair.Key - scroll) * SlotHeight);
        }
    }
}
