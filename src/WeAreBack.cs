/*
 * Queues a message view and then a chat-framed scroll console with a fixed exchange in which the
 * speakers alternate and the other side quits at the end.
 */
using UnityEngine;

public class WeAreBack:ConsoleScriptBase
{
	
	void Start () 
	{
		APPmessage appMessage = new APPmessage
			().SetQueueSkips(2);
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(appMessage);

		// The console is queued before its messages are added; the messages keep the order of
		// these calls.
		APPscrollconsole console = new APPscrollconsole ();
		console.ShowChatFrames ();
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue (console);

		console.AddOtherMessage("", "I think we've just found our exploit.");
		console.AddMyMessage("", "Choosing the host in the beginning? That was amazing. I wish I could do this more than once.");
		console.AddOtherMessage("on", "My thoughts exactly. If we include it in our crack we can take them on anytime. And I mean physically.");
		console.AddMyMessage("", "Like in real life? You want to go live?");
		console.AddOtherMessage("on", "Yeah. I'll switch it on so that you can use it anytime. Practise a bit and we storm their HQ.");
		console.AddMyMessage("", "Awesome! My body is ready.");
		console.AddOtherQuit();
	}
	
	void Update () 
	{
	
	}
}
