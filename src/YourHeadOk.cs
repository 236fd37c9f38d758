/*
 * Plays the TerminalBreathing effect, sets displayBetaEnding in the save, and queues a chat
 * console with timed waits, a progress-saving action and custom skip messages, then a restriction
 * view and a menu. Update later queues a temp view, an unskippable popup flood and an instant quit
 * on a single frame.
 */
using Utilities.CameraEffects;
using UnityEngine;

public class YourHeadOk:ConsoleScriptBase
{
	/// <summary>
	/// Frame countdown: Update decrements it every frame, so its block runs on the fifth Update;
	/// after that the value keeps going below zero.
	/// </summary>
	int once = 5;
	
	void Start () 
	{
		MonoBehaviourSingleton<Utilities.CameraEffects.CameraEffectsManager>.Instance ["TerminalBreathing"].Play ();

		SaveManager.Instance.SetValue("displayBetaEnding",true);
		APPscrollconsole console = new APPscrollconsole ();
		console.ShowChatFrames ();
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue (console);

		console.AddOtherMessage("", LocalizationAccessHelperExtensions.T("YourHeadOk.01.HOW_IS_YOUR_HEAD"));
		console.AddMyMessage("", LocalizationAccessHelperExtensions.T("YourHeadOk.02.IT_HURTS"));
		console.AddOtherMessage("", LocalizationAccessHelperExtensions.T("YourHeadOk.03.IT_SHOULD_YOU_ARE_PLAYING_WITH"));
		console.AddMyMessage("", LocalizationAccessHelperExtensions.T("YourHeadOk.04.I_JUST_CAN_T_CONTROL_MYSELF"));
		console.AddWait(2f);
		console.AddMyMessage("", LocalizationAccessHelperExtensions.T("YourHeadOk.05.I_M_NOT_EVEN_TYPING_THESE_WORDS"));
		console.AddWait(2f);
		console.AddMyMessage("", LocalizationAccessHelperExtensions.T("YourHeadOk.06.I_DON_T_KNOW_WHAT_TO_DO"));
		console.AddWait(3f);
		console.AddOtherMessage("", LocalizationAccessHelperExtensions.T("YourHeadOk.07.WE_WILL_TELL_YOU_WHAT_TO_DO_LEAVE"));
		console.AddWait(2f);
		console.AddMyQuit();
		// Added as a console step after AddMyQuit, so the save follows the conversation instead of
		// happening when Start runs.
		console.AddAction(()=>{
			SaveManager.Instance.SetValue("lastPlayedLevel", LevelSetup.CurrentLevelInfo);
			LevelSetup.SaveIfHighest(LevelSetup.CurrentLevelInfo);
		});

		// Three custom skip messages, added in this order.
		console.AddCustomSkipMessage(LocalizationAccessHelperExtensions.T("YourHeadOk.08.LET_S_TALK"));
		console.AddCustomSkipMessage(LocalizationAccessHelperExtensions.T("YourHeadOk.09.NO_ESCAPING"));
		console.AddCustomSkipMessage(LocalizationAccessHelperExtensions.T("YourHeadOk.10.STAY_HERE"));

		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(new APPrestrict());
		AddMenuWithExploitSuggestion("",0.2f);

		// Confines the cursor to the game window.
		UnityEngine.Cursor.lockState = CursorLockMode.Confined;



	}
	
	void Update () 
	{
		once--;
		if (once == 0) {
			MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(new SHGUItempview(1f));

			APPpopupflood flood = new APPpopupflood (0, LocalizationAccessHelperExtensions.T("YourHeadOk.11.REMEMBER_WE_ARE_WATCHING"));
			// The flood cannot be skipped, and APPinstantquit is queued right after it.
			flood.skippable = false;
			MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue (flood);
			MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue (new APPinstantquit());
		}
	}
}
