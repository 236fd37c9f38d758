/*
 * Fades in after the level loads and goes straight to KillemAllEnding(false).
 */
using UnityEngine;

public class OilTank2FlowControl : LevelTimeline
{
	void Start ()
	{
		Init ();	
		WaitForLevelLoad();
		StandardFadeIn(1);
		KillemAllEnding(false);
	}
    
}
