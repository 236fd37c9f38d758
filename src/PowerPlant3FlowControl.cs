/*
 * Fades in after the level loads, then starts endless mode with InitEndless.
 */
using UnityEngine;

public class PowerPlant3FlowControl : LevelTimeline
{
	void Start ()
	{
		Init ();	
		WaitForLevelLoad();
		StandardFadeIn(1);
		InitEndless();
	}
    
}
