using UnityEngine;

/// <summary>
/// A full-screen text typed out line after line ('|' breaks a line), every line centred and the block in the middle
/// of the screen. endingDelay seconds after the last character it closes itself; Enter finishes the typing at once
/// and Esc closes it.
/// </summary>
public class APPprompterlines : SHGUIview
{
    public float endingDelay;

    private readonly SHGUIprompter prompter;
    private float waited;

    public APPprompterlines(string text)
    {
        Init();
        allowCursorDraw = false;
        prompter = new SHGUIprompter(0, 0, 'w');
        prompter.pipeBreaks = true;
        prompter.SetInput(text);
        prompter.CenterTextForLineLength(SHGUI.Instance.resolutionX);
        prompter.y = (SHGUI.Instance.resolutionY - prompter.CountLines()) / 2;
        AddSubView(prompter);
    }

    public override void Update()
    {
        base.Update();
        if (fadingOut || !prompter.IsFinished)
            return;
        waited += Time.unscaledDeltaTime;
        if (waited >= endingDelay)
            Kill();
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (fadingOut)
            return;
        if (key == SHGUIinput.esc)
            Kill();
        else if (key == SHGUIinput.enter)
            prompter.Finish();
    }
}
