/*
 * Queues a piOS menu with a queue-pop subview and a message set to skip two queued views. A short
 * chat follows, in which the other side quits. Then come a second piOS menu, the hacking ending
 * with its long tunnel next-level app, and another next-level app. The hint texts and delays
 * passed to AddMenuWithExploitSuggestion do not reach ForceStart.
 */
using UnityEngine;

public class BrainCopyingStub : ConsoleScriptBase
{
    private void Start()
    {
        SHGUIcommanderview piOsMenu = AddMenuWithExploitSuggestion("We have to get back and stop them! Use \"H4CK.exe\" to log in again.", 0.7f);
        piOsMenu.AddSubView(new SHGUIqueuepop());

        APPmessage msg = new APPmessage().SetQueueSkips(2);
        SHGUI.Instance.AddViewToQueue(msg);

        APPscrollconsole chatConsole = new APPscrollconsole();

        chatConsole.ShowChatFrames();

        SHGUI.Instance.AddViewToQueue(chatConsole);
        chatConsole.AddOtherMessage("", "PLAYER NOW ENTERS XCOPY.EXE TO COPY HIS BRAIN. FIRST PART OF ASCII ANIM PLAYS.");
        chatConsole.AddOtherMessage("on", "^W7");
        chatConsole.AddOtherQuit();
        AddMenuWithExploitSuggestion("\"H4CK.exe\" is your new crack. Try it out.", 4);

        APPscrollconsole hackingEndingConsole = new APPscrollconsole();
        SHGUI.Instance.AddViewToQueue(hackingEndingConsole);
        AddHackingEnding(hackingEndingConsole);
        SHGUI.Instance.AddViewToQueue(new APPnextlevel(""));
    }

    private void Update()
    {
    }
}
