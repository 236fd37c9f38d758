/// <summary>
/// A panel of the given size whose blank area covers the views below, with its sub views drawn on it.
/// HasDrawingFinished tells that its content is complete.
/// </summary>
public class SHGUIFlatView : SHGUIview
{
    public bool HasDrawingFinished;

    private int width;
    private int height;

    public SHGUIFlatView(int x, int y, int width, int height)
    {
        Init();
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        if (VisibleFade > 0f)
        {
            for (int i = 0; i < width; i++)
                for (int j = 0; j < height; j++)
                    SHGUI.Instance.SetPixelFront(' ', offx + x + i, offy + y + j, color);
        }
        base.Redraw(offx, offy);
    }
}
