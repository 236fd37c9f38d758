/// <summary>
/// Restarts the level once it is on screen: the old scene's views, on screen or queued, are dropped and the
/// loaded scene is loaded again.
/// </summary>
public class APPrestartlevel : SHGUIview
{
    private bool restarted;

    public APPrestartlevel()
    {
        Init();
        dontDrawViewsBelow = false;
        allowCursorDraw = false;
    }

    public override void Update()
    {
        base.Update();
        if (restarted || fadingOut || fade < 1f)
            return;
        restarted = true;
        APPlaunchlevel.DropAllViews();
        LevelSetup.RestartLevelInternal();
    }
}
