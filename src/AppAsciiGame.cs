using UnityEngine;

/// <summary>
/// The terminal layer of the cyberspace levels: it lies under the other views and draws nothing of
/// its own, so the level's ascii picture shows through, and it carries the texts, prompts and text
/// spam the level puts over it. Instance is the live one, null when none is on screen.
/// </summary>
public class AppAsciiGame : SHGUIview
{
    private const float TextTime = 3f;

    private const float PrompterHoldTime = 3f;

    private const float SpamDuration = 2f;

    private const float SpamInterval = 0.05f;

    private const float SpamTextTime = 0.5f;

    private static AppAsciiGame instance;

    private SHGUIview shownText;

    private SHGUIprompter prompter;

    private float prompterHold;

    private string[] spamPool;

    private float spamTimeLeft;

    private float spamTimer;

    public AppAsciiGame()
    {
        Init();
        instance = this;
        interactable = false;
        dontDrawViewsBelow = false;
        allowCursorDraw = false;
    }

    public static AppAsciiGame Instance
    {
        get { return instance != null && !instance.fadingOut && !instance.remove ? instance : null; }
    }

    /// <summary>
    /// Shows the text centred on the screen for a few seconds, in place of the text shown before.
    /// </summary>
    public SHGUIview DisplayText(string text)
    {
        if (shownText != null)
        {
            shownText.Kill();
        }
        SHGUItext textView = new SHGUItext(text, 0, SHGUI.Instance.GetCenterY());
        textView.x = (SHGUI.Instance.resolutionX - textView.Width) / 2;
        SHGUItempview holder = new SHGUItempview(TextTime);
        holder.allowCursorDraw = false;
        holder.AddSubView(textView);
        AddSubView(holder);
        shownText = holder;
        return holder;
    }

    /// <summary>
    /// Types the text out, centred below the middle of the screen, in place of the prompt shown
    /// before; it goes a few seconds after it is fully typed.
    /// </summary>
    public SHGUIprompter DisplayPrompter(string text)
    {
        if (prompter != null)
        {
            prompter.Kill();
        }
        prompter = new SHGUIprompter(0, SHGUI.Instance.GetCenterY() + 4, 'w');
        prompter.SetInput(text);
        prompter.x = (SHGUI.Instance.resolutionX - prompter.Width) / 2;
        prompter.allowCursorDraw = false;
        AddSubView(prompter);
        prompterHold = PrompterHoldTime;
        return prompter;
    }

    /// <summary>
    /// For a couple of seconds, pieces of the pool ('|' between them) flash up all over the screen.
    /// </summary>
    public void SpamWithText(string textPool)
    {
        spamPool = (textPool ?? string.Empty).Split('|');
        spamTimeLeft = SpamDuration;
        spamTimer = 0f;
    }

    public override void Update()
    {
        base.Update();
        float dt = Time.unscaledDeltaTime;

        if (prompter != null && !prompter.fadingOut && prompter.IsFinished)
        {
            prompterHold -= dt;
            if (prompterHold <= 0f)
            {
                prompter.Kill();
            }
        }

        if (spamTimeLeft > 0f && !fadingOut)
        {
            spamTimeLeft -= dt;
            spamTimer -= dt;
            while (spamTimer <= 0f)
            {
                spamTimer += SpamInterval;
                AddSpamText();
            }
        }
    }

    private void AddSpamText()
    {
        string piece = spamPool[Random.Range(0, spamPool.Length)];
        SHGUItext textView = new SHGUItext(piece, 0, Random.Range(0, SHGUI.Instance.resolutionY), 'w', true);
        textView.x = Random.Range(0, Mathf.Max(1, SHGUI.Instance.resolutionX - textView.Width + 1));
        SHGUItempview holder = new SHGUItempview(SpamTextTime);
        holder.allowCursorDraw = false;
        holder.PunchIn(1f);
        holder.AddSubView(textView);
        AddSubView(holder);
    }
}
