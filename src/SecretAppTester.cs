/*
 * Plays the BlackMenuIn camera effect, resolves appName to a type through reflection and, if one
 * is found, queues a new instance of it before a next-level view.
 */
using System;
using Utilities.CameraEffects;
using UnityEngine;

public class SecretAppTester : ConsoleScriptBase
{
	public string appName = "APPsecretchat1";
	public SecretAppTester()
	{
	}

	private void Start()
	{
		MonoBehaviourSingleton<CameraEffectsManager>.Instance["BlackMenuIn"].Play();
		// Type.GetType returns null for a name it cannot resolve; in that case only the next-level
		// view is queued.
		Type type = Type.GetType(appName);

		if (type != null)
		{
			SHGUIview view=System.Activator.CreateInstance(type) as SHGUIview;
			SHGUI.Instance.AddViewToQueue(view);
		}

		SHGUI.Instance.AddViewToQueue(new APPnextlevel(""));
	}

	private void Update()
	{
	}
}
