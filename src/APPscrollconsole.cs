using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chat console: queued entries (the other side's and my chat messages, plain and typed lines, waits, actions
/// and control commands) shown one after another, each after the previous one's delay, as lines that scroll up
/// once more than maxlines rows are used. A skippable console fast-forwards its pending entries on a key; one
/// that is not answers a key with one of its custom skip messages. With killOnEmptyQueue it kills itself once
/// its queue is done.
/// </summary>
public class APPscrollconsole : SHGUIview
{
    public bool skippable;
    public int maxlines;
    public int lines;
    public int killBelowThisY;
    public bool killOnEmptyQueue = true;
    public bool resetInputAxes = true;
    public string leaveChatLocalizedString = "ESC_TO_DISCONNECT_INPUT";
    public string leaveChatOverrideString;

    private const int MaxChatTextWidth = 40;
    private const float EndPause = 1.5f;

    private enum EntryKind
    {
        Line,
        ChatMessage,
        ChatOverride,
        Interactive,
        Quit,
        Wait,
        Action,
        Control
    }

    private class Entry
    {
        public EntryKind kind;
        public float delay;
        public bool delaySet;
        public SHGUIview view;
        public SHGUIprompter prompter;
        public SHGUIframe frame;
        public int height = 1;
        public int top;
        public string label;
        public string content;
        public char textColor = 'w';
        public int lineX;
        public bool centered;
        public bool mine;
        public bool instant;
        public bool confirmed = true;
        public Action action;
    }

    private readonly List<Entry> queue = new List<Entry>();
    private readonly List<Entry> shownLines = new List<Entry>();
    private readonly List<string> customSkipMessages = new List<string>();
    private Entry current;
    private bool fastForwarding;
    private bool chatFrames;
    private bool onlyQuitInstructions;
    private bool showLabels = true;
    private bool shownSomething;
    private bool waitForLeaveKey;
    private float endTimer = -1f;
    private int contentBottom;
    private int scroll;
    private SHGUItext instructions;
    private SHGUIview skipRefusal;

    public APPscrollconsole()
    {
        Init();
        allowCursorDraw = false;
        maxlines = ResolutionY - 1;
        instructions = new SHGUItext(string.Empty, 0, 0, 'z', false).GoFromRight();
        instructions.hidden = true;
        AddSubView(instructions);
    }

    private static int ResolutionX
    {
        get { return SHGUI.Instance != null ? SHGUI.Instance.resolutionX : 64; }
    }

    private static int ResolutionY
    {
        get { return SHGUI.Instance != null ? SHGUI.Instance.resolutionY : 24; }
    }

    private int AreaWidth
    {
        get { return ResolutionX - Mathf.Max(0, x); }
    }

    public bool isEmptyAndFinished
    {
        get { return queue.Count == 0 && current == null; }
    }

    public int GetPendingMessagesCount()
    {
        return queue.Count + (current != null ? 1 : 0);
    }

    public void ShowChatFrames()
    {
        chatFrames = true;
    }

    public void HideChatFrames()
    {
        chatFrames = false;
    }

    public void ShowOnlyQuitInstructions()
    {
        onlyQuitInstructions = true;
    }

    public void FastForward()
    {
        if (!isEmptyAndFinished)
            fastForwarding = true;
    }

    public void AddCustomSkipMessage(string message)
    {
        customSkipMessages.Add(message);
    }

    public void AddOtherMessage(string label, string message)
    {
        queue.Add(new Entry { kind = EntryKind.ChatMessage, label = label, content = message, mine = false });
    }

    public void AddMyMessage(string label, string message)
    {
        queue.Add(new Entry { kind = EntryKind.ChatMessage, label = label, content = message, mine = true });
    }

    public void AddMyMessageShowInstant(string label, string message)
    {
        queue.Add(new Entry { kind = EntryKind.ChatMessage, label = label, content = message, mine = true, instant = true });
    }

    public void AddMyMessageChatOverride(string label, string message)
    {
        queue.Add(new Entry { kind = EntryKind.ChatOverride, label = label, content = message, mine = true });
    }

    public void AddOtherQuit()
    {
        queue.Add(new Entry { kind = EntryKind.Quit, mine = false, delay = 1f, delaySet = true });
    }

    public void AddMyQuit()
    {
        queue.Add(new Entry { kind = EntryKind.Quit, mine = true, delay = 1f, delaySet = true });
    }

    public void AddWait(float delay)
    {
        queue.Add(new Entry { kind = EntryKind.Wait, delay = delay, delaySet = true });
    }

    public void AddEmptyLine(float delay)
    {
        queue.Add(new Entry { kind = EntryKind.Line, delay = delay, delaySet = true });
    }

    public void AddAction(Action action)
    {
        queue.Add(new Entry { kind = EntryKind.Action, action = action });
    }

    public void AddControlCommand(string command)
    {
        queue.Add(new Entry { kind = EntryKind.Control, content = command });
    }

    public void AddTextToQueue(string text, float delay, char color, int x = 0)
    {
        queue.Add(new Entry { kind = EntryKind.Line, content = text ?? string.Empty, delay = delay, delaySet = true, textColor = color, lineX = x });
    }

    public void AddTextToQueueCentered(string text, float delay, char color)
    {
        queue.Add(new Entry { kind = EntryKind.Line, content = text ?? string.Empty, delay = delay, delaySet = true, textColor = color, centered = true });
    }

    public SHGUIprompter AddPrompterToQueue(string text, float delay, bool centered = false)
    {
        return QueuePrompter(text, delay, centered, 0.03f);
    }

    public SHGUIprompter AddPrompterToQueueFaster(string text, float delay, bool centered = false)
    {
        return QueuePrompter(text, delay, centered, 0.01f);
    }

    private SHGUIprompter QueuePrompter(string text, float delay, bool centered, float interval)
    {
        SHGUIprompter prompter = new SHGUIprompter(0, 0, 'w');
        prompter.charInterval = interval;
        prompter.SetInput(text);
        queue.Add(new Entry { kind = EntryKind.Line, prompter = prompter, view = prompter, delay = delay, delaySet = true, centered = centered });
        return prompter;
    }

    public void AddInteractivePrompterToQueue(string text, string prompt)
    {
        queue.Add(new Entry { kind = EntryKind.Interactive, content = text ?? string.Empty, label = prompt ?? string.Empty, delay = 0.5f, delaySet = true, confirmed = false });
    }

    public void AddMessageToQueue(SHGUItext text, int height, float delay, bool centered, float waitBefore)
    {
        if (waitBefore > 0f)
            AddWait(waitBefore);
        queue.Add(new Entry { kind = EntryKind.Line, view = text, prompter = text as SHGUIprompter, height = Mathf.Max(1, height), delay = delay, delaySet = true, centered = centered });
    }

    public override void Update()
    {
        base.Update();
        if (resetInputAxes)
            Input.ResetInputAxes();
        ProcessQueue();
        RefreshFrameColors();
        RefreshInstructions();
        if (!killOnEmptyQueue || fadingOut || !isEmptyAndFinished)
            return;
        if (endTimer < 0f)
            endTimer = shownSomething ? EndPause : 0f;
        if (waitForLeaveKey)
            return;
        endTimer -= Time.unscaledDeltaTime;
        if (endTimer <= 0f)
            Kill();
    }

    private void ProcessQueue()
    {
        float budget = Time.unscaledDeltaTime;
        while (true)
        {
            bool instant = fastForwarding;
            if (current == null)
            {
                if (queue.Count == 0)
                {
                    fastForwarding = false;
                    return;
                }
                current = queue[0];
                queue.RemoveAt(0);
                endTimer = -1f;
                StartEntry(current);
            }
            if (!IsActivePartDone(current))
            {
                if (!instant)
                    return;
                FinishActivePart(current);
            }
            if (!instant)
            {
                if (current.delay > budget)
                {
                    current.delay -= budget;
                    return;
                }
                budget -= current.delay;
            }
            current = null;
        }
    }

    private static bool IsActivePartDone(Entry entry)
    {
        return (entry.prompter == null || entry.prompter.IsFinished) && entry.confirmed;
    }

    private static void FinishActivePart(Entry entry)
    {
        if (entry.prompter != null)
            entry.prompter.Finish();
        entry.confirmed = true;
    }

    private void StartEntry(Entry entry)
    {
        switch (entry.kind)
        {
            case EntryKind.Line:
                BuildTextLine(entry);
                AddLine(entry);
                break;
            case EntryKind.ChatMessage:
                BuildChatMessage(entry);
                AddLine(entry);
                break;
            case EntryKind.ChatOverride:
                OverrideLastMessage(entry);
                break;
            case EntryKind.Interactive:
                BuildInteractiveLine(entry);
                AddLine(entry);
                break;
            case EntryKind.Quit:
                BuildQuitLine(entry);
                AddLine(entry);
                break;
            case EntryKind.Action:
                if (entry.action != null)
                    entry.action.Invoke();
                break;
            case EntryKind.Control:
                ExecuteCommand(entry.content);
                break;
        }
    }

    private void BuildTextLine(Entry entry)
    {
        if (entry.view == null && entry.content != null)
            entry.view = new SHGUItext(entry.content, entry.lineX, 0, entry.textColor, false);
        SHGUItext text = entry.view as SHGUItext;
        if (text == null)
            return;
        if (entry.prompter != null)
            entry.prompter.wrapWidth = Mathf.Max(1, AreaWidth - 1);
        entry.height = Mathf.Max(entry.height, text.CountLines());
        if (entry.centered)
            text.x = Mathf.Max(0, (AreaWidth - text.Width) / 2);
    }

    private void BuildChatMessage(Entry entry)
    {
        SHGUIprompter prompter = new SHGUIprompter(0, 0, 'w');
        prompter.pipeBreaks = true;
        prompter.wrapWidth = Mathf.Min(MaxChatTextWidth, AreaWidth - 6);
        prompter.SetInput(entry.content);
        if (entry.instant)
            prompter.Finish();
        int width = prompter.Width;
        int height = prompter.CountLines();
        bool withLabel = showLabels && !string.IsNullOrEmpty(entry.label);
        int labelLength = withLabel ? entry.label.Length : 0;

        SHGUIview container = new SHGUIview();
        if (chatFrames)
        {
            int boxWidth = Mathf.Max(width, labelLength) + 4;
            entry.frame = new SHGUIframe(0, 0, boxWidth - 1, height + 1, entry.mine ? 'z' : 'w', null);
            container.AddSubView(entry.frame);
            if (withLabel)
                container.AddSubView(new SHGUItext(entry.label, 2, 0, 'z', false));
            prompter.x = 2;
            prompter.y = 1;
            container.x = entry.mine ? AreaWidth - 1 - boxWidth : 1;
            entry.height = height + 3;
        }
        else
        {
            int row = 0;
            if (withLabel)
            {
                container.AddSubView(new SHGUItext(entry.label, 0, 0, 'z', false));
                row = 1;
            }
            prompter.y = row;
            container.x = entry.mine ? AreaWidth - 1 - Mathf.Max(width, labelLength) : 1;
            entry.height = height + row;
        }
        container.AddSubView(prompter);
        entry.view = container;
        entry.prompter = prompter;
        if (!entry.delaySet)
            entry.delay = ReadingPause(prompter);
    }

    private static float ReadingPause(SHGUIprompter prompter)
    {
        return Mathf.Clamp(0.6f + 0.03f * prompter.Width * prompter.CountLines(), 0.6f, 3f);
    }

    private void OverrideLastMessage(Entry entry)
    {
        Entry last = shownLines.FindLast(l => l.kind == EntryKind.ChatMessage && l.mine);
        if (last == null)
        {
            entry.kind = EntryKind.ChatMessage;
            BuildChatMessage(entry);
            AddLine(entry);
            return;
        }
        int oldHeight = last.height;
        RemoveView(last.view);
        last.content = entry.content;
        last.instant = false;
        last.delaySet = false;
        BuildChatMessage(last);
        AddSubView(last.view);
        int difference = last.height - oldHeight;
        bool after = false;
        foreach (Entry line in shownLines)
        {
            if (after)
                line.top += difference;
            if (line == last)
                after = true;
        }
        contentBottom += difference;
        entry.prompter = last.prompter;
        entry.delay = last.delay;
        Relayout();
    }

    private void BuildInteractiveLine(Entry entry)
    {
        SHGUIview container = new SHGUIview();
        container.AddSubView(new SHGUItext(entry.label, 0, 0, 'z', false));
        int promptWidth = entry.label.Length > 0 ? entry.label.Length + 1 : 0;
        SHGUIprompter prompter = new SHGUIprompter(promptWidth, 0, 'w');
        prompter.wrapWidth = Mathf.Max(1, AreaWidth - promptWidth - 1);
        prompter.SetInput(entry.content);
        prompter.charInterval = float.MaxValue;
        container.AddSubView(prompter);
        container.x = 1;
        entry.view = container;
        entry.prompter = prompter;
        entry.height = prompter.CountLines();
    }

    private void BuildQuitLine(Entry entry)
    {
        int length = Mathf.Max(1, AreaWidth / 2 - 2);
        string rule = new string('─', length);
        entry.view = new SHGUItext(rule, entry.mine ? AreaWidth - 1 - length : 1, 0, 'z', false);
        entry.height = chatFrames ? 2 : 1;
    }

    private void AddLine(Entry entry)
    {
        entry.top = contentBottom;
        contentBottom += entry.height;
        if (entry.view != null)
            AddSubView(entry.view);
        shownLines.Add(entry);
        shownSomething = true;
        Relayout();
    }

    private void Relayout()
    {
        scroll = Mathf.Max(scroll, contentBottom - maxlines);
        foreach (Entry line in shownLines.ToArray())
        {
            if (line.top - scroll < killBelowThisY && line != shownLines[shownLines.Count - 1])
            {
                if (line.view != null)
                {
                    line.view.KillInstant();
                    RemoveView(line.view);
                }
                shownLines.Remove(line);
                continue;
            }
            if (line.view != null)
                line.view.y = line.top - scroll;
        }
        lines = contentBottom - scroll;
    }

    private void KeepOnlyLastLine()
    {
        if (shownLines.Count == 0)
            return;
        Entry last = shownLines[shownLines.Count - 1];
        foreach (Entry line in shownLines)
        {
            if (line != last && line.view != null)
            {
                line.view.KillInstant();
                RemoveView(line.view);
            }
        }
        shownLines.Clear();
        shownLines.Add(last);
        scroll = 0;
        last.top = 0;
        contentBottom = last.height;
        Relayout();
    }

    private void ExecuteCommand(string command)
    {
        if (command == "nolabels")
        {
            showLabels = false;
        }
        else if (command == "onlylast")
        {
            KeepOnlyLastLine();
        }
        else if (command == "kill")
        {
            Kill();
        }
        else if (command != null && command.StartsWith("inter:"))
        {
            var effects = MonoBehaviourSingleton<Utilities.CameraEffects.CameraEffectsManager>.Instance;
            if (effects != null)
                effects[command.Substring("inter:".Length)].Play();
        }
        else
        {
            Debug.LogWarning("Unknown console command " + command);
        }
    }

    private void RefreshFrameColors()
    {
        foreach (Entry line in shownLines)
        {
            if (line.frame == null || line.prompter == null)
                continue;
            char frameColor = line.prompter.CurrentFrameColor;
            line.frame.color = frameColor != '\0' ? frameColor : (line.mine ? 'z' : 'w');
        }
    }

    private string LeaveText
    {
        get
        {
            if (leaveChatOverrideString != null)
                return leaveChatOverrideString;
            return string.IsNullOrEmpty(leaveChatLocalizedString) ? string.Empty : LocalizationManager.Instance.GetLocalized(leaveChatLocalizedString);
        }
    }

    private void RefreshInstructions()
    {
        instructions.x = AreaWidth - 2;
        instructions.y = ResolutionY - 1 - y;
        instructions.text = LeaveText;
        bool refusalShown = skipRefusal != null && !skipRefusal.remove;
        instructions.hidden = refusalShown || !(chatFrames || onlyQuitInstructions) || !(skippable || customSkipMessages.Count > 0);
    }

    private void ShowSkipRefusal()
    {
        if (skipRefusal != null)
            skipRefusal.KillInstant();
        string message = customSkipMessages[UnityEngine.Random.Range(0, customSkipMessages.Count)];
        skipRefusal = new SHGUItempview(1f);
        skipRefusal.AddSubView(new SHGUItext(message, AreaWidth - 2, ResolutionY - 1 - y, color == 'r' ? 'r' : 'w', false).GoFromRight());
        AddSubView(skipRefusal);
        PunchIn(0.8f);
        skipRefusal.PunchIn(0f);
        SHGUI.Instance.PlaySound(SHGUIsound.noescape);
    }

    private void OnSkipRequest()
    {
        if (fadingOut)
            return;
        if (current != null && current.kind == EntryKind.Interactive && !IsActivePartDone(current))
        {
            if (current.prompter.IsFinished)
                current.confirmed = true;
            else
                current.prompter.TypeCharacters(3);
            return;
        }
        if (skippable)
        {
            if (!isEmptyAndFinished)
            {
                FastForward();
                waitForLeaveKey = killOnEmptyQueue;
            }
            else
            {
                Kill();
            }
            return;
        }
        if (customSkipMessages.Count > 0)
            ShowSkipRefusal();
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        base.ReactToInputKeyboard(key);
        if (key != SHGUIinput.none)
            OnSkipRequest();
    }

    public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
        base.ReactToInputMouse(x, y, clicked, scroll);
        if (clicked)
            OnSkipRequest();
    }
}
