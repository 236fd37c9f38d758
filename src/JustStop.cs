/*
 * Queues the stop warning. First comes a simpler menu, then a red message with three restrict
 * instructions whose dismissal saves the current level. Next is a localized chat in which the
 * player promises not to relaunch, followed by three skip texts, a second simpler menu, a console
 * for AddHackingEnding, and a next-level view.
 */
using UnityEngine;
using UnityEngine.Audio;
using static LocalizationAccessHelperExtensions;

public class JustStop : ConsoleScriptBase
{
	public JustStop()
	{
	}

	private void Start()
	{
		SHGUIcommanderview menu = AddSimplerMenuForIntermissions();
		menu.AddSubView(new SHGUIqueuepop(0f));
		APPmessage message = new APPmessage().SetQueueSkips(1);
		// On dismiss, the current level is stored as lastPlayedLevel and is also passed to
		// SaveIfHighest, which records it when it beats the saved best.
		message.OnDismiss = delegate
		{
			SaveManager.Instance.SetValue("lastPlayedLevel", LevelSetup.CurrentLevelInfo);
			LevelSetup.SaveIfHighest(LevelSetup.CurrentLevelInfo);
		};

		message.AddRestrictInstruction("WE-SHOULD-TALK");
		message.AddRestrictInstruction("UNACCEPTABLE");
		message.AddRestrictInstruction("REPLY");


		message.SetRed();


		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(message);

		APPscrollconsole console = new APPscrollconsole();
		console.ShowChatFrames();

		SHGUI.Instance.AddViewToQueue(console);

		console.AddOtherMessage("", T("JustStop.01.YOU_DO_REALIZE_NOW_THAT_IT_S_NOT"));
		console.AddMyMessage("", T("JustStop.02.I_GET_THE_MESSAGE"));
		console.AddWait(1f);
		// This line passes a raw markup string rather than a localized key, so it goes through no
		// translation lookup.
		console.AddOtherMessage("", "^Fr^Cr^W4");
		console.AddMyMessage("", T("JustStop.04.I_DIDN_T_KNOW"));
		console.AddWait(0.75f);
		console.AddMyMessage("", T("JustStop.05.I_M_SORRY"));
		console.AddWait(0.75f);
		console.AddOtherMessage("", T("JustStop.06.WE_KNOW_YOU_ARE_NOT_DON_T_LET"));
		console.AddMyMessage("", T("JustStop.07.I_WON_T"));
		console.AddOtherMessage("", T("JustStop.08.SAY_THE_EXACT_WORDS"));
		console.AddMyMessage("", T("JustStop.09.I_WON_T_LAUNCH_SUPERHOT_EXE_AGAIN"));
		console.AddOtherMessage("", T("JustStop.10.GOOD"));

		console.AddMyQuit();
		// These skip texts are registered after the quit, once the whole chat has been scripted.
		console.AddCustomSkipMessage(T("JustStop.05.HEAR_ME"));
		console.AddCustomSkipMessage(T("JustStop.06.IT_S_FOR_YOUR_OWN_GOOD"));
		console.AddCustomSkipMessage(T("JustStop.07.DON_T_PANIC"));

		SHGUIcommanderview menu2 = AddSimplerMenuForIntermissions();
		APPscrollconsole console2 = new APPscrollconsole();
		SHGUI.Instance.AddViewToQueue(console2);


		//read exploit
		AddHackingEnding(console2, false);
		//end

		SHGUI.Instance.AddViewToQueue(new APPnextlevel(""));
	}

	private void Update()
	{

	}
}
