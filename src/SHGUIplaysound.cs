/// <summary>
/// Plays its sound the first time it is updated, that is when it or its parent comes on screen, then removes
/// itself.
/// </summary>
public class SHGUIplaysound : SHGUIview
{
    private SHGUIsound sound;

    public SHGUIplaysound(SHGUIsound sound)
    {
        Init();
        this.sound = sound;
        dontDrawViewsBelow = false;
        interactable = false;
        allowCursorDraw = false;
    }

    public override void Update()
    {
        if (remove)
            return;
        SHGUI.Instance.PlaySound(sound);
        KillInstant();
    }
}
