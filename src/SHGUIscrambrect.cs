using UnityEngine;

/// <summary>
/// A block from (x, y) to (x2, y2) filled with grey glitch characters that scroll down a row every moveDelay
/// seconds, a new random row coming in at the top (a moveDelay of zero or below moves it every frame). It covers
/// what the views below drew there; its sub views are drawn on it.
/// </summary>
public class SHGUIscrambrect : SHGUIview
{
    public float moveDelay = 0.2f;

    private readonly char[,] cells;
    private float timer;

    public SHGUIscrambrect(int x, int y, int x2, int y2)
    {
        Init();
        this.x = x;
        this.y = y;
        color = 'z';
        allowCursorDraw = false;
        cells = new char[x2 - x + 1, y2 - y + 1];
        for (int row = 0; row < cells.GetLength(1); row++)
            FillRow(row);
    }

    private void FillRow(int row)
    {
        for (int col = 0; col < cells.GetLength(0); col++)
            cells[col, row] = StringScrambler.GetGlitchChar();
    }

    public override void Update()
    {
        base.Update();
        timer += Time.unscaledDeltaTime;
        if (timer < moveDelay)
            return;
        timer = 0f;
        for (int row = cells.GetLength(1) - 1; row > 0; row--)
            for (int col = 0; col < cells.GetLength(0); col++)
                cells[col, row] = cells[col, row - 1];
        FillRow(0);
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        float visible = VisibleFade;
        if (visible > 0f)
        {
            for (int col = 0; col < cells.GetLength(0); col++)
            {
                for (int row = 0; row < cells.GetLength(1); row++)
                {
                    int px = offx + x + col;
                    int py = offy + y + row;
                    if (visible < 1f && SHGUItext.Scatter(col, row) >= visible)
                        continue;
                    SHGUI.Instance.SetPixelBack(' ', px, py, '0');
                    SHGUI.Instance.SetPixelFront(cells[col, row], px, py, color);
                }
            }
        }
        base.Redraw(offx, offy);
    }
}
