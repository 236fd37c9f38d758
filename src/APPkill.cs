/// <summary>
/// Kills every view on the stack when it is put on top, itself included, so the queue moves on to its next view.
/// </summary>
public class APPkill : SHGUIview
{
    public APPkill()
    {
        Init();
        dontDrawViewsBelow = false;
        interactable = false;
        allowCursorDraw = false;
    }

    public override void OnEnter()
    {
        foreach (SHGUIview view in SHGUI.Instance.views.ToArray())
            if (view != this)
                view.Kill();
        KillInstant();
    }
}
