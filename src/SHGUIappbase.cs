using UnityEngine;

/// <summary>
/// A full-screen app window: a frame around the screen with the app's name on its top line and the quit
/// instruction on its bottom line. Esc closes the app; apps that handle keys themselves override that.
/// </summary>
public class SHGUIappbase : SHGUIview
{
    public SHGUIview APPFRAME;
    public SHGUIview APPLABEL;
    public SHGUIview APPINSTRUCTION;

    public SHGUIappbase(string name, bool showFrame)
    {
        Init();
        int right = SHGUI.Instance.resolutionX - 1;
        int bottom = SHGUI.Instance.resolutionY - 1;

        APPFRAME = AddSubView(new SHGUIframe(0, 0, right, bottom, 'z'));
        APPFRAME.hidden = !showFrame;

        string label = string.IsNullOrEmpty(name) ? string.Empty : SHGUI.NonBreakingSpace + name + SHGUI.NonBreakingSpace;
        APPLABEL = AddSubView(new SHGUItext(label, 2, 0, 'w'));

        string instruction = SHGUI.NonBreakingSpace + LocalizationManager.Instance.GetLocalized("CANCEL_INPUT") + SHGUI.NonBreakingSpace;
        APPINSTRUCTION = AddSubView(new SHGUItext(instruction, right - 2, bottom, 'z').GoFromRight());
    }

    /// <summary>
    /// Puts the frame, the label and the instruction last among the sub views, so they are drawn over the
    /// app's content.
    /// </summary>
    public void MoveFrameToTop()
    {
        foreach (SHGUIview view in new[] { APPFRAME, APPLABEL, APPINSTRUCTION })
        {
            if (children.Remove(view))
                children.Add(view);
        }
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (fadingOut)
            return;
        if (key == SHGUIinput.esc)
            Kill();
    }
}
