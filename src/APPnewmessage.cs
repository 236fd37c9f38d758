using UnityEngine;

/// <summary>
/// A new message being written: a framed box in the middle of the screen in which the message is typed out as the
/// player types, a few characters a key. Once it is all written, the next key sends it and the box closes.
/// </summary>
public class APPnewmessage : SHGUIview
{
    private const int MaxWidth = 40;
    private const int CharactersPerKey = 3;

    private readonly SHGUIprompter text;
    private readonly SHGUIview instructions;
    private int writtenFrame = -1;

    public APPnewmessage(string message)
    {
        Init();
        allowCursorDraw = false;
        text = new SHGUIprompter(2, 1, 'w');
        text.pipeBreaks = true;
        text.wrapWidth = MaxWidth;
        text.charInterval = float.MaxValue;
        text.SetInput(message);
        int width = text.Width + 4;
        int height = text.CountLines() + 2;
        x = (SHGUI.Instance.resolutionX - width) / 2;
        y = (SHGUI.Instance.resolutionY - height) / 2;
        AddSubView(new SHGUIrect(0, 0, width - 1, height - 1, '0', ' ', 2));
        AddSubView(new SHGUIframe(0, 0, width - 1, height - 1, 'z', null));
        AddSubView(text);
        string prompt = LocalizationManager.Instance.GetLocalized("press any key");
        instructions = AddSubView(new SHGUItext(prompt, width - 1, height, 'z', false).GoFromRight());
        instructions.hidden = true;
    }

    public override void Update()
    {
        base.Update();
        if (text.IsFinished && writtenFrame < 0)
        {
            writtenFrame = Time.frameCount;
            instructions.hidden = false;
            instructions.PunchIn(0f);
        }
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        base.ReactToInputKeyboard(key);
        if (fadingOut || key == SHGUIinput.none)
            return;
        if (!text.IsFinished)
            text.TypeCharacters(CharactersPerKey);
        else if (writtenFrame < Time.frameCount)
            Kill();
    }
}
