/// <summary>
/// A straight line from one coordinate to another along a row (horizontal) or a column. The style gives its
/// start, middle and end characters.
/// </summary>
public class SHGUIline : SHGUIview
{
    private int from;
    private int to;
    private int at;
    private bool horizontal;
    private string style;

    public SHGUIline(int from, int to, int at, bool horizontal, char color)
    {
        Init();
        this.from = from;
        this.to = to;
        this.at = at;
        this.horizontal = horizontal;
        this.color = color;
        style = horizontal ? "───" : "│││";
    }

    public SHGUIline SetStyle(string style)
    {
        if (style != null && style.Length >= 3)
            this.style = style;
        return this;
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        float visible = VisibleFade;
        if (visible > 0f)
        {
            for (int i = from; i <= to; i++)
            {
                if (visible < 1f && SHGUItext.Scatter(i, at) >= visible)
                    continue;
                char c = i == from ? style[0] : i == to ? style[2] : style[1];
                if (horizontal)
                    SHGUI.Instance.SetPixelFront(c, offx + x + i, offy + y + at, color);
                else
                    SHGUI.Instance.SetPixelFront(c, offx + x + at, offy + y + i, color);
            }
        }
        base.Redraw(offx, offy);
    }
}
