using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A message box over the views below, by default the incoming-message notice. Enter or any typed key opens
/// (reads) the message: the box and the views below it are killed, so the queued chat comes next. Esc dismisses
/// it instead and skips as many queued views as SetQueueSkips says; with restrict instructions, dismissing is
/// refused with one of them. With a timeout the box closes by itself. OnDismiss runs when the box closes on a key.
/// </summary>
public class APPmessage : SHGUIview
{
    public System.Action OnDismiss;

    private int queueSkips = 1;
    private float timeOut;
    private bool doTimeOut;
    private bool restrictDismissing;
    private bool closed;
    private readonly List<string> restrictedInstructions = new List<string>();
    private SHGUIview restrictInstruction;
    private int instructionX;
    private int instructionY;

    private readonly SHGUIview back;
    private readonly SHGUIview frame;
    private readonly SHGUIview text;
    private readonly SHGUIview instructions;
    private readonly SHGUIblinkview blink;

    public APPmessage(string message = null)
    {
        Init();
        if (message == null)
            message = LocalizationManager.Instance.GetLocalized("ConsoleScriptBase.01.INCOMING_MESSAGE");
        string prompt = LocalizationManager.Instance.GetLocalized("press any key");
        int width = Mathf.Max(prompt.Length, message.Length);
        int resolutionX = SHGUI.Instance != null ? SHGUI.Instance.resolutionX : 64;

        x = resolutionX / 2 - width / 2;
        y = 9;
        allowCursorDraw = false;
        dontDrawViewsBelow = false;

        blink = new SHGUIblinkview(0.6f).SetFlipped();
        back = AddSubView(new SHGUIrect(-3, -1, width + 4, 3, '0', '▒', 2));
        frame = AddSubView(new SHGUIframe(-2, -1, width + 3, 3, 'z', null));
        AddSubView(blink);
        text = blink.AddSubView(new SHGUItext(message, (width - message.Length) / 2, 1, 'w', false));
        instructions = AddSubView(new SHGUItext(prompt, (width - prompt.Length) / 2, 3, 'z', false));
        instructions.hidden = true;
        instructionX = width;
        instructionY = 3;

        AddSubView(new SHGUIplaysound(SHGUIsound.incomingmessage));
    }

    public APPmessage SetQueueSkips(int skips)
    {
        queueSkips = skips;
        return this;
    }

    public APPmessage SetTimeOut(float time)
    {
        timeOut = time;
        doTimeOut = true;
        blink.blinkTime = 0.3f;
        return this;
    }

    public APPmessage SetRed()
    {
        frame.SetColorRecursive('r');
        text.SetColorRecursive('r');
        instructions.SetColorRecursive('r');
        color = 'r';
        return this;
    }

    public APPmessage AddRestrictInstruction(string instruction)
    {
        restrictedInstructions.Add(instruction);
        restrictDismissing = true;
        return this;
    }

    public override void Update()
    {
        base.Update();
        if (doTimeOut)
        {
            instructions.hidden = true;
            back.hidden = true;
        }
        else if (restrictInstruction != null && !restrictInstruction.remove)
        {
            instructions.hidden = true;
        }
        else if (blink.BlinkCounter >= 5 && instructions.hidden)
        {
            instructions.hidden = false;
            instructions.PunchIn(0f);
        }

        if (!doTimeOut || fade < 0.99f || fadingOut)
            return;
        timeOut -= Time.unscaledDeltaTime;
        if (timeOut < 0f)
        {
            doTimeOut = false;
            Kill();
        }
    }

    private void Read()
    {
        Close();
        SHGUI.Instance.AddViewOnTop(new APPkill());
    }

    private void Dismiss()
    {
        if (restrictDismissing)
        {
            Refuse();
            return;
        }
        Close();
        for (int i = 0; i < queueSkips; i++)
        {
            SHGUIview skipped = SHGUI.Instance.PopViewFromQueue();
            if (skipped != null)
                skipped.KillInstant();
        }
    }

    private void Close()
    {
        closed = true;
        Kill();
        if (OnDismiss != null)
            OnDismiss.Invoke();
    }

    private void Refuse()
    {
        if (restrictInstruction != null)
            restrictInstruction.KillInstant();
        string instruction = restrictedInstructions[Random.Range(0, restrictedInstructions.Count)];
        restrictInstruction = new SHGUItempview(1f);
        restrictInstruction.AddSubView(new SHGUItext(instruction, instructionX, instructionY, color == 'r' ? 'r' : 'w', false).GoFromRight());
        AddSubView(restrictInstruction);
        PunchIn(0.8f);
        restrictInstruction.PunchIn(0f);
        SHGUI.Instance.PlaySound(SHGUIsound.noescape);
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        base.ReactToInputKeyboard(key);
        if (closed || fadingOut || blink.BlinkCounter < 1)
            return;
        if (key == SHGUIinput.esc)
            Dismiss();
        else if (key == SHGUIinput.enter || key == SHGUIinput.any)
            Read();
        Input.ResetInputAxes();
    }

    public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
        base.ReactToInputMouse(x, y, clicked, scroll);
        if (clicked && !closed && !fadingOut && blink.BlinkCounter >= 1)
            Read();
    }
}
