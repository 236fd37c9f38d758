/*
 * At start, queues an intermission in SHGUI queue order. First comes a piOS menu with a queue-pop
 * subview, then a message that saves progress when dismissed, then a chat about the crack being
 * updated. A second menu follows with an update marker and a transfer note, and the hacking ending
 * leads into the long tunnel transition and a next-level app.
 */
using UnityEngine;

public class EveryoneGetsSomethingDifferent : ConsoleScriptBase
{
    private void Start()
    {
        SHGUIcommanderview piOsMenu = AddSimplerMenuForIntermissions();

        piOsMenu.AddSubView(new SHGUIqueuepop());

        APPmessage msg = new APPmessage().SetQueueSkips(1);

        // Progress is saved only when this message is dismissed. This version does not set the
        // exploit-updated flag on the first menu, unlike AreWeSupposedToGoOn.
        msg.OnDismiss = () => {
            SaveManager.Instance.SetValue("lastPlayedLevel", LevelSetup.CurrentLevelInfo);
            LevelSetup.SaveIfHighest(LevelSetup.CurrentLevelInfo);
        };
        SHGUI.Instance.AddViewToQueue(msg);

        APPscrollconsole chatConsole = new APPscrollconsole();

        chatConsole.ShowChatFrames();

        SHGUI.Instance.AddViewToQueue(chatConsole);
        chatConsole.AddOtherMessage("", "EveryoneGetsSomethingDifferent.01.WHAT_DID_YOU_THINK".T());
        chatConsole.AddMyMessage("", "EveryoneGetsSomethingDifferent.02.THE_IDEA_WAS_COOL_BUT_I_M_NOT".T());
        chatConsole.AddOtherMessage("", "EveryoneGetsSomethingDifferent.03.LOL_AWESOME".T());
        chatConsole.AddOtherMessage("", "EveryoneGetsSomethingDifferent.04.EVERYONE_GETS_SOMETHING_DIFFERENT".T());
        chatConsole.AddOtherMessage("", "EveryoneGetsSomethingDifferent.05.IT_S_CRAZY".T());
        chatConsole.AddMyMessage("", "EveryoneGetsSomethingDifferent.06.I_GUESS".T());
        chatConsole.AddOtherMessage("", "EveryoneGetsSomethingDifferent.07.".T());
        chatConsole.AddMyMessage("", "EveryoneGetsSomethingDifferent.08.IT_GLITCHED_AT_THE_END_SAID_UNAUTHORIZED".T());
        chatConsole.AddOtherMessage("", "EveryoneGetsSomethingDifferent.09.HA_YUP_THEY_JUST_UPDATED_THE_CRACK".T());
        chatConsole.AddOtherQuit();

        // Calling this helper again advances the saved last played level once more. It then marks
        // the first button as a download.
        SHGUIcommanderview commanderMenu2 = AddSimplerMenuForIntermissionsWithUpdate();

        commanderMenu2.AddTransferInfo("EveryoneGetsSomethingDifferent.10.GRAB_THE_UPDATE_SHOULD_SOLVE_ALL".T());

        // The console is queued empty. AddHackingEnding only appends a long tunnel next-level app
        // after it.
        APPscrollconsole hackingEnding = new APPscrollconsole();
        SHGUI.Instance.AddViewToQueue(hackingEnding);
        AddHackingEnding(hackingEnding);
        SHGUI.Instance.AddViewToQueue(new APPnextlevel(""));
    }

    private void Update()
    {
    }
}
