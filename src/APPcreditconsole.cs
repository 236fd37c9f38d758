using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The credits roll: after the start delay the messages before the start index appear at once, then the others
/// one line at a time, each new line at the bottom pushing the earlier ones up. A few seconds after the last line
/// the console closes itself. Unless muted, every new line ticks; `center` centres the lines; menu credits show
/// the quit instruction and close on Esc; without allowTutorial no tutorial hint shows while the credits roll.
/// </summary>
public class APPcreditconsole : SHGUIview
{
    private const float LineTime = 0.4f;
    private const float EndHold = 3f;

    public bool mute;
    public bool center = true;
    public bool allowTutorial = true;
    public bool isMenuCredits;

    private readonly List<string> messages = new List<string>();
    private float startDelay;
    private int startIndex;
    private int shown;
    private float timer;
    private bool started;

    public APPcreditconsole()
    {
        Init();
        allowCursorDraw = false;
    }

    // The sub views (the credits' music) start when the console comes on screen.
    public override void OnEnter()
    {
        foreach (SHGUIview child in children)
            child.OnEnter();
    }

    public void AddMessageToDisplay(string message)
    {
        messages.Add(message ?? string.Empty);
    }

    public void SetStartDelay(float delay)
    {
        startDelay = delay;
    }

    public void SetStartIndex(int index)
    {
        startIndex = index;
    }

    public override void Update()
    {
        base.Update();
        if (fadingOut)
            return;
        if (!allowTutorial && TutorialManager.CURRENT != null)
            TutorialManager.CURRENT.ResetTutorialMessage();
        startDelay -= Time.unscaledDeltaTime;
        if (startDelay > 0f)
            return;
        if (!started)
        {
            started = true;
            shown = Mathf.Min(startIndex, messages.Count);
            timer = LineTime;
        }
        timer -= Time.unscaledDeltaTime;
        if (shown < messages.Count)
        {
            if (timer <= 0f)
            {
                shown++;
                timer = LineTime;
                if (!mute)
                    SHGUI.Instance.PlaySound(SHGUIsound.redtick);
            }
        }
        else if (timer <= -EndHold)
        {
            Kill();
        }
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        float visible = VisibleFade;
        int resX = SHGUI.Instance.resolutionX;
        int bottom = SHGUI.Instance.resolutionY - 2;
        for (int i = shown - 1; i >= 0 && bottom - (shown - 1 - i) >= 0; i--)
        {
            string line = messages[i];
            int lineX = center ? (resX - line.Length) / 2 : 1;
            SHGUI.Instance.DrawText(line, offx + x + lineX, offy + y + bottom - (shown - 1 - i), color, visible, ' ', false, false);
        }
        if (isMenuCredits)
        {
            string instruction = SHGUI.NonBreakingSpace + LocalizationManager.Instance.GetLocalized("CANCEL_INPUT") + SHGUI.NonBreakingSpace;
            SHGUI.Instance.DrawText(instruction, offx + x + resX - 3, offy + y + bottom + 1, 'z', visible, ' ', false, true);
        }
        base.Redraw(offx, offy);
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (!fadingOut && isMenuCredits && key == SHGUIinput.esc)
            Kill();
    }
}
