using System;
using UnityEngine;

/// <summary>
/// A yes/no question in a box centred on (x, y). Left/Right (or Up/Down) move between the answers, Enter picks
/// the highlighted one, and the Y and N keys answer at once. The keys are read by the choice itself, so it also
/// works as a sub view of another view; it answers once, and only after it has faded in.
/// </summary>
public class SHGUIchoice : SHGUIview
{
    private const int MaxQuestionWidth = 56;

    private readonly SHGUItext yesText;
    private readonly SHGUItext noText;
    private readonly string yesLabel;
    private readonly string noLabel;
    private Action onYes;
    private Action onNo;
    private bool yesSelected = true;
    private bool answered;

    public SHGUIchoice(string question, int x = 32, int y = 12)
    {
        Init();
        SHGUItext questionText = new SHGUItext(question ?? string.Empty, 2, 1, 'w');
        questionText.wrapWidth = MaxQuestionWidth;
        int lines = questionText.CountLines();

        yesLabel = LocalizationManager.Instance.GetLocalized("YES");
        noLabel = LocalizationManager.Instance.GetLocalized("NO");
        int optionsWidth = yesLabel.Length + noLabel.Length + 8;
        int innerWidth = Mathf.Max(questionText.Width, optionsWidth);
        int width = innerWidth + 4;
        int height = lines + 4;

        this.x = x - width / 2;
        this.y = y - height / 2;

        questionText.CenterTextForLineLength(innerWidth);
        AddSubView(new SHGUIrect(0, 0, width - 1, height - 1, '0', ' ', 2));
        AddSubView(new SHGUIframe(0, 0, width - 1, height - 1, 'z'));
        AddSubView(questionText);

        int optionsX = 2 + (innerWidth - optionsWidth) / 2;
        yesText = AddSubView(new SHGUItext(string.Empty, optionsX, lines + 2, 'w')) as SHGUItext;
        noText = AddSubView(new SHGUItext(string.Empty, optionsX + yesLabel.Length + 5, lines + 2, 'w')) as SHGUItext;
        RefreshOptions();
    }

    public SHGUIchoice SetOnYes(Action action)
    {
        onYes = action;
        return this;
    }

    public SHGUIchoice SetOnNo(Action action)
    {
        onNo = action;
        return this;
    }

    public bool Answered
    {
        get { return answered; }
    }

    private void RefreshOptions()
    {
        yesText.text = yesSelected ? "[" + yesLabel + "]" : " " + yesLabel + " ";
        yesText.color = yesSelected ? 'w' : 'z';
        noText.text = yesSelected ? " " + noLabel + " " : "[" + noLabel + "]";
        noText.color = yesSelected ? 'z' : 'w';
    }

    public override void Update()
    {
        base.Update();
        if (answered || fadingOut || hidden || VisibleFade < 1f)
            return;

        if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow)
            || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow))
        {
            yesSelected = !yesSelected;
            RefreshOptions();
        }
        else if (Input.GetKeyDown(KeyCode.Y))
        {
            Answer(true);
        }
        else if (Input.GetKeyDown(KeyCode.N))
        {
            Answer(false);
        }
        else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            Answer(yesSelected);
        }
    }

    private void Answer(bool yes)
    {
        answered = true;
        yesSelected = yes;
        RefreshOptions();
        Action action = yes ? onYes : onNo;
        if (action != null)
            action();
    }
}
