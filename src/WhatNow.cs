/*
 * Shows a 7-second fullscreen Incoming Message, then queues a chat console in which the player
 * brushes off the other speaker and quits, followed by a next-level view.
 */
using UnityEngine;

public class WhatNow:ConsoleScriptBase
{
	
	void Start () 
	{
		FullscreenMessage("Incoming Message",7f);

		APPscrollconsole console = new APPscrollconsole ();
		console.ShowChatFrames ();
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue (console);

		console.AddOtherMessage("on", "Hey dude, you've got a minute?");
		console.AddMyMessage("asksdjas;kj", "No. Can't you see I'm playing? Why do keep nagging me?");
		console.AddOtherMessage("on", "I just wanted to see how're you doing, maybe offer some insight.");
		console.AddMyMessage("asksdjas;kj", "Thanks. Don't need it. Bye.");
		console.AddMyQuit();

		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue (new APPnextlevel());
	}
	
	void Update () 
	{
	
	}
}
