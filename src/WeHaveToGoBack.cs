/*
 * Builds an intermission out of base-class helpers and SHGUI views in this order: a commander menu
 * with a queue pop, a message, a chat console with a fixed exchange, a second menu given a
 * 4-second argument, a console filled by AddHackingEnding, and a next-level view.
 */
using UnityEngine;

public class WeHaveToGoBack:ConsoleScriptBase
{
	
	void Start () 
	{

		SHGUIcommanderview design = AddMenuWithExploitSuggestion("");
		// The queue pop, built with a zero argument, is attached to the first menu only.
		design.AddSubView(new SHGUIqueuepop(0f));

		APPmessage appMessage = new APPmessage
			().SetQueueSkips(2);
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(appMessage);

		APPscrollconsole console = new APPscrollconsole ();
		console.ShowChatFrames ();
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue (console);

		console.AddOtherMessage("on", "You ok man? You've been gone for days. I'm kinda worried about you.");
		console.AddMyMessage("", "Is this chat safe?");
		console.AddOtherMessage("on", "Yeah, of course.");
		console.AddMyMessage("", "They're watching me. The Devs are watching me and they won't let me get back into the game.");
		console.AddOtherMessage("on", "You must've pissed them off.");
		console.AddMyMessage("", "Maybe. I don't know. Whatever. They can't just ban me like that. I have a right to play that game. Can you get me back in?");
		console.AddOtherMessage("on", "I couldn't access new levels since last week. Those bastards locked me out too. But I can try connecting you directly to their system. Maybe you'll find some exploits there.");
		console.AddMyMessage("", "Sounds great. Hit me.");
		console.AddOtherQuit();

		AddMenuWithExploitSuggestion("I changed some paths in \"Superhot.exe\". Use it like laways.",4f);

		APPscrollconsole console2 = new APPscrollconsole ();
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue (console2);
		// AddHackingEnding fills console2 after it is already queued, with false as its second
		// argument.
		AddHackingEnding (console2, false);

		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue (new APPnextlevel());
	}
		
	void Update () 
	{
	
	}
}
