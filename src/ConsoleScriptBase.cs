/*
 * Provides the shared building blocks that console scripts call from their own Start. There are
 * fullscreen messages, ASCII art fed line by line into a scroll console, a piOS header, next-level
 * transitions and piOS menus. Every menu helper adds a piOS menu component to this object and
 * forces it to start. The intermission helper also moves the saved last played level one ID
 * forward and widens the allowed tags.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConsoleScriptBase : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Any other colour pair leaves the default look. Only an 'r' in either colour switches the
    /// message to red.
    /// </summary>
    protected void FullscreenMessage(string message, float time = 3f, char frameColor = 'z', char textColor = 'w')
    {
        APPmessage fullscreen = new APPmessage(message).SetTimeOut(time);
        if (frameColor == 'r' || textColor == 'r')
            fullscreen.SetRed();
        SHGUI.Instance.AddViewToQueue(fullscreen);
    }

    protected void IncomingMessage(bool red = false)
    {
        if (!red)
            FullscreenMessage("ConsoleScriptBase.01.INCOMING_MESSAGE".T(), 3f, 'z', 'w');
        else
            FullscreenMessage("ConsoleScriptBase.01.INCOMING_MESSAGE".T(), 3f, 'r', 'r');
    }

    /// <summary>
    /// The x position is computed once from the first line and then shared by every line. Example:
    /// resolutionX 80 and a 20-character first line give 40 - 10 = 30. Later lines that are wider
    /// or narrower are not re-centred.
    /// </summary>
    protected void AsciiArtLineByLine(APPscrollconsole console, string artname, float lineDelay = 0.01f, char color = 'w', bool centered = true)
    {
        string[] cubes = SHGUI.Instance.GetASCIIartByName(artname).Split('\n');

        int centeredx = SHGUI.Instance.resolutionX / 2 - cubes[0].Length / 2;

        for (int i = 0; i < cubes.Length; i++)
        {
            if (centered)
                console.AddTextToQueue(cubes[i], lineDelay, color, centeredx);
            else
                console.AddTextToQueue(cubes[i], lineDelay, color, 0);
        }
    }

    /// <summary>
    /// Each step uses a 0.1 second delay: a blank line, the two header lines left-aligned in colour
    /// 'z', then a blank line.
    /// </summary>
    protected void AddPiOSprompt(APPscrollconsole console)
    {
        console.AddEmptyLine(0.1f);
        console.AddTextToQueue("FarScope(R) piOS v2.1.01p", 0.1f, 'z', 0);
        console.AddTextToQueue("   (C)Copyright FarScope Corp 1974-1985", 0.1f, 'z', 0);
        console.AddEmptyLine(0.1f);
    }

    /// <summary>
    /// The console argument and firstLaunch do not affect what is queued. The method queues only a
    /// next-level app that uses the long tunnel transition with PunchIn(1f).
    /// </summary>
    protected void AddHackingEnding(APPscrollconsole console, bool firstLaunch = false)
    {
        APPnextlevel nextLevelApp = new APPnextlevel("INTERtunnelsInLong");
        nextLevelApp.PunchIn(1f);
        SHGUI.Instance.AddViewToQueue(nextLevelApp);
    }

    /// <summary>
    /// With the default false it queues INTERtunnelsInLong; with true it queues INTERtunnelsIn.
    /// </summary>
    protected void AddNextNevelWithTunnels(bool shortTunnels = false)
    {
        SHGUI.Instance.AddViewToQueue(new APPnextlevel(!shortTunnels ? "INTERtunnelsInLong" : "INTERtunnelsIn"));
    }

    /// <summary>
    /// If a last played level is saved, it is replaced by the level whose ID is one higher.
    /// Example: a saved ID of 5 stores ID 6. Every call advances it again.
    /// </summary>
    protected SHGUIcommanderview AddSimplerMenuForIntermissions()
    {
        LevelInfo currentLevel = ((LevelInfo)SaveManager.Instance.GetValue("lastPlayedLevel"));

        if (currentLevel != null)
        {
            currentLevel = LevelSetup.GetLevelInfoByID(currentLevel.ID + 1);
            SaveManager.Instance.SetValue("lastPlayedLevel", currentLevel);
        }

        // Tag 1 is always allowed. Saved tags are appended as they are, so a saved 1 appears
        // twice.
        List<int> allowedTags = new List<int>() { 1 };
        var tags = SaveManager.Instance.GetTags();

        if (tags != null)
        {
            for (int i = 0; i < tags.Count; i++)
            {
                allowedTags.Add(tags[i]);
            }
        }

        SHGUIcommanderview piOsMenu = AddMenuWithExploitSuggestion(
            "EveryoneGetsSomethingDifferent.01.UPDATING_SUPERHOT_EXE_V0_51".T(),
            0.1f, false, allowedTags);

        return piOsMenu;

    }

    /// <summary>
    /// This helper needs at least one button on the menu, because it marks buttons[0] as
    /// downloadable.
    /// </summary>
    protected SHGUIcommanderview AddSimplerMenuForIntermissionsWithUpdate()
    {
        SHGUIcommanderview piOsMenu = AddSimplerMenuForIntermissions();
        piOsMenu.ShowExploitUpdatedNotification = true;
        piOsMenu.buttons[0].MarkAsDownloadable(0, 3f);
        return piOsMenu;
    }

    /// <summary>
    /// Only allowedTags, downloadedTags and downloadSpeed are forwarded to ForceStart. The hint,
    /// delay and notification arguments do not change the menu. The exploit entry is shown and
    /// play-last is hidden.
    /// </summary>
    protected SHGUIcommanderview AddMenuWithExploitSuggestion(
        string hintText = null, 
        float delay = 4f, 
        bool ShowExploitUpdatedNotification = false,
        List<int> allowedTags = null, 
        List<int> downloadedTags = null, 
        float downloadSpeed = 1f)
    {
        piOsMenu comp = this.gameObject.AddComponent<piOsMenu>();
        comp.dontShowExploit = false;
        comp.dontShowPlayLast = true;
        SHGUIcommanderview gui = comp.ForceStart(true, allowedTags, downloadedTags, downloadSpeed);
        return gui;
    }

    /// <summary>
    /// This is the same as AddMenuWithExploitSuggestion, except that the exploit entry is hidden as
    /// well.
    /// </summary>
    protected SHGUIcommanderview AddMenuWithoutExploitSuggestion( string hintText = null, float delay = 4f, bool ShowExploitUpdatedNotification = false, List<int> allowedTags = null, List<int> downloadedTags = null, float downloadSpeed = 1f)
    {
        piOsMenu comp = this.gameObject.AddComponent<piOsMenu>();
        comp.dontShowExploit = true;
        comp.dontShowPlayLast = true;
        SHGUIcommanderview gui = comp.ForceStart(true, allowedTags, downloadedTags, downloadSpeed);
        return gui;
    }

}
