using UnityEngine;

/// <summary>
/// Closes the program as soon as it comes on screen.
/// </summary>
public class APPinstantquit : SHGUIview
{
    private bool quit;

    public APPinstantquit()
    {
        Init();
        allowCursorDraw = false;
    }

    public override void Update()
    {
        base.Update();
        if (quit)
            return;
        quit = true;
        Application.Quit();
    }
}
