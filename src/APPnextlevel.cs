/// <summary>
/// Hands on to the next level once it is on screen: with no intermission name the next story level loads, with
/// one that intermission scene loads. The old scene's views, on screen or queued, are dropped.
/// </summary>
public class APPnextlevel : SHGUIview
{
    private readonly string inter;
    private bool launched;

    // Apps launched by name (SHGUI.LaunchAppByName) are made through their parameterless constructor.
    public APPnextlevel()
        : this(string.Empty)
    {
    }

    public APPnextlevel(string inter = "")
    {
        Init();
        this.inter = inter ?? string.Empty;
        allowCursorDraw = false;
    }

    public override void Update()
    {
        base.Update();
        if (launched || fadingOut || fade < 1f)
            return;
        launched = true;
        APPlaunchlevel.DropAllViews();
        if (inter.Length == 0)
            LevelSetup.LoadNextLevel();
        else
            LevelSetup.LoadLevel(inter);
    }
}
