using UnityEngine;

/// <summary>
/// Queues console screens in order: menu, message, chat, second menu, hacking ending, then next
/// level.
/// </summary>
public class ASCIIMusicVideo : ConsoleScriptBase
{
	// Use this for initialization
	void Start()
	{
		var menu2 = AddMenuWithExploitSuggestion("We have to get back and stop them! Use \"H4CK.exe\" to log in again.");
		menu2.AddSubView(new SHGUIqueuepop(0));
		// Passes 2 to SetQueueSkips on the message view.
		var text1 = new APPmessage().SetQueueSkips(2);
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(text1);
		var console1 = new APPscrollconsole();
		console1.ShowChatFrames();
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(console1);
		console1.AddOtherMessage(string.Empty, "NOW ASCII MUSIC VIDEO PLAYS THAT CONNECTS JUMPING INTO SERVER WITH LANDING IN HACKER ROOM ENDING. BRAIN COPYING PART WITH THE FLOATING CABLE IS SHOWN.");
		console1.AddOtherMessage("on", "^W7");
		console1.AddOtherQuit();
		// This second menu is given a 4 second argument.
		AddMenuWithExploitSuggestion("\"H4CK.exe\" is your new crack. Try it out.", 4f);
		
		var exploitConsole1 = new APPscrollconsole();
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(exploitConsole1);
		AddHackingEnding(exploitConsole1, false);
		// The next-level view is queued last, so it opens after the hacking ending.
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(new APPnextlevel(string.Empty));
	}

	// Update is called once per frame
	void Update()
	{
	}
}
