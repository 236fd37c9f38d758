/*
 * Plays the BlackMenuIn camera effect and queues an APPthisisyourgoal view; Update does nothing.
 */
using UnityEngine;
using Utilities.CameraEffects;

public class YourGoal:ConsoleScriptBase
{
	
	void Start () 
	{
		MonoBehaviourSingleton<Utilities.CameraEffects.CameraEffectsManager>.Instance ["BlackMenuIn"].Play ();
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(new APPthisisyourgoal());
	}
	
	void Update () 
	{
	
	}
}
