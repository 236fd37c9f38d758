/*
 * Queues the splash view followed by a next-level view with an empty name.
 */
using UnityEngine;

public class Splash : ConsoleScriptBase
{
	public Splash()
	{
	}

	private void Start()
	{
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(new APPsplash());
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(new APPnextlevel(""));
	}

	private void Update()
	{
	}
}
