/*
 * Runs a localized intermission through the SHGUI queue: a simpler intermission menu with a queue
 * pop, a message whose dismissal saves progress, a chat console, a second menu showing transfer
 * info, a console filled by AddHackingEnding, and a next-level view. Every chat line comes from
 * LocalizationAccessHelperExtensions.T, with keys numbered in the order of the conversation.
 */
using UnityEngine;

public class WhyAmIPlayingThis:ConsoleScriptBase
{
	
	void Start () 
	{
		SHGUIcommanderview design = AddSimplerMenuForIntermissions();
		design.AddSubView(new SHGUIqueuepop(0f));
		
		APPmessage appMessage = new APPmessage
			
			().SetQueueSkips(1);
		// Progress is saved when the message is dismissed, not when Start runs: the current level
		// is stored as lastPlayedLevel and also passed to SaveIfHighest.
		appMessage.OnDismiss = ()=>{
			SaveManager.Instance.SetValue("lastPlayedLevel", LevelSetup.CurrentLevelInfo);
			LevelSetup.SaveIfHighest(LevelSetup.CurrentLevelInfo);
		};
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(appMessage);

		APPscrollconsole console = new APPscrollconsole ();
		console.ShowChatFrames ();
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue (console);

		console.AddOtherMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.01.LOOK_WHO_S_BACK_I_VE_BEEN_TRYING"));
		console.AddOtherMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.02.YOU_BEEN_PLAYING_THIS_WHOLE_TIME"));
		
		console.AddMyMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.03.YEAH_DIDN_T_FEEL_LIKE_IT_WAS_THAT"));
		
		console.AddOtherMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.04.I_FELT_THE_SAME_WAY_WHEN_I_FIRST"));

		
		console.AddMyMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.05.KIND_OF_RANDOM_THO_NO_NO_PLOT"));
		
		
		console.AddOtherMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.06.OH_THAT_S_RIGHT"));
		
		console.AddOtherMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.07.IT_SEEMS_THAT_WAY_AT_FIRST"));
		
		
		console.AddMyMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.08.SOMETHING_HAPPENS_EVENTUALLY"));
		
		
		console.AddOtherMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.09.I_DON_T_WANT_TO_SPOIL_ANYTHING"));
		
		
		console.AddOtherMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.10.THEY_PUSHED_AN_UPDATE_THAT_PASSWORD"));
		
		console.AddMyMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.11.THAT_SUCKS"));
		
		console.AddOtherMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.12.BIG_TIME_IF_YOU_FIGURE_OUT_THE"));
		
		console.AddMyQuit();

		// The second menu comes from the variant with an update and shows transfer info from a
		// localized key.
		SHGUIcommanderview design2 = AddSimplerMenuForIntermissionsWithUpdate();
		design2.AddTransferInfo(LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.13.NEW_FILES_PSWRD_PROTECTED"));

		APPscrollconsole console3 = new APPscrollconsole ();
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue (console3);
		// false is passed to AddHackingEnding, as in the other intermission scripts.
		AddHackingEnding (console3, false);

		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue (new APPnextlevel());
	}
	
	void Update () 
	{
	
	}
}
