using UnityEngine;

/// <summary>
/// Launches a level once it is on screen and its delay has passed: the level becomes the current one, then its
/// intermission scene loads (the one given, else the level's own), or the level's scene itself when there is none
/// or it is "INTERnone". The old scene's views, on screen or queued, are dropped and the background goes off.
/// </summary>
public class APPlaunchlevel : SHGUIview
{
    internal float launchDelay;

    private readonly LevelInfo level;
    private readonly string inter;
    private bool launched;

    public APPlaunchlevel(LevelInfo level, string inter = null)
    {
        Init();
        this.level = level;
        this.inter = inter;
        allowCursorDraw = false;
    }

    public override void Update()
    {
        base.Update();
        if (launched || fadingOut || fade < 1f)
            return;
        launchDelay -= Time.unscaledDeltaTime;
        if (launchDelay > 0f)
            return;
        launched = true;
        DropAllViews();
        if (level == null)
        {
            Debug.LogError("APPlaunchlevel: no level to launch");
            return;
        }
        LevelSetup.CurrentLevelInfo = level;
        string scene = inter ?? level.interapp;
        if (string.IsNullOrEmpty(scene) || scene == "INTERnone")
            scene = level.SceneFileName;
        LevelSetup.LoadLevel(scene);
    }

    internal static void DropAllViews()
    {
        SHGUI gui = SHGUI.Instance;
        gui.viewQueue.Clear();
        foreach (SHGUIview view in gui.views.ToArray())
            view.KillInstant();
        gui.TurnBackgroundOff(true);
    }
}
