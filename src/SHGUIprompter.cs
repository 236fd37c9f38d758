using UnityEngine;

/// <summary>
/// A text that types itself out, one character after another. ^Mn in the text sets the writing speed (0 is the
/// normal pace, higher is slower), ^Wn and ^wn hold the typing for a while.
/// </summary>
public class SHGUIprompter : SHGUItext
{
    public char backColor = '0';
    public int writingSpeed;

    internal float charInterval = 0.03f;

    private int revealed;
    private float timer;

    public SHGUIprompter(int x, int y, char color) : base(string.Empty, x, y, color, false)
    {
    }

    public void SetInput(string input)
    {
        text = input ?? string.Empty;
        revealed = 0;
        timer = 0f;
    }

    protected override int Revealed
    {
        get { return revealed; }
    }

    internal bool IsFinished
    {
        get { return revealed >= VisibleGlyphCount; }
    }

    internal void Finish()
    {
        revealed = VisibleGlyphCount;
    }

    // Types the next few characters, as a key press does in an interactive prompt.
    internal void TypeCharacters(int count)
    {
        int total = VisibleGlyphCount;
        while (count > 0 && revealed < total)
        {
            Glyph g = glyphs[revealed++];
            if (!g.control && !g.newline)
                count--;
        }
    }

    public override void Update()
    {
        base.Update();
        int total = VisibleGlyphCount;
        if (revealed >= total)
            return;
        timer += Time.unscaledDeltaTime;
        while (revealed < total)
        {
            Glyph g = glyphs[revealed];
            float cost = g.control ? g.pause : charInterval * (1 + writingSpeed);
            if (timer < cost)
                break;
            timer -= cost;
            if (g.control && g.speed >= 0)
                writingSpeed = g.speed;
            revealed++;
        }
    }

    public override void Redraw(int offx, int offy)
    {
        if (!hidden && backColor != '0' && VisibleFade > 0f)
        {
            Layout();
            int count = Mathf.Min(revealed, glyphs.Count);
            for (int i = 0; i < count; i++)
            {
                Glyph g = glyphs[i];
                if (!g.control && !g.newline && g.col >= 0)
                    SHGUI.Instance.SetPixelBack(' ', offx + x + g.col, offy + y + g.row, backColor);
            }
        }
        base.Redraw(offx, offy);
    }
}
