using System.Collections.Generic;
using InControl;
using UnityEngine;

/// <summary>
/// Fast-forwards the view it watches on a key: the chat windows, consoles and typed texts in it show all their
/// text at once. Each such key also puts one of its skip popups, a small framed mark, at a random place on the
/// popup canvas for a moment (on the watched view when no canvas is set).
/// </summary>
public class SHGUIfastforwarder : SHGUIview
{
    private const float PopupTime = 0.5f;

    private SHGUIview target;
    private SHGUIview canvas;
    private readonly List<string> skipPopups = new List<string>();

    public SHGUIfastforwarder()
    {
        Init();
        allowCursorDraw = false;
        dontDrawViewsBelow = false;
    }

    public SHGUIfastforwarder SetViewToFastForward(SHGUIview view)
    {
        target = view;
        return this;
    }

    public SHGUIfastforwarder SetCanvasForPopups(SHGUIview view)
    {
        canvas = view;
        return this;
    }

    public SHGUIfastforwarder SetStandardSkipPopups()
    {
        skipPopups.Clear();
        skipPopups.Add(">>");
        skipPopups.Add(">>>");
        return this;
    }

    public override void Update()
    {
        base.Update();
        if (fadingOut || target == null || target.fadingOut)
            return;
        if (!KeyPressed())
            return;
        FastForward(target);
        ShowPopup();
    }

    private static bool KeyPressed()
    {
        InputDevice device = InputManager.ActiveDevice;
        return Input.inputString.Length > 0 || device.Action1.WasPressed || device.RightBumper.WasPressed
            || Input.GetKeyDown(KeyCode.Return) || Input.GetMouseButtonDown(0);
    }

    private static void FastForward(SHGUIview view)
    {
        if (view is SHGUIguruchatwindow)
            ((SHGUIguruchatwindow)view).FastForward();
        else if (view is APPscrollconsole)
            ((APPscrollconsole)view).FastForward();
        else if (view is SHGUIprompter)
            ((SHGUIprompter)view).Finish();
        foreach (SHGUIview child in view.children.ToArray())
            FastForward(child);
    }

    private void ShowPopup()
    {
        if (skipPopups.Count == 0)
            return;
        SHGUIview holder = canvas ?? target;
        string mark = skipPopups[Random.Range(0, skipPopups.Count)];
        SHGUItempview popup = new SHGUItempview(PopupTime);
        popup.allowCursorDraw = false;
        popup.dontDrawViewsBelow = false;
        popup.x = Random.Range(1, SHGUI.Instance.resolutionX - mark.Length - 3) - holder.x;
        popup.y = Random.Range(1, SHGUI.Instance.resolutionY - 3) - holder.y;
        popup.AddSubView(new SHGUIrect(0, 0, mark.Length + 1, 2, '0', ' ', 2));
        popup.AddSubView(new SHGUIframe(0, 0, mark.Length + 1, 2, 'z', null));
        popup.AddSubView(new SHGUItext(mark, 1, 1, 'w', false));
        holder.AddSubView(popup);
        popup.ForceFadeRecursive(1f);
    }
}
