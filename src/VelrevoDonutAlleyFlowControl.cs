/*
 * Fades in, shows a short text line, and sends "god 1" through ConsoleCommand.
 */
using UnityEngine;

public class VelrevoDonutAlleyFlowControl : LevelTimeline
{
	void Start ()
	{
		Init ();	
		WaitForLevelLoad();

		StandardFadeIn(1);

		DisplayText("lol", 0.8f);

		ConsoleCommand("god 1");


	}
    
}
