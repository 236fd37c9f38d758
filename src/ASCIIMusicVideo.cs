/*
 * Builds a scripted screen sequence in Start by queuing SHGUI views in order: a hint menu, a
 * message, a chat console with scripted lines, a second hint menu, a console passed to
 * AddHackingEnding, and the next-level view. The order of the AddViewToQueue calls sets the order
 * in which the views are queued.
 */
using UnityEngine;

public class ASCIIMusicVideo : ConsoleScriptBase
{
	// Use this for initialization
	void Start()
	{
		var menu = AddMenuWithExploitSuggestion("We have to get back and stop them! Use \"H4CK.exe\" to log in again.");
		menu.AddSubView(new SHGUIqueuepop(0));
		var message = new APPmessage().SetQueueSkips(2);
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(message);
		var chatConsole = new APPscrollconsole();
		chatConsole.ShowChatFrames();
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(chatConsole);
		chatConsole.AddOtherMessage(string.Empty, "NOW ASCII MUSIC VIDEO PLAYS THAT CONNECTS JUMPING INTO SERVER WITH LANDING IN HACKER ROOM ENDING. BRAIN COPYING PART WITH THE FLOATING CABLE IS SHOWN.");
		chatConsole.AddOtherMessage("on", "^W7");
		chatConsole.AddOtherQuit();
		AddMenuWithExploitSuggestion("\"H4CK.exe\" is your new crack. Try it out.", 4f);
		
		var exploitConsole = new APPscrollconsole();
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(exploitConsole);
		AddHackingEnding(exploitConsole, false);
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(new APPnextlevel(string.Empty));
	}

	// Update is called once per frame
	void Update()
	{
	}
}
