/*
 * Queues the intro chat sequence: a boot screen, a menu with localized text, a message view, and
 * then a skippable framed chat console filled with localized lines. A second menu follows, with
 * tag lists built from the fixed tag 1 plus any saved tags, and gets transfer info attached. Start
 * builds everything at once. Update then counts calls down and queues the next level a single
 * time.
 */
using System.Collections.Generic;
using static LocalizationAccessHelperExtensions;

public class FirstLaunch : ConsoleScriptBase
{
	/// <summary>
	/// Update calls remaining before the next level is queued; starting at 5 means it fires on the
	/// fifth Update call.
	/// </summary>
	private int counter = 5;
	SHGUIcommanderview createdViewWithPopup = null;
	APPingamepopup launchNotification;

	public FirstLaunch()
	{
	}

	private void Start()
	{
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(new APPbootscreen());

		SHGUIcommanderview menu = this.AddMenuWithExploitSuggestion(T("EveryoneGetsSomethingDifferent.01.UPDATING_SUPERHOT_EXE_V0_51"), 0.1f, false, new List<int>(), null);
		menu.AddSubView(new SHGUIqueuepop(0f));
		APPmessage message = new APPmessage().SetQueueSkips(1);

		SHGUI.Instance.AddViewToQueue(message);

		APPscrollconsole console = new APPscrollconsole();
		console.ShowChatFrames();
		console.skippable = true;

		SHGUI.Instance.AddViewToQueue(console);

		console.AddOtherMessage("", T("FirstLaunch.01.YOU_PLAYING_SUPERHOT_YET_I_VE"));
		console.AddMyMessage("", T("FirstLaunch.02.NO_IDEA_WHAT_YOU_RE_TALKING_ABOUT"));
		console.AddOtherMessage("", T("FirstLaunch.03.SUPERHOT_EXE"));
	
		console.AddOtherMessage("", T("FirstLaunch.04.IT_S_A_CRACK"));
		console.AddOtherMessage("", T("FirstLaunch.05.LETS_YOU_LOG_INTO_THIS_COMPANY"));
		console.AddMyMessage("", T("FirstLaunch.06.SICK_HOW"));
		console.AddOtherMessage("", T("FirstLaunch.07.TOO_HARD_TO_DESCRIBE_JUST_PLAY"));
		console.AddOtherMessage("", T("FirstLaunch.08.I_LL_SEND_YOU_THE_FILES"));
		console.AddOtherMessage("", T("FirstLaunch.09.RUN_SUPERHOT_EXE_AND_IT_SHOULD"));

		console.AddOtherQuit();

		// Both lists start with tag 1 and get the same saved tags appended. For example, saved [4,
		// 7] gives [1, 4, 7] in each list, while a null from GetTags leaves both as [1].
		List<int> defaultTags = new List<int>();
		defaultTags.Add(1);

		List<int> exploitTags = new List<int>();
		exploitTags.Add(1);

		List<int> customTags = SaveManager.Instance.GetTags();

		if (customTags != null)
			for (int i = 0; i < customTags.Count; i++)
			{
				defaultTags.Add(customTags[i]);
				exploitTags.Add(customTags[i]);
			}
		SHGUIcommanderview transferMenu = this.AddMenuWithExploitSuggestion(T("EveryoneGetsSomethingDifferent.01.UPDATING_SUPERHOT_EXE_V0_51"), 0.1f, false, defaultTags, exploitTags);
		transferMenu.AddTransferInfo(T("FirstLaunch.10.M_SENDING_YOU_THE_FILES_CHECK"));
	}

	private void Update()
	{
		this.counter--;
		// After it hits zero the counter keeps going negative, so this branch does not run again.
		if (this.counter == 0)
		{
			APPscrollconsole console = new APPscrollconsole();
			SHGUI.Instance.AddViewToQueue(new APPnextlevel("INTERtunnelsInLong"));
		}
	}
}
