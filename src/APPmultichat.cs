using System.Collections.Generic;

/// <summary>
/// Chat windows stacked in a column in the middle of the screen, one row apart, each at its place in the list (a
/// new one at the given place, or last). The column is centred on the screen; when it is taller than the screen,
/// its bottom stays on screen and the first windows go off the top.
/// </summary>
public class APPmultichat : SHGUIview
{
    private const int Gap = 1;

    private readonly List<SHGUIguruchatwindow> chats = new List<SHGUIguruchatwindow>();

    public APPmultichat()
    {
        Init();
        allowCursorDraw = false;
        dontDrawViewsBelow = false;
    }

    public void AddChatElement(SHGUIguruchatwindow chat, int listPosition)
    {
        if (listPosition < 0 || listPosition > chats.Count)
            chats.Add(chat);
        else
            chats.Insert(listPosition, chat);
        AddSubView(chat);
        Place();
    }

    public override void Update()
    {
        base.Update();
        chats.RemoveAll(c => c.remove);
        Place();
    }

    public override void Redraw(int offx, int offy)
    {
        Place();
        base.Redraw(offx, offy);
    }

    private void Place()
    {
        int screenWidth = SHGUI.Instance.resolutionX;
        int screenHeight = SHGUI.Instance.resolutionY;
        int total = 0;
        foreach (SHGUIguruchatwindow chat in chats)
            total += chat.BoxHeight + Gap;
        total -= Gap;
        int top = total <= screenHeight ? (screenHeight - total) / 2 : screenHeight - total;
        foreach (SHGUIguruchatwindow chat in chats)
        {
            chat.x = (screenWidth - chat.BoxWidth) / 2;
            chat.y = top;
            top += chat.BoxHeight + Gap;
        }
    }
}
