/*
 * Fades in and sends "god 1" through ConsoleCommand, shows a line two real-time seconds later,
 * then after two more seconds activates JaJebe and ends with KillemAllEnding(false).
 */
using UnityEngine;

public class ZenrorenDonutAlleyFlowControl : LevelTimeline
{
	public GameObject JaJebe;
	void Start ()
	{
		Init ();	
		WaitForLevelLoad();

		StandardFadeIn(1);
		ConsoleCommand("god 1");
		WaitRealtime(2);
		DisplayText("DUPA", 0.4f);

		Wait(2);

		Activate(JaJebe);
		KillemAllEnding(false);


	}
    
}
