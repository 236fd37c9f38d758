using UnityEngine;

/// <summary>
/// Popups of one message spread over the screen, faster and faster, until the screen is covered; then it closes
/// by itself. The number given first is how many popups stand at once when it opens. A skippable flood closes on
/// a key; another one answers a key with the refusal sound.
/// </summary>
public class APPpopupflood : SHGUIview
{
    public bool skippable = true;

    private const int MaxPopups = 48;
    private const float FirstInterval = 0.6f;
    private const float Acceleration = 0.85f;
    private const float MinInterval = 0.03f;
    private const float Hold = 1.5f;

    private readonly string message;
    private int count;
    private float interval = FirstInterval;
    private float timer;
    private float hold = Hold;

    public APPpopupflood(int popupsAtStart, string message)
    {
        Init();
        this.message = message ?? string.Empty;
        allowCursorDraw = false;
        for (int i = 0; i < popupsAtStart; i++)
            AddPopup();
    }

    public override void Update()
    {
        base.Update();
        if (fadingOut)
            return;
        if (count >= MaxPopups)
        {
            hold -= Time.unscaledDeltaTime;
            if (hold <= 0f)
                Kill();
            return;
        }
        timer += Time.unscaledDeltaTime;
        while (timer >= interval && count < MaxPopups)
        {
            timer -= interval;
            interval = Mathf.Max(MinInterval, interval * Acceleration);
            AddPopup();
        }
    }

    private void AddPopup()
    {
        SHGUItext text = new SHGUItext(message, 2, 1, count % 2 == 0 ? 'w' : 'r', false);
        text.pipeBreaks = true;
        text.wrapWidth = SHGUI.Instance.resolutionX - 6;
        int width = text.Width + 4;
        int height = text.CountLines() + 2;
        SHGUIview popup = new SHGUIview();
        popup.x = Random.Range(0, Mathf.Max(1, SHGUI.Instance.resolutionX - width + 1));
        popup.y = Random.Range(0, Mathf.Max(1, SHGUI.Instance.resolutionY - height + 1));
        popup.AddSubView(new SHGUIrect(0, 0, width - 1, height - 1, '0', ' ', 2));
        popup.AddSubView(new SHGUIframe(0, 0, width - 1, height - 1, text.color, null));
        popup.AddSubView(text);
        AddSubView(popup);
        popup.ForceFadeRecursive(1f);
        SHGUI.Instance.PlaySound(SHGUIsound.incomingmessage);
        count++;
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        base.ReactToInputKeyboard(key);
        if (fadingOut || key == SHGUIinput.none)
            return;
        if (skippable)
            Kill();
        else
            SHGUI.Instance.PlaySound(SHGUIsound.noescape);
    }
}
