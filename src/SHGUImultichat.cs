using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chat bubbles shown one after another, centred on the view's position. Each bubble types its text out; an
/// interactive one then waits for a key, another one stays for a reading pause. `finished` is set after the last.
/// </summary>
public class SHGUImultichat : SHGUIview
{
    public bool finished;

    private const int MaxTextWidth = 40;

    private readonly List<string> contents = new List<string>();
    private readonly List<bool> interactiveFlags = new List<bool>();
    private int index = -1;
    private SHGUIview bubble;
    private SHGUIprompter prompter;
    private float pause;

    public SHGUImultichat()
    {
        Init();
        allowCursorDraw = false;
    }

    public void AddChat(string content, bool interactive)
    {
        contents.Add(content ?? string.Empty);
        interactiveFlags.Add(interactive);
        finished = false;
    }

    public override void Update()
    {
        base.Update();
        if (finished || fadingOut)
            return;
        if (prompter == null)
        {
            ShowNext();
            return;
        }
        if (!prompter.IsFinished)
            return;
        if (interactiveFlags[index])
        {
            if (Input.inputString.Length > 0 || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(0))
                ShowNext();
            return;
        }
        pause -= Time.unscaledDeltaTime;
        if (pause <= 0f)
            ShowNext();
    }

    private void ShowNext()
    {
        if (bubble != null)
            bubble.Kill();
        bubble = null;
        prompter = null;
        index++;
        if (index >= contents.Count)
        {
            finished = true;
            return;
        }
        prompter = new SHGUIprompter(2, 1, 'w');
        prompter.pipeBreaks = true;
        prompter.wrapWidth = MaxTextWidth;
        prompter.SetInput(contents[index]);
        int width = prompter.Width;
        int height = prompter.CountLines();
        bubble = new SHGUIview();
        bubble.x = -(width + 4) / 2;
        bubble.y = -(height + 2) / 2;
        bubble.AddSubView(new SHGUIrect(0, 0, width + 3, height + 1, '0', ' ', 2));
        bubble.AddSubView(new SHGUIframe(0, 0, width + 3, height + 1, 'w', null));
        bubble.AddSubView(prompter);
        AddSubView(bubble);
        pause = Mathf.Clamp(0.5f + 0.04f * width * height, 0.5f, 3f);
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        if (bubble != null && prompter != null)
        {
            char frame = prompter.CurrentFrameColor;
            foreach (SHGUIview child in bubble.children)
                if (child is SHGUIframe)
                    child.color = frame != '\0' ? frame : 'w';
        }
        base.Redraw(offx, offy);
    }
}
