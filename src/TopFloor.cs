/*
 * Queues a message view and then a chat-framed scroll console that plays a fixed exchange between
 * the other speaker and the player and ends with the other side quitting.
 */
using UnityEngine;

public class TopFloor:ConsoleScriptBase
{
	
	void Start () 
	{

		APPmessage appMessage = new APPmessage
			().SetQueueSkips(2);
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(appMessage);

		APPscrollconsole console = new APPscrollconsole ();
		console.ShowChatFrames ();
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue (console);

		console.AddOtherMessage("", "It's the top floor. CEO's sitting in the last room.");
		console.AddMyMessage("", "He must be shitting his pants now. They didn't think we'll get this far.");
		console.AddOtherMessage("on", "Yeah! Show him what we've got.");
		console.AddMyMessage("", "We'll stop it once and for all!");
		console.AddOtherQuit();
	}
	
	void Update () 
	{
	
	}
}
