/*
 * Queues an INCOMING MESSAGE view and a chat console in which the other speaker's all-caps lines
 * answer the player and the other side quits. It then sets up a loading tunnel with a 15-second
 * timeout and the largest possible fade-in speed.
 */
using UnityEngine;
using Utilities.CameraEffects;

public class WhatAreYouDoing:ConsoleScriptBase
{
	
	void Start () 
	{
		APPmessage appMessage = new APPmessage
			("INCOMING MESSAGE").SetQueueSkips(1);
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(appMessage);

		APPscrollconsole console = new APPscrollconsole ();
		console.ShowChatFrames ();
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue (console);

		// Each of the other speaker's lines starts with the same ^Fr^M2^Cr prefix.
		console.AddOtherMessage("", "^Fr^M2^CrTHAT IS ENOUGH.");
		console.AddMyMessage("", "Why? You told me I can use the system. What's this all about?");
		console.AddOtherMessage("on", "^Fr^M2^CrYOU DO REALISE THAT'S NOT OUR HQ YOU'RE STORMING?");
		console.AddMyMessage("", "I'm not stupid you know. I get it. You choose the places I go to. You would't send me to destroy your own building.");
		console.AddOtherMessage("on", "^Fr^M2^CrYOU DO NOT CARE WHERE YOU ARE. YOU DO NOT CARE WHO YOU KILL.");
		console.AddMyMessage("", "Listen. I'm not really into this whole plot thing. I just want to shoot some red guys. You're going to let me do my thing or what?");
		console.AddOtherMessage("on", "^Fr^M2^CrWE'LL SEE IF YOU ARE TRULY READY. REACH THE TOP. KILL THE CEO. YOU'LL BE REWARDED.");
		// Set before AddOtherQuit; float.MaxValue makes the fade-out speed the largest a float can
		// hold.
		console.overrideFadeOutSpeed = float.MaxValue;
		console.AddOtherQuit();

		AppLoadingTunnel tunnel = new AppLoadingTunnel();
		tunnel.direction=true;
		tunnel.timeout=15f;
		tunnel.overrideFadeInSpeed = float.MaxValue;
	}
	
	void Update () 
	{
	
	}
}
