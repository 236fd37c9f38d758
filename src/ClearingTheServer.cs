/*
 * Plays the long tunnel recording on top of the current views and kills it from Update once it has
 * finished.
 */
using UnityEngine;

public class ClearingTheServer : ConsoleScriptBase
{
    APPplayrecordedtext tunnels;

    private void Start()
    {
        tunnels = new APPplayrecordedtext("TunnelsLong");

        SHGUI.Instance.AddViewOnTop(tunnels);
    }

    public void Update()
    {
        // This check is polled every frame. Start has already set tunnels before the first Update,
        // so the field is not null here.
        if (tunnels.finished)
        {
            tunnels.overrideFadeOutSpeed = 100f;
            tunnels.Kill();
        }

    }

    /// <summary>
    /// Builds a left-aligned interactive chat window that is 35 columns wide, placed at x 3 and y
    /// 16, with an empty label and an instant punch-in.
    /// </summary>
    private SHGUIguruchatwindow GetMessageSzyteNaMiare(string message)
    {
        SHGUIguruchatwindow instruction = new SHGUIguruchatwindow();
        instruction.SetAlign(SHAlign.Left);
        instruction.SetInteractive();
        instruction.SetWidth(35);
        instruction.SetContent(message);
        instruction.SetLabel("");
        instruction.x = 3;
        instruction.y = 16;
        instruction.ShowInstantPunchIn();
        return instruction;
    }
}
