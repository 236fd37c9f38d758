/*
 * Builds an intermission in the same order as the other exploit scripts: a menu with a suggestion
 * text and a queue pop, a message, a chat console with a fixed exchange, a second menu given 4f, a
 * console filled by AddHackingEnding, and a next-level view.
 */
using UnityEngine;

public class WrongPlace:ConsoleScriptBase
{
	
	void Start () 
	{
		// Only this first menu gets the queue pop with a zero argument.
		SHGUIcommanderview design = AddMenuWithExploitSuggestion("I connected to the wrong channel. I'll keep looking for the right one, you just stay connected.");
		design.AddSubView(new SHGUIqueuepop(0f));

		APPmessage appMessage = new APPmessage
			().SetQueueSkips(2);
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(appMessage);

		APPscrollconsole console = new APPscrollconsole ();
		console.ShowChatFrames ();
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue (console);

		console.AddOtherMessage("", "It worked?");
		console.AddMyMessage("", "Kinda. I landed in the system but it looked different. Everything was empty and quiet. No enemies, no guns.");
		console.AddOtherMessage("on", "I must have connected to the wrong channel. It's a mess in here.");
		console.AddMyMessage("", "I'll try again and you keep looking for the proper one.");
		console.AddOtherMessage("on", "Ok but you might land in some strange places.");
		console.AddMyMessage("", "Doesn't matter. Keep switching the channels, do what you have to. I don't mind. Just hook me up.");
		console.AddOtherQuit();

		// This second menu takes a different suggestion text and 4f as its second argument.
		AddMenuWithExploitSuggestion("I'll keep connecting you to different channels.",4f);

		APPscrollconsole console2 = new APPscrollconsole ();
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue (console2);
		AddHackingEnding (console2, false);

		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue (new APPnextlevel());
	}
	
	void Update () 
	{
	
	}
}
