using UnityEngine;

/// <summary>
/// A framed text over the game, placed by its alignment on the middle row. It appears after waitBeforeDisplay
/// seconds; with moveToTop it keeps itself at the top of the view stack. An interactable popup closes on a key and
/// shows the key instruction under its box unless told not to; another one stays until it is killed.
/// </summary>
public class APPingamepopup : SHGUIview
{
    public bool moveToTop;
    public float waitBeforeDisplay = 0.5f;

    private readonly SHGUIview box;
    private readonly SHGUIview instructions;
    private bool showInstructions = true;
    private bool displayed;

    public APPingamepopup(string text, SHAlign align, bool blinking)
    {
        Init();
        text = text ?? string.Empty;
        dontDrawViewsBelow = false;
        allowCursorDraw = false;
        interactable = false;

        int resolutionX = SHGUI.Instance.resolutionX;
        SHGUItext content = new SHGUItext(text, 2, 1, 'w', false);
        content.pipeBreaks = true;
        int width = content.Width;
        int height = content.CountLines();
        int boxWidth = width + 4;
        if (align == SHAlign.Left)
            x = 1;
        else if (align == SHAlign.Right)
            x = resolutionX - 1 - boxWidth;
        else
            x = (resolutionX - boxWidth) / 2;
        y = SHGUI.Instance.GetCenterY() - (height + 2) / 2;

        box = AddSubView(blinking ? new SHGUIblinkview(0.2f) : new SHGUIview());
        box.AddSubView(new SHGUIrect(0, 0, boxWidth - 1, height + 1, '0', ' ', 2));
        box.AddSubView(new SHGUIframe(0, 0, boxWidth - 1, height + 1, 'w', null));
        box.AddSubView(content);

        string prompt = LocalizationManager.Instance.GetLocalized("press any key");
        instructions = AddSubView(new SHGUItext(prompt, Mathf.Max(0, (boxWidth - prompt.Length) / 2), height + 2, 'z', false));
        instructions.hidden = true;
        hidden = true;
    }

    public APPingamepopup SetInteractable(bool value)
    {
        interactable = value;
        return this;
    }

    public APPingamepopup SetShowInstructions(bool value)
    {
        showInstructions = value;
        return this;
    }

    public override void Update()
    {
        if (!displayed)
        {
            waitBeforeDisplay -= Time.unscaledDeltaTime;
            if (waitBeforeDisplay > 0f)
                return;
            displayed = true;
            hidden = false;
            PunchIn(0f);
        }
        base.Update();
        instructions.hidden = !(interactable && showInstructions);
        if (moveToTop && !fadingOut)
        {
            var views = SHGUI.Instance.views;
            int index = views.IndexOf(this);
            if (index >= 0 && index != views.Count - 1)
            {
                views.RemoveAt(index);
                views.Add(this);
            }
        }
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        base.ReactToInputKeyboard(key);
        if (displayed && interactable && !fadingOut && key != SHGUIinput.none)
            Kill();
    }
}
