/// <summary>
/// Holds one chat window and keeps it placed around the positioner's own position (centred: the window's box
/// centred on it), also while the window's box grows.
/// </summary>
public class SHGUIchatpositioner : SHGUIview
{
    public SHGUIguruchatwindow chat;

    private readonly SHGUIchatposition position;

    public SHGUIchatpositioner(SHGUIchatposition position)
    {
        Init();
        this.position = position;
        allowCursorDraw = false;
        dontDrawViewsBelow = false;
    }

    public void AddChat(SHGUIguruchatwindow window)
    {
        if (chat != null)
            chat.Kill();
        chat = window;
        AddSubView(window);
        Place();
    }

    public override void Update()
    {
        base.Update();
        Place();
    }

    public override void Redraw(int offx, int offy)
    {
        Place();
        base.Redraw(offx, offy);
    }

    private void Place()
    {
        if (chat == null)
            return;
        if (position == SHGUIchatposition.Center)
        {
            chat.x = -chat.BoxWidth / 2;
            chat.y = -chat.BoxHeight / 2;
        }
    }
}
