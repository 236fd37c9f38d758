using System;
using UnityEngine;

/// <summary>
/// A chat bubble: a frame from (x, y), its label on the top edge and the content typed out inside, cut into lines
/// of the set width; the lines are aligned left, centred or right inside the box. ^Fx in the content sets the
/// frame's colour. An interactive window, once typed, waits for a key (the instruction under the box says so
/// when showInstructions), and a key while it types shows the whole text; another window stays for a reading
/// pause. Then `finished` is set and the callback given to the constructor runs.
/// </summary>
public class SHGUIguruchatwindow : SHGUIview
{
    public bool finished;
    public bool showInstructions = true;
    public SHGUIprompter textElement;

    private const int Margin = 2;

    private readonly Action onFinished;
    private readonly SHGUItext labelText;
    private readonly SHGUItext instructions;
    private SHGUIrect back;
    private SHGUIframe frame;
    private int boxWidth;
    private int boxHeight;
    private SHAlign align = SHAlign.Left;
    private bool interactive;
    private int width;
    private float pause = -1f;
    private int typedFrame = -1;

    public SHGUIguruchatwindow(Action onFinished = null)
    {
        Init();
        this.onFinished = onFinished;
        allowCursorDraw = false;
        dontDrawViewsBelow = false;
        labelText = AddSubView(new SHGUItext(string.Empty, Margin, 0, 'z', false)) as SHGUItext;
        textElement = AddSubView(new SHGUIprompter(Margin, 1, 'w')) as SHGUIprompter;
        textElement.pipeBreaks = true;
        instructions = AddSubView(new SHGUItext(LocalizationManager.Instance.GetLocalized("press any key"), 0, 0, 'z', false).GoFromRight()) as SHGUItext;
        instructions.hidden = true;
        SetWidth(0);
        Layout();
    }

    public SHGUIguruchatwindow SetAlign(SHAlign newAlign)
    {
        align = newAlign;
        return this;
    }

    public SHGUIguruchatwindow SetInteractive()
    {
        interactive = true;
        return this;
    }

    // The text's line width; 0 lets lines run to the width of the screen.
    public SHGUIguruchatwindow SetWidth(int newWidth)
    {
        width = newWidth;
        int screenWidth = (SHGUI.Instance != null ? SHGUI.Instance.resolutionX : 64) - 2 * Margin;
        textElement.wrapWidth = width > 0 ? Mathf.Min(width, screenWidth) : screenWidth;
        return this;
    }

    public SHGUIguruchatwindow SetContent(string content)
    {
        textElement.SetInput(content);
        finished = false;
        pause = -1f;
        typedFrame = -1;
        return this;
    }

    public SHGUIguruchatwindow SetLabel(string label)
    {
        labelText.text = label ?? string.Empty;
        return this;
    }

    // Comes on screen at once, with its whole text.
    public SHGUIguruchatwindow ShowInstantPunchIn()
    {
        FastForward();
        ForceFadeRecursive(1f);
        return this;
    }

    // Shows the whole text now.
    internal void FastForward()
    {
        if (!textElement.IsFinished)
        {
            textElement.Finish();
            typedFrame = Time.frameCount;
        }
    }

    internal int BoxWidth
    {
        get { return Mathf.Max(TextWidth, labelText.text.Length) + 2 * Margin; }
    }

    internal int BoxHeight
    {
        get { return textElement.CountLines() + 2; }
    }

    private int TextWidth
    {
        get { return width > 0 ? textElement.wrapWidth : textElement.Width; }
    }

    public override void Update()
    {
        base.Update();
        Layout();
        if (finished || fadingOut)
            return;
        if (!textElement.IsFinished)
        {
            if (interactive && KeyPressed())
                FastForward();
            return;
        }
        if (typedFrame < 0)
            typedFrame = Time.frameCount;
        if (interactive)
        {
            instructions.hidden = !showInstructions;
            if (typedFrame < Time.frameCount && KeyPressed())
                Finish();
            return;
        }
        if (pause < 0f)
            pause = Mathf.Clamp(0.5f + 0.04f * textElement.Width * textElement.CountLines(), 0.5f, 3f);
        pause -= Time.unscaledDeltaTime;
        if (pause <= 0f)
            Finish();
    }

    public override void Redraw(int offx, int offy)
    {
        Layout();
        base.Redraw(offx, offy);
    }

    private void Finish()
    {
        finished = true;
        instructions.hidden = true;
        if (onFinished != null)
            onFinished();
    }

    private static bool KeyPressed()
    {
        return Input.inputString.Length > 0 || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)
            || Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(0);
    }

    private void Layout()
    {
        if (back == null || boxWidth != BoxWidth || boxHeight != BoxHeight)
        {
            boxWidth = BoxWidth;
            boxHeight = BoxHeight;
            if (back != null)
            {
                RemoveView(back);
                RemoveView(frame);
            }
            frame = AddSubViewBottom(new SHGUIframe(0, 0, boxWidth - 1, boxHeight - 1, 'w', null)) as SHGUIframe;
            back = AddSubViewBottom(new SHGUIrect(0, 0, boxWidth - 1, boxHeight - 1, '0', ' ', 2)) as SHGUIrect;
            frame.fade = fade;
            back.fade = fade;
        }
        char frameColor = textElement.CurrentFrameColor;
        frame.color = frameColor != '\0' ? frameColor : 'w';
        int lineWidth = TextWidth;
        textElement.x = Margin;
        if (align == SHAlign.Center)
            textElement.CenterTextForLineLength(lineWidth);
        else if (align == SHAlign.Right)
            textElement.x = Margin + lineWidth - 1;
        if (align == SHAlign.Right)
            textElement.GoFromRight();
        instructions.x = boxWidth - 1;
        instructions.y = boxHeight;
    }
}
