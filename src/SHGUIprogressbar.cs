using UnityEngine;

/// <summary>
/// A label over a bar of the given width that fills as currentProgress goes from 0 to 1. The style string names
/// the filled and the empty cell characters.
/// </summary>
public class SHGUIprogressbar : SHGUIview
{
    public float currentProgress;
    public SHGUIview labelView;

    private int width;
    private char filled = '█';
    private char empty = '░';

    public SHGUIprogressbar(int x, int y, int width, string label, string style)
    {
        Init();
        this.x = x;
        this.y = y;
        this.width = width;
        if (style != null && style.Length >= 2)
        {
            filled = style[0];
            empty = style[1];
        }
        labelView = AddSubView(new SHGUItext(label ?? string.Empty, 0, 0, 'w', false));
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        float visible = VisibleFade;
        if (visible > 0f)
        {
            int full = Mathf.RoundToInt(Mathf.Clamp01(currentProgress) * width);
            for (int i = 0; i < width; i++)
            {
                if (visible < 1f && SHGUItext.Scatter(i, 1) >= visible)
                    continue;
                SHGUI.Instance.SetPixelFront(i < full ? filled : empty, offx + x + i, offy + y + 1, i < full ? color : 'z');
            }
        }
        base.Redraw(offx, offy);
    }
}
