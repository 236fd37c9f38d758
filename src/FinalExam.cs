/*
 * Queues a piOS menu with a queue-pop subview and a message set to skip two queued views. A chat
 * follows in which the other side replies in red. Then come a second piOS menu, the hacking ending
 * with its long tunnel next-level app, and a final next-level app. As with the other menu calls,
 * the hint text and delay given to AddMenuWithExploitSuggestion do not change the menu.
 */
using UnityEngine;

/// <summary>
/// First part of final exam after getting out of SUPERHOT TEST.
/// </summary>
public class FinalExam : ConsoleScriptBase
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
        chatConsole.AddMyMessage("", "Man, I've had the crasiest ride of my life! They let me test this \"Hotswitch\" thing and it is awesome!");
        // The message consists only of a pause code, so the other side appears to stay silent
        // before the player's next line.
        chatConsole.AddOtherMessage("on", "^W7");
        chatConsole.AddMyMessage("", "Hey, you there?");
        // Each red reply starts with the frame code, then the colour and speed codes, so the frame
        // is red from the first character.
        chatConsole.AddOtherMessage("on", "^Fr^Cr^M3YOUR FIREND WON'T ANSWER YOU ANYMORE.");
        chatConsole.AddMyMessage("", "What did you do to him?");
        chatConsole.AddOtherMessage("on", "^Fr^Cr^M3WE DON'T WANT ANYTHING TO DISTRACT YOU.");
        chatConsole.AddMyMessage("", "I understand.");
        chatConsole.AddOtherMessage("on", "^Fr^Cr^M3GOOD. WE HAVE A CHALLENGE FOR YOU. PROVE YOUR WORTH AND MAYBE YOU'LL BECOME ONE OF US.");
        chatConsole.AddOtherQuit();

        AddMenuWithExploitSuggestion("\"H4CK.exe\" is your new crack. Try it out.", 4);

        APPscrollconsole hackingEnding = new APPscrollconsole();
        SHGUI.Instance.AddViewToQueue(hackingEnding);
        AddHackingEnding(hackingEnding);
        SHGUI.Instance.AddViewToQueue(new APPnextlevel(""));
    }

    private void Update()
    {
    }
}
