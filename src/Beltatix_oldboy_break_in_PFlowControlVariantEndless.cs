/*
 * Fades in after the level loads and then starts endless mode through InitEndless.
 */
using UnityEngine;

public class Beltatix_oldboy_break_in_PFlowControlVariantEndless : LevelTimeline
{

	void Start ()
	{
		Init ();		
		WaitForLevelLoad();
		
		StandardFadeIn(1);

		InitEndless();
	}
    
}
