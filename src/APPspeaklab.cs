using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The speak lab: the machine's lines are typed out one under another in the middle of the screen (a key shows
/// a line whole), then the player's turn: a box with the phrase to repeat, in which only the phrase's next
/// character is taken (in any case), a wrong one flashes the frame red, and Enter sends the phrase once it is
/// all typed. A yes/no question waits for its answer. When the column passes the bottom it scrolls up.
/// </summary>
public class APPspeaklab : SHGUIview
{
    public List<SHGUIview> views = new List<SHGUIview>();

    private const int Top = 3;
    private const int Gap = 1;
    private const int LineWidth = 56;
    private const float ReadingPause = 0.5f;
    private const float WrongKeyFlash = 0.3f;

    private readonly List<int> heights = new List<int>();
    private float openingSpeed = -1f;

    private SHGUIprompter typing;
    private float readFor;
    private SHGUIchoice choice;
    private string phrase;
    private int typedCount;
    private bool sent;
    private float wrongKeyFor;
    private SHGUItext phraseText;
    private SHGUIframe phraseFrame;

    public APPspeaklab()
    {
        Init();
        allowCursorDraw = false;
        dontDrawViewsBelow = false;
    }

    public void AddPrompter(string content)
    {
        SHGUIprompter prompter = new SHGUIprompter((SHGUI.Instance.resolutionX - LineWidth) / 2, 0, 'w');
        prompter.wrapWidth = LineWidth;
        prompter.CenterTextForLineLength(LineWidth);
        prompter.SetInput(content);
        AddEntry(prompter, prompter.CountLines());
        typing = prompter;
    }

    public void AddChat(string content, bool interactive)
    {
        SHGUIview box = new SHGUIview();
        if (interactive)
        {
            string plain = Regex.Replace(content ?? string.Empty, @"\^[CFMWw].|\^[HO]", string.Empty);
            phraseText = new SHGUItext(plain, 2, 1, 'w');
            phraseText.wrapWidth = LineWidth;
            int width = phraseText.Width;
            int lines = phraseText.CountLines();
            phraseFrame = new SHGUIframe(0, 0, width + 3, lines + 1, 'z');
            box.AddSubView(new SHGUIrect(0, 0, width + 3, lines + 1, '0', ' ', 2));
            box.AddSubView(phraseFrame);
            box.AddSubView(phraseText);
            box.x = (SHGUI.Instance.resolutionX - width - 4) / 2;
            AddEntry(box, lines + 2);
            phrase = plain;
            typedCount = 0;
            sent = false;
            wrongKeyFor = 0f;
            ShowTyped();
            return;
        }
        SHGUIprompter text = new SHGUIprompter(2, 1, 'w');
        text.wrapWidth = LineWidth;
        text.SetInput(content);
        int textWidth = text.Width;
        int textLines = text.CountLines();
        box.AddSubView(new SHGUIrect(0, 0, textWidth + 3, textLines + 1, '0', ' ', 2));
        box.AddSubView(new SHGUIframe(0, 0, textWidth + 3, textLines + 1, 'w'));
        box.AddSubView(text);
        box.x = (SHGUI.Instance.resolutionX - textWidth - 4) / 2;
        AddEntry(box, textLines + 2);
        typing = text;
    }

    public SHGUIchoice AddSpoilerChoice()
    {
        SHGUIchoice newChoice = new SHGUIchoice(string.Empty);
        AddEntry(newChoice, 5);
        choice = newChoice;
        return newChoice;
    }

    // Takes every line away; the lines added afterwards open at the given fade-in speed.
    public void ClearViews(float openingSpeedAfterwards)
    {
        foreach (SHGUIview view in views)
            view.Kill();
        Forget();
        openingSpeed = openingSpeedAfterwards;
    }

    // Takes every line away with a slow fade.
    public void SoftClear()
    {
        foreach (SHGUIview view in views)
        {
            view.overrideFadeOutSpeed = 1f;
            view.Kill();
        }
        Forget();
    }

    /// <summary>
    /// Makes the lines flash in again from black, or from half their brightness when light. With onlyWhenOnTop
    /// nothing happens while another view is drawn over the lab in its parent.
    /// </summary>
    public void Punch(bool onlyWhenOnTop = false, bool light = false)
    {
        if (onlyWhenOnTop && parent != null && parent.children[parent.children.Count - 1] != this)
            return;
        foreach (SHGUIview view in views)
            view.PunchIn(light ? 0.5f : 0f);
    }

    /// <summary>
    /// True when no cleared line is still fading out and the last line is done: typed out and read, its phrase
    /// sent, or its question answered.
    /// </summary>
    public bool IsLastViewComplete()
    {
        foreach (SHGUIview child in children)
            if (child.fadingOut)
                return false;
        if (choice != null)
            return choice.Answered;
        if (phrase != null)
            return sent;
        if (typing != null)
            return typing.IsFinished && readFor >= ReadingPause;
        return true;
    }

    private void AddEntry(SHGUIview view, int height)
    {
        typing = null;
        choice = null;
        phrase = null;
        readFor = 0f;
        if (openingSpeed > 0f)
            view.overrideFadeInSpeed = openingSpeed;
        views.Add(view);
        heights.Add(height);
        AddSubView(view);
        Layout();
    }

    private void Forget()
    {
        views.Clear();
        heights.Clear();
        typing = null;
        choice = null;
        phrase = null;
    }

    private void Layout()
    {
        int total = -Gap;
        foreach (int height in heights)
            total += height + Gap;
        int y = Mathf.Min(Top, SHGUI.Instance.resolutionY - 1 - total);
        for (int i = 0; i < views.Count; i++)
        {
            views[i].y = y;
            y += heights[i] + Gap;
        }
    }

    public override void Update()
    {
        base.Update();
        Layout();
        if (fadingOut)
            return;
        if (typing != null)
        {
            if (!typing.IsFinished)
            {
                if (Input.inputString.Length > 0 || Input.GetKeyDown(KeyCode.Return))
                    typing.Finish();
            }
            else
            {
                readFor += Time.unscaledDeltaTime;
            }
        }
        if (phrase != null && !sent)
            ReadPhrase();
    }

    private void ReadPhrase()
    {
        wrongKeyFor -= Time.unscaledDeltaTime;
        foreach (char c in Input.inputString)
        {
            if (char.IsControl(c) || typedCount >= phrase.Length)
                continue;
            if (char.ToUpperInvariant(c) == char.ToUpperInvariant(phrase[typedCount]))
                typedCount++;
            else
                wrongKeyFor = WrongKeyFlash;
        }
        if (typedCount >= phrase.Length && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)))
            sent = true;
        ShowTyped();
    }

    // The typed part of the phrase in white, the rest in grey; the frame is red for a moment after a wrong key.
    private void ShowTyped()
    {
        phraseText.text = "^Cw" + phrase.Substring(0, typedCount) + "^Cz" + phrase.Substring(typedCount);
        phraseFrame.color = wrongKeyFor > 0f ? 'r' : typedCount >= phrase.Length ? 'w' : 'z';
    }
}
