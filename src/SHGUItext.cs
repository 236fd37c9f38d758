using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A block of text on the terminal. The text may hold markup that is never drawn: ^Cx text colour, ^Fx frame
/// colour, ^Mn writing speed, ^Wn and ^wn waits (long and short), ^H and ^O (no effect here); '\n' breaks a line.
/// The view fades in by revealing its characters in a scattered order.
/// </summary>
public class SHGUItext : SHGUIview
{
    public string text;

    protected internal class Glyph
    {
        public char c;
        public char color;
        public char frameColor;
        public int speed = -1;
        public float pause;
        public bool newline;
        public bool control;
        public int col;
        public int row;
    }

    internal int wrapWidth;
    internal bool pipeBreaks;

    private bool fromRight;
    private int centerWidth;
    private string parsedText;
    private int parsedWrap = -1;
    private bool parsedPipes;
    protected internal List<Glyph> glyphs = new List<Glyph>();
    private List<int> lineLengths = new List<int>();

    public SHGUItext(string text, int x = 0, int y = 0, char color = 'w', bool instantFastForward = false)
    {
        Init();
        this.text = text ?? string.Empty;
        this.x = x;
        this.y = y;
        this.color = color;
        if (instantFastForward)
            PunchIn(1f);
    }

    public SHGUItext GoFromRight()
    {
        fromRight = true;
        return this;
    }

    public void CenterTextForLineLength(int lineLength)
    {
        centerWidth = lineLength;
    }

    public int CountLines()
    {
        Layout();
        return lineLengths.Count;
    }

    internal int Width
    {
        get
        {
            Layout();
            int width = 0;
            foreach (int length in lineLengths)
                width = Mathf.Max(width, length);
            return width;
        }
    }

    protected int VisibleGlyphCount
    {
        get
        {
            Layout();
            return glyphs.Count;
        }
    }

    // The glyphs revealed so far; a plain text shows all of them.
    protected virtual int Revealed
    {
        get { return int.MaxValue; }
    }

    // The frame colour set by the last ^F among the revealed glyphs, or '\0' when there is none.
    internal char CurrentFrameColor
    {
        get
        {
            Layout();
            char frame = '\0';
            int count = Mathf.Min(Revealed, glyphs.Count);
            for (int i = 0; i < count; i++)
                if (glyphs[i].frameColor != '\0')
                    frame = glyphs[i].frameColor;
            return frame;
        }
    }

    protected void Layout()
    {
        if (parsedText == text && parsedWrap == wrapWidth && parsedPipes == pipeBreaks)
            return;
        parsedText = text;
        parsedWrap = wrapWidth;
        parsedPipes = pipeBreaks;
        glyphs = Parse(text ?? string.Empty, pipeBreaks);
        PlaceGlyphs();
    }

    private static List<Glyph> Parse(string source, bool pipes)
    {
        var list = new List<Glyph>();
        for (int i = 0; i < source.Length; i++)
        {
            char c = source[i];
            if (c == '^' && i + 1 < source.Length)
            {
                char code = source[i + 1];
                char arg = i + 2 < source.Length ? source[i + 2] : '\0';
                if (code == 'H' || code == 'O')
                {
                    i += 1;
                    continue;
                }
                if (arg != '\0' && (code == 'C' || code == 'F'))
                {
                    list.Add(new Glyph { control = true, color = code == 'C' ? arg : '\0', frameColor = code == 'F' ? arg : '\0' });
                    i += 2;
                    continue;
                }
                if (char.IsDigit(arg) && (code == 'M' || code == 'W' || code == 'w'))
                {
                    int n = arg - '0';
                    if (code == 'M')
                        list.Add(new Glyph { control = true, speed = n });
                    else
                        list.Add(new Glyph { control = true, pause = code == 'W' ? n * 0.25f : n * 0.05f });
                    i += 2;
                    continue;
                }
            }
            if (c == '\r')
                continue;
            if (c == '\n' || (pipes && c == '|'))
            {
                list.Add(new Glyph { newline = true });
                continue;
            }
            list.Add(new Glyph { c = c });
        }
        return list;
    }

    // Gives every printable glyph its column and row; with a wrap width, lines break before a word that would pass it.
    private void PlaceGlyphs()
    {
        lineLengths.Clear();
        int col = 0;
        int row = 0;
        int lastBreak = -1;
        int lineStart = 0;
        for (int i = 0; i < glyphs.Count; i++)
        {
            Glyph g = glyphs[i];
            if (g.control)
                continue;
            if (g.newline)
            {
                lineLengths.Add(col);
                col = 0;
                row++;
                lastBreak = -1;
                lineStart = i + 1;
                continue;
            }
            if (wrapWidth > 0 && col >= wrapWidth)
            {
                if (g.c == ' ')
                {
                    g.col = -1;
                    g.row = row;
                    lineLengths.Add(col);
                    col = 0;
                    row++;
                    lastBreak = -1;
                    lineStart = i + 1;
                    continue;
                }
                if (lastBreak > lineStart)
                {
                    int kept = glyphs[lastBreak].col;
                    glyphs[lastBreak].col = -1;
                    lineLengths.Add(kept);
                    row++;
                    col = 0;
                    for (int j = lastBreak + 1; j < i; j++)
                    {
                        if (glyphs[j].control)
                            continue;
                        glyphs[j].col = col++;
                        glyphs[j].row = row;
                    }
                }
                else
                {
                    lineLengths.Add(col);
                    col = 0;
                    row++;
                }
                lastBreak = -1;
                lineStart = i;
            }
            if (g.c == ' ')
                lastBreak = i;
            g.col = col++;
            g.row = row;
        }
        lineLengths.Add(col);
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        Layout();
        float visible = VisibleFade;
        if (visible > 0f)
        {
            char current = color;
            int count = Mathf.Min(Revealed, glyphs.Count);
            for (int i = 0; i < count; i++)
            {
                Glyph g = glyphs[i];
                if (g.control)
                {
                    if (g.color != '\0')
                        current = g.color;
                    continue;
                }
                if (g.newline || g.col < 0 || g.c == ' ')
                    continue;
                if (visible < 1f && Scatter(g.col, g.row) >= visible)
                    continue;
                int lineLength = lineLengths[g.row];
                int px = offx + x + g.col;
                if (fromRight)
                    px -= lineLength - 1;
                else if (centerWidth > 0)
                    px += (centerWidth - lineLength) / 2;
                SHGUI.Instance.SetPixelFront(g.c, px, offy + y + g.row, current);
            }
        }
        base.Redraw(offx, offy);
    }

    // A fixed value in 0..1 for a cell, so a fading text shows a stable scattered part of its characters.
    internal static float Scatter(int col, int row)
    {
        int h = col * 7919 + row * 104729 + 12345;
        h = (h ^ (h >> 7)) * 31337;
        return ((h & 0x7fffffff) % 1000) / 1000f;
    }
}
