/// <summary>
/// A filled block from (x, y) to (x2, y2), both corners included, drawn with one character and colour. It covers
/// whatever the views below drew there. Layer 0 fills the back grid, 1 the front grid, 2 both.
/// </summary>
public class SHGUIrect : SHGUIview
{
    private int x2;
    private int y2;
    private char fill;
    private int layer;

    public SHGUIrect(int x, int y, int x2, int y2, char color = '0', char fill = ' ', int layer = 2)
    {
        Init();
        this.x = x;
        this.y = y;
        this.x2 = x2;
        this.y2 = y2;
        this.color = color;
        this.fill = fill;
        this.layer = layer;
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        float visible = VisibleFade;
        if (visible > 0f)
        {
            for (int i = 0; i <= x2 - x; i++)
            {
                for (int j = 0; j <= y2 - y; j++)
                {
                    if (visible < 1f && SHGUItext.Scatter(i, j) >= visible)
                        continue;
                    if (layer != 0)
                        SHGUI.Instance.SetPixelFront(fill, offx + x + i, offy + y + j, color);
                    if (layer != 1)
                        SHGUI.Instance.SetPixelBack(fill, offx + x + i, offy + y + j, color);
                }
            }
        }
        base.Redraw(offx, offy);
    }
}
