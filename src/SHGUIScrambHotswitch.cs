using UnityEngine;

/// <summary>
/// The hotswitch scramble over the area from (x, y) to (x2, y2), both corners included: Fill (0..1) is the share
/// of cells covered by glitch characters, which change every few frames. With FillGapsWithTransparency the
/// uncovered cells show what is below; without it they are blanked. Fill alone decides what shows (the owner
/// drives it every frame), and the characters change with real time as it is drawn.
/// </summary>
public class SHGUIScrambHotswitch : SHGUIview
{
    private const float CharacterChangeTime = 0.05f;

    public float Fill;
    public bool FillGapsWithTransparency = true;

    private readonly char[,] cells;
    private float nextChange;

    public SHGUIScrambHotswitch(int x, int y, int x2, int y2)
    {
        Init();
        this.x = x;
        this.y = y;
        cells = new char[x2 - x + 1, y2 - y + 1];
        interactable = false;
        allowCursorDraw = false;
        Scramble();
    }

    private void Scramble()
    {
        for (int i = 0; i < cells.GetLength(0); i++)
            for (int j = 0; j < cells.GetLength(1); j++)
                cells[i, j] = StringScrambler.GetGlitchChar();
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        if (Time.unscaledTime >= nextChange)
        {
            nextChange = Time.unscaledTime + CharacterChangeTime;
            Scramble();
        }
        float covered = Mathf.Clamp01(Fill);
        if (covered > 0f)
        {
            for (int i = 0; i < cells.GetLength(0); i++)
            {
                for (int j = 0; j < cells.GetLength(1); j++)
                {
                    int px = offx + x + i;
                    int py = offy + y + j;
                    if (SHGUItext.Scatter(i, j) < covered)
                    {
                        SHGUI.Instance.SetPixelFront(cells[i, j], px, py, color);
                    }
                    else if (!FillGapsWithTransparency)
                    {
                        SHGUI.Instance.SetPixelFront(' ', px, py, color);
                        SHGUI.Instance.SetPixelBack(' ', px, py, '0');
                    }
                }
            }
        }
        base.Redraw(offx, offy);
    }
}
