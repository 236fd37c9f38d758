using UnityEngine;

/// <summary>
/// A box outline from (x, y) to (x2, y2), both corners included. The style names its characters in the order
/// top-left, top-right, bottom-left, bottom-right, horizontal, vertical.
/// </summary>
public class SHGUIframe : SHGUIview
{
    private const string DefaultStyle = "┌┐└┘─│";

    private int x2;
    private int y2;
    private string style;

    public SHGUIframe(int x, int y, int x2, int y2, char color = 'w', string style = null)
    {
        Init();
        this.x = x;
        this.y = y;
        this.x2 = x2;
        this.y2 = y2;
        this.color = color;
        this.style = style != null && style.Length >= 6 ? style : DefaultStyle;
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        float visible = VisibleFade;
        if (visible > 0f)
        {
            int width = x2 - x;
            int height = y2 - y;
            for (int i = 0; i <= width; i++)
            {
                for (int j = 0; j <= height; j++)
                {
                    bool left = i == 0;
                    bool right = i == width;
                    bool top = j == 0;
                    bool bottom = j == height;
                    if (!left && !right && !top && !bottom)
                        continue;
                    if (visible < 1f && SHGUItext.Scatter(i, j) >= visible)
                        continue;
                    char c;
                    if (top && left)
                        c = style[0];
                    else if (top && right)
                        c = style[1];
                    else if (bottom && left)
                        c = style[2];
                    else if (bottom && right)
                        c = style[3];
                    else if (top || bottom)
                        c = style[4];
                    else
                        c = style[5];
                    SHGUI.Instance.SetPixelFront(c, offx + x + i, offy + y + j, color);
                }
            }
        }
        base.Redraw(offx, offy);
    }
}
