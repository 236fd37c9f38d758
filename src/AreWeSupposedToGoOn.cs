/*
 * At start, queues an intermission in SHGUI queue order. It opens a piOS menu with a queue-pop
 * subview, then a message that turns on the exploit-updated notification and saves progress when
 * dismissed. Next comes a chat exchange that ends with the player quitting, then a second menu
 * marked with an update and a transfer note. It finishes with the long tunnel transition and a
 * next-level app.
 */
using System.Text;
using UnityEngine;

public class AreWeSupposedToGoOn : ConsoleScriptBase
{

    private void Start()
    {
        SHGUIcommanderview piOsMenu = AddSimplerMenuForIntermissions();

        piOsMenu.AddSubView(new SHGUIqueuepop());

        APPmessage msg = new APPmessage().SetQueueSkips(1);

        // Progress is written only when the player dismisses this message. The current level
        // becomes the last played level, and SaveIfHighest receives it as a possible new best.
        msg.OnDismiss = () => {
            piOsMenu.ShowExploitUpdatedNotification = true;
            SaveManager.Instance.SetValue("lastPlayedLevel", LevelSetup.CurrentLevelInfo);
            LevelSetup.SaveIfHighest(LevelSetup.CurrentLevelInfo);
        };
        SHGUI.Instance.AddViewToQueue(msg);

        APPscrollconsole chatConsole = new APPscrollconsole();

        chatConsole.ShowChatFrames();

        SHGUI.Instance.AddViewToQueue(chatConsole);
        chatConsole.AddOtherMessage("", "AreWeSupposedToGoOn.02.I_WANT_TO_PLAY_ANY_LUCK_WITH_THE".T());
        chatConsole.AddMyMessage("", "AreWeSupposedToGoOn.03.SOMETHING_WEIRD_HAPPENED_I_THINK".T());
        chatConsole.AddMyMessageChatOverride("", "AreWeSupposedToGoOn.04.YOU_DON_T_WANT_THE_PASSWORD_THE".T());
        chatConsole.AddOtherMessage("", "AreWeSupposedToGoOn.05.IT_S_BEEN_BROKEN_FROM_THE_BEGINNING".T());
        chatConsole.AddMyMessage("", "AreWeSupposedToGoOn.06.THAT_S_NOT_WHAT_I_WROTE".T());
        chatConsole.AddMyMessageChatOverride("", "AreWeSupposedToGoOn.07.SOUNDS_LIKE_YOU_RE_PLAYING_TOO".T());
        chatConsole.AddOtherMessage("", "AreWeSupposedToGoOn.08.DUDE_FOR_REAL".T());
        chatConsole.AddMyMessage("", ("").T());
        chatConsole.AddMyMessageChatOverride("", "AreWeSupposedToGoOn.10.I_DON_T_THINK_ANY_OF_US_SHOULD".T());
        chatConsole.AddOtherMessage("", "AreWeSupposedToGoOn.11.YOU_RE_ONE_TO_TALK_WHATEVER_I".T());
        chatConsole.AddMyQuit();

        // This second menu goes through the WithUpdate helper. That helper re-advances the saved
        // last played level and marks the first button as downloadable before the transfer note is
        // added.
        SHGUIcommanderview commanderMenu2 = AddSimplerMenuForIntermissionsWithUpdate();

        StringBuilder sb = new StringBuilder();

        for (int i = 0; i < 20; i++)
        {
        }

        commanderMenu2.AddTransferInfo("AreWeSupposedToGoOn.12.NO_MESSAGE".T());

        // The long tunnel transition is queued first, because shortTunnels defaults to false. The
        // empty next-level app comes after it.
        AddNextNevelWithTunnels();
        SHGUI.Instance.AddViewToQueue(new APPnextlevel(""));
    }

    private void Update()
    {
    }
}
