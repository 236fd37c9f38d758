/*
 * Fades in after the level loads, then starts endless mode with InitEndless.
 */
using UnityEngine;

public class newStaircaseFlowControlVariantEndless : LevelTimeline
{
	void Start ()
	{
		Init ();	
		WaitForLevelLoad();
		StandardFadeIn(1);
		InitEndless();
	}
    
}
