/*
 * Fades in, starts endless mode, then calls KillemAllEnding(false) as the next step.
 */
using UnityEngine;

public class ProxyFlowControl : LevelTimeline
{
	void Start ()
	{
		Init ();	
		WaitForLevelLoad();
		StandardFadeIn(1);
		InitEndless();
		KillemAllEnding(false);
	}
    
}
